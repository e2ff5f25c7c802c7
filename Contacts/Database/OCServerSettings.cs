/*
 * Holds the app-wide settings that contact code reads: a settings data source given to Init, field
 * metadata pushed into FieldSettings, and the section layouts for new persons and companies. Init
 * must come before ReloadFieldSettings or any autocomplete request, since both use the stored
 * settingsData. ReloadFieldSettings refreshes the field name source, the field schema, the
 * surnames and both section layouts, in that order. The layouts take their section names from
 * WindowsOptions and their field names from settingsData.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using Pelridex.Common.Database;
using System.Collections.Specialized;

namespace Pelridex.Contacts.Database
{
    public sealed class OCServerSettings
    {
        private ISettingsData settingsData;
        private Collection<PredefinedSection> predefinedSectionsOfNewPerson = new Collection<PredefinedSection>();
        private Collection<PredefinedSection> predefinedSectionsOfNewCompany = new Collection<PredefinedSection>();


        public static OCServerSettings Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        private OCServerSettings()
        {
        }

        public void Init(ISettingsData settingsData)
        {
            this.settingsData = settingsData;
            // Subscribes on every call, so calling Init twice makes each autocomplete request run
            // the handler twice.
            FieldSettings.Instance.AutoCompleteFieldNeedsValues += new EventHandler<TextSelectedEventArgs>(fieldSettings_AutoCompleteFieldNeedsValues);
        }

        /// <summary>
        /// Has settingsData fill a new collection with values for the field named by e.Text. The
        /// collection is then stored under that name in FieldSettings.
        /// </summary>
        private void fieldSettings_AutoCompleteFieldNeedsValues(object sender, TextSelectedEventArgs e)
        {
            AutoCompleteStringCollection source = new AutoCompleteStringCollection();
            settingsData.GetAutoCompleteValuesOfField(e.Text, source);
            FieldSettings.Instance.valuesOfAutoCompleteFields.Add(e.Text, source);
        }

        public FirebirdLogOnInfo DatabaseInfo
        {
            get;
            set;
        }

        public Configuration.WindowsLayoutsSettings WindowsLayoutsSettings
        {
            get
            {
                return Configuration.WindowsLayoutsSettings.Instance;
            }
        }

        public void ReloadFieldSettings()
        {
            Pelridex.Contacts.Database.FieldSettings.Instance.dropDownSource = settingsData.GetPredefinedFieldNames();
            ReloadSchemaOfFields();
            Pelridex.Contacts.Database.FieldSettings.Instance.surnames = settingsData.GetSurnames("any at the moment");
            ReloadPredefinedSectionsOfNewCompany();
            ReloadPredefinedSectionsOfNewPerson();
        }

        public void ReloadSchemaOfFields()
        {
            Pelridex.Contacts.Database.FieldSettings.Instance.SchemaOfFields = settingsData.GetPropertiesOfFields();
        }

        public System.Collections.Specialized.StringCollection GetFieldsOfPredefinedSection(string sectionName)
        {
            return settingsData.GetFieldsOfPredefinedSection(sectionName);
        }

        public System.Collections.Specialized.StringCollection GetPredefinedSectionNames()
        {
            return settingsData.GetPredefinedSectionNames();
        }

        public Collection<PredefinedSection> PredefinedSectionsOfNewPerson
        {
            get
            {
                return predefinedSectionsOfNewPerson;
            }
        }

        /// <summary>
        /// Section names come from a comma list, with empty entries dropped, e.g. "Home,,Work"
        /// gives two sections. Each reload replaces the list.
        /// </summary>
        private void ReloadPredefinedSectionsOfNewPerson()
        {
            // Cleared in place rather than replaced, so anyone holding the collection from
            // PredefinedSectionsOfNewPerson sees the new contents.
            this.predefinedSectionsOfNewPerson.Clear();
            StringCollection sectionNames = new StringCollection();
            sectionNames.AddRange(WindowsOptions.PersonSections.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            foreach (var sectionName in sectionNames)
            {
                PredefinedSection predefinedSection = new PredefinedSection();
                predefinedSection.SectionName = sectionName;
                // Field names keep the order in which settingsData returns them.
                StringCollection fieldNames = settingsData.GetFieldsOfPredefinedSection(sectionName);
                foreach (var fieldName in fieldNames)
                    predefinedSection.FieldNames.Add(fieldName);

                this.predefinedSectionsOfNewPerson.Add(predefinedSection);
            }
        }

        public Collection<PredefinedSection> PredefinedSectionsOfNewCompany
        {
            get
            {
                return predefinedSectionsOfNewCompany;
            }
        }

        /// <summary>
        /// Same as the person layout, read from CompanySections and also replaced on every reload.
        /// </summary>
        private void ReloadPredefinedSectionsOfNewCompany()
        {
            // Also cleared in place, so the collection handed out by
            // PredefinedSectionsOfNewCompany stays the same object.
            this.predefinedSectionsOfNewCompany.Clear();
            StringCollection sectionNames = new StringCollection();
            sectionNames.AddRange(WindowsOptions.CompanySections.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
            foreach (var sectionName in sectionNames)
            {
                PredefinedSection predefinedSection = new PredefinedSection();
                predefinedSection.SectionName = sectionName;
                StringCollection fieldNames = settingsData.GetFieldsOfPredefinedSection(sectionName);
                foreach (var fieldName in fieldNames)
                    predefinedSection.FieldNames.Add(fieldName);

                this.predefinedSectionsOfNewCompany.Add(predefinedSection);
            }
        }

        /// <summary>
        /// Passes through to the shared WindowsOptions instance, which supplies the section name
        /// lists and the sync-log switch that ContactsData reads.
        /// </summary>
        public Configuration.WindowsOptions WindowsOptions
        {
            get
            {
                return Pelridex.Contacts.Configuration.WindowsOptions.Instance;
            }
        }

        /// <summary>
        /// Holds the shared instance, created once on first use of Nested.
        /// </summary>
        private class Nested
        {
            internal static readonly OCServerSettings instance;

            static Nested()
            {
                instance = new OCServerSettings();
            }
        }
    }
}
