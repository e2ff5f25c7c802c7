/*
 * Reads and writes per-owner settings: field schemas in PredefinedFields, section layouts in
 * PredefinedSections and window state in profiles. It also reads lookup lists built from surnames,
 * stored field values and relationships. One shared instance is reached through Instance. Each
 * method builds SQL text with the inherited OwnerId, quoting text through SingleQuoted, and runs
 * it through dbAccess. Booleans are stored as 1 and 0, and enum values as text through the
 * converter classes, in both directions.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics;
using Pelridex.Common.Database;
using System.Text;
using System.Data;
using System.Windows.Forms;
using FirebirdSql.Data.FirebirdClient;


namespace Pelridex.Contacts.Database
{
    /// <summary>
    /// Get from perference table. To be used in all other tiers. That's why the class is "public sealed".
    /// </summary>
    public sealed class SettingsData : OcDatabaseBase, ISettingsData
    {
        SettingsData()
        {
        }

        /// <summary>
        /// The single instance is created on the first read of Instance, when the runtime
        /// initialises Nested.
        /// </summary>
        public static SettingsData Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        class Nested
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static Nested()
            {
            }

            internal static readonly SettingsData instance = new SettingsData();
        }

        StringCollection ISettingsData.GetPredefinedFieldNames()
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select fieldname from predefinedfields where ownerid={0} order by fieldname", OwnerId)))
            {
                StringCollection outcome = new StringCollection();
                while (r.Read())
                {
                    outcome.Add(r.GetString(0));

                }
                return outcome;
            }
        }

        /// <summary>
        /// Keys the result by FieldName, so a repeated FieldName for the same owner makes
        /// Dictionary.Add throw. Autocomplete and MultiLine count as true only when stored as 1.
        /// </summary>
        Dictionary<string, FieldProperties> ISettingsData.GetPropertiesOfFields()
        {
            using (ReaderHelper r = dbAccess.ReadQuery(
                string.Format("select * from predefinedfields where ownerid={0}", OwnerId)))
            {
                Dictionary<string, FieldProperties> fieldSchemas = new Dictionary<string, FieldProperties>();

                while (r.Read())
                {
                    string fieldName = r.GetString("FieldName");
                    FieldType fieldType = FieldTypeConverter.TextToFieldType(r.GetString("Fieldtype"));
                    FieldActionType fieldAction = FieldActionTypeConverter.TextToFieldActionType(r.GetString("FieldAction"));
                    Boolean autoComplete = r.GetInt16("Autocomplete") == 1;
                    Boolean multiline = r.GetInt16("MultiLine") == 1;

                    fieldSchemas.Add(fieldName, new FieldProperties(fieldType, fieldAction, autoComplete, multiline));
                }
                return fieldSchemas;

            }


        }

        /// <summary>
        /// Writes the same text and 1/0 encodings that GetPropertiesOfFields reads back. A field
        /// name with no row for this owner updates nothing.
        /// </summary>
        void ISettingsData.UpdateFieldSchema(string fieldName, FieldProperties fieldProperties)
        {
            dbAccess.RunSql(string.Format("update PredefinedFields set FieldType={0}, FieldAction={1}, AutoComplete={2}, MultiLine={3} "
                + "where FieldName={4} and OwnerId={5}",
               SingleQuoted(FieldTypeConverter.FieldTypeToText(fieldProperties.FieldType)),
                SingleQuoted(FieldActionTypeConverter.FieldActionTypeToText(fieldProperties.FieldAction)),
                fieldProperties.AutoComplete ? 1 : 0,
                fieldProperties.MultiLine ? 1 : 0,
                SingleQuoted(fieldName),
                OwnerId));
        }

        /// <summary>
        /// Stores the same encodings as UpdateFieldSchema, as a new row for this owner.
        /// </summary>
        void ISettingsData.AddFieldSchema(string fieldName, FieldProperties fieldSchema)
        {
            dbAccess.RunSql(string.Format("insert into PredefinedFields (FieldName, FieldType, FieldAction, AutoComplete, MultiLine, OwnerId) Values ({0}, {1}, {2}, {3}, {4}, {5})",
                SingleQuoted(fieldName),
              SingleQuoted(FieldTypeConverter.FieldTypeToText(fieldSchema.FieldType)),
                SingleQuoted(FieldActionTypeConverter.FieldActionTypeToText(fieldSchema.FieldAction)),
              fieldSchema.AutoComplete ? 1 : 0,
              fieldSchema.MultiLine ? 1 : 0, OwnerId));
        }

        void ISettingsData.DeleteFieldSchema(string fieldName)
        {
            dbAccess.RunSql(string.Format("delete from PredefinedFields where FieldName = {0} and OwnerId={1}",
                SingleQuoted(fieldName), OwnerId));
        }


        /// <summary>
        /// PredefinedSections holds one row per field, so distinct is needed to list each section
        /// once.
        /// </summary>
        StringCollection ISettingsData.GetPredefinedSectionNames()
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select distinct SectionName from PredefinedSections where OwnerId={0}", OwnerId)))
            {
                StringCollection outcome = new StringCollection();
                while (r.Read())
                {
                    outcome.Add(r.GetString(0));
                }
                return outcome;
            }
        }

        StringCollection ISettingsData.GetFieldsOfPredefinedSection(string sectionName)
        {
            // Rows come in the OrderNo written by SavePredefinedSection.
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select FieldName from PredefinedSections where OwnerId={0} and SectionName={1} order by OrderNo", OwnerId, SingleQuoted(sectionName))))
            {
                StringCollection outcome = new StringCollection();
                while (r.Read())
                {
                    outcome.Add(r.GetString(0));
                }
                return outcome;
            }
        }

        /// <summary>
        /// Deletes every row under the old name and re-inserts the fields under the new name, so
        /// one call renames and rewrites the section. OrderNo runs 0 to Count-1 in list order, for
        /// example {"Phone","Email"} gives Phone=0 and Email=1. An empty list leaves the section
        /// with no rows. Both steps sit in one transaction. An FbException rolls it back and
        /// becomes a FriendlyException; other exception types pass through without the rollback.
        /// </summary>
        bool ISettingsData.SavePredefinedSection(string oldSectionName, string sectionName, StringCollection fieldNames)
        {
            try
            {
                dbAccess.BeginTrans();
                dbAccess.RunSql(string.Format("delete from PredefinedSections where OwnerId={0} and SectionName={1}", OwnerId, SingleQuoted(oldSectionName)));
                for (int n = 0; n < fieldNames.Count; n++)
                {
                    dbAccess.RunSql(string.Format("insert into PredefinedSections (SectionName, FieldName, OrderNo, OwnerId) Values ({0}, {1}, {2}, {3})",
                        SingleQuoted(sectionName), SingleQuoted(fieldNames[n]), n, OwnerId));
                }
                dbAccess.CommitTrans();
                return true;
            }
            catch (FbException e)
            {
                dbAccess.RollbackTrans();
                Trace.WriteLine (e.StackTrace);
                throw new FriendlyException("Can not save this predefined section.");
            }
        }

        /// <summary>
        /// Returns true whenever RunSql does not throw.
        /// </summary>
        bool ISettingsData.DeletePredefinedSection(string sectionName)
        {
            dbAccess.RunSql(string.Format("delete from PredefinedSections where OwnerId={0} and SectionName={1}", OwnerId, SingleQuoted(sectionName)));
            return true;
        }

        StringCollection ISettingsData.GetSurnames(string countryCode)
        {
            StringCollection surnames = new StringCollection();
            // Reads every row of the surnames table; the result does not depend on countryCode or
            // OwnerId.
            using (ReaderHelper r = dbAccess.ReadQuery("select surname from surnames"))
            {
                while (r.Read())
                {
                    surnames.Add(r.GetString(0));
                }
            }

            return surnames;

        }

        /// <summary>
        /// Appends to the caller's list without clearing it. Values come from the named field in
        /// any section of this owner's contacts, each value once.
        /// </summary>
        void ISettingsData.GetAutoCompleteValuesOfField(string fieldName, IList values)
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select distinct fieldvalue from sectionfields, people where people.id = sectionfields.contactid " +
                "and people.ownerid ={0} and fieldname ={1}", OwnerId, SingleQuoted(fieldName))))
            {
                while (r.Read())
                {
                    values.Add(r.GetString(0));
                }
            }
        }



        /// <summary>
        /// Returns an empty string when the owner has no profiles row.
        /// </summary>
        string ISettingsData.GetWindowsSettings()
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select Windows from profiles where OwnerId = {0}", OwnerId)))
            {
                if (r.Read())
                    return r.GetString(0);
                else
                    return string.Empty;

            }
        }

        /// <summary>
        /// Updates the owner's profiles row when one exists and inserts it otherwise; the existence
        /// check reader is still open during the write. FbException is logged and turned into
        /// false, while other exceptions propagate.
        /// </summary>
        bool ISettingsData.UpdateWindowsSettings(string windowsSettings)
        {
            try
            {
                using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select OwnerId from profiles where OwnerId = {0}", OwnerId)))
                {
                    if (r.Read())
                        dbAccess.RunSql(string.Format("Update profiles set Windows = {0} where OwnerId={1}", SingleQuoted(windowsSettings), OwnerId));
                    else
                        dbAccess.RunSql(string.Format("Insert into profiles (ownerid, windows) values ({0}, {1})", OwnerId, SingleQuoted(windowsSettings)));

                }
                return true;
            }
            catch (FbException e)
            {
                Trace.WriteLine(e.StackTrace.ToString());
                return false;
            }
        }

        string ISettingsData.GetWindowsOptions()
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select WindowsOptions from profiles where OwnerId = {0}", OwnerId)))
            {
                if (r.Read())
                    return r.GetString(0);
                else
                    return string.Empty;

            }
        }

        /// <summary>
        /// Uses the same update-or-insert scheme as UpdateWindowsSettings. An inserted row sets
        /// only WindowsOptions, and here any exception propagates.
        /// </summary>
        void ISettingsData.UpdateWindowsOptions(string windowsOptions)
        {
            using (ReaderHelper r = dbAccess.ReadQuery(string.Format("select OwnerId from profiles where OwnerId = {0}", OwnerId)))
            {
                if (r.Read())
                    dbAccess.RunSql(string.Format("Update profiles set WindowsOptions = {0} where OwnerId={1}", SingleQuoted(windowsOptions), OwnerId));
                else
                    dbAccess.RunSql(string.Format("Insert into profiles (ownerid, WindowsOptions) values ({0}, {1})", OwnerId, SingleQuoted(windowsOptions)));
            }
        }

        /// <summary>
        /// Reads every stored relationship value, without an owner filter, and splits
        /// comma-separated values into trimmed parts. Parts are added only when not yet listed,
        /// while single values are added untrimmed without that check. Example: reading "Colleague,
        /// Friend" and then "Friend" gives Colleague, Friend, Friend.
        /// </summary>
        StringCollection ISettingsData.GetRelationshipNames()
        {
            StringCollection originalList = new StringCollection();
            using (ReaderHelper r = dbAccess.ReadQuery("select distinct relationship from contactsrelationships"))
            {
                while (r.Read())
                {
                    originalList.Add(r.GetString(0));

                }
            }

            StringCollection newList = new StringCollection();
            foreach (string storedValue in originalList)
            {
                string[] parts = storedValue.Split(',');
                if (parts.Length == 1)
                    newList.Add(storedValue);//Let duplications be there for a while so that the data settings can be cleaned up by the user.
                else
                {
                    foreach (string part in parts)
                    {
                        string trimmed = part.Trim();
                        if (newList.IndexOf(trimmed) < 0)
                            newList.Add(trimmed);
                    }

                }
            }

            return newList;

        }
    }

}
