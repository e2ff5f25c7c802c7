/*
 * Holds the field schema, the drop-down and surname lists and an autocomplete cache for the
 * editing UI, and passes the color, font and tab options straight through from WindowsOptions.
 * OCServerSettings.ReloadFieldSettings fills the schema and lists by assigning them directly, and
 * OCServerSettings.Init subscribes the handler that fills the autocomplete cache.
 * GetAutoCompleteValues checks the cache first and on a miss raises AutoCompleteFieldNeedsValues,
 * expecting the handler to add the entry before it looks again. So OCServerSettings.Init and
 * ReloadFieldSettings must run before any lookup here.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace Pelridex.Contacts.Database
{
    /// <summary>
    /// Single shared instance holding field schema, drop-down names, surnames and cached
    /// autocomplete lists; visual settings are read live from WindowsOptions.
    /// </summary>
    public sealed class FieldSettings : IFieldSettings
    {
        /// <summary>
        /// Assigned by OCServerSettings.ReloadFieldSettings from the predefined field names; null
        /// until that reload runs.
        /// </summary>
        internal StringCollection dropDownSource;

        /// <summary>
        /// Also assigned by ReloadFieldSettings and null before it; each reload swaps in a new
        /// collection rather than editing this one.
        /// </summary>
        internal StringCollection surnames;

        /// <summary>
        /// Keyed by field name with the default string comparer, so "Phone" and "phone" are
        /// separate entries. The shown code only adds entries and never removes them, so values
        /// stay until the process ends.
        /// </summary>
        internal Dictionary<string, AutoCompleteStringCollection> valuesOfAutoCompleteFields = new Dictionary<string, AutoCompleteStringCollection>();

        public static FieldSettings Instance
        {
            get
            {
                return Nested.instance;
            }
        }

        /// <summary>
        /// Private, so Nested is the only place an instance can be created.
        /// </summary>
        private FieldSettings()
        {
        }

        public Color InsertedColor
        {
            get { return Configuration.WindowsOptions.Instance.InsertedColor; }
        }

        public Color FieldHighlightedColor
        {
            get { return Configuration.WindowsOptions.Instance.FieldHighlightedColor; }
        }

        public Color EditedColor
        {
            get { return Configuration.WindowsOptions.Instance.EditedColor; }
        }

        public Color NormalColor
        {
            get { return Configuration.WindowsOptions.Instance.NormalColor; }
        }

        public Color AutoCompleteBackColor
        {
            get { return Configuration.WindowsOptions.Instance.AutoCompleteFieldColor; }
        }

        public bool TabStopAtFieldName
        {
            get { return Configuration.WindowsOptions.Instance.TabStopAtFieldName; }
        }

        public string FieldNameFontName
        {
            get { return Configuration.WindowsOptions.Instance.FieldNameFontName; }
        }

        public string FieldValueFontName
        {
            get { return Configuration.WindowsOptions.Instance.FieldValueFontName; }
        }

        public string SectionNameFontName
        {
            get { return Configuration.WindowsOptions.Instance.SectionNameFontName; }
        }

        public string NotesFontName
        {
            get { return Configuration.WindowsOptions.Instance.NotesFontName; }
        }

        public string ContactListFontName
        {
            get { return Configuration.WindowsOptions.Instance.ContactListFontName; }
        }

        public Color FieldNameColor
        {
            get { return Configuration.WindowsOptions.Instance.FieldNameColor; }
        }

        public Color FieldValueColor
        {
            get { return Configuration.WindowsOptions.Instance.FieldValueColor; }
        }

        public Color SectionNameColor
        {
            get { return Configuration.WindowsOptions.Instance.SectionNameColor; }
        }

        public Color NotesColor
        {
            get { return Configuration.WindowsOptions.Instance.NotesColor; }
        }

        public Color ContactListColor
        {
            get { return Configuration.WindowsOptions.Instance.ContactListColor; }
        }

        /// <summary>
        /// Throws if SchemaOfFields has not been loaded yet; unknown names give FieldType.NoneAsLast.
        /// </summary>
        public FieldType GetFieldType(string fieldName)
        {
            FieldProperties schema;
            // A null SchemaOfFields fails on this call, before any fallback can be returned.
            if (SchemaOfFields.TryGetValue(fieldName, out schema))
                return schema.FieldType;
            else
                return FieldType.NoneAsLast;
        }

        public StringCollection DropDownSource
        {
            get
            {
                return dropDownSource;
            }
        }

        public FieldActionType GetFieldActionType(string fieldName)
        {
            FieldProperties schema;
            // Uses the same lookup and fallback as GetFieldType, but returns the action kind
            // instead of the type.
            if (SchemaOfFields.TryGetValue(fieldName, out schema))
                return schema.FieldAction;
            else
                return FieldActionType.NoneAsLast;
        }

        /// <summary>
        /// ReloadSchemaOfFields replaces the whole dictionary, so a reference taken before a reload
        /// keeps pointing at the old schema.
        /// </summary>
        public Dictionary<string, FieldProperties> SchemaOfFields
        {
            get;
            set;
        }

        public StringCollection Surnames
        {
            get
            {
                return surnames;
            }
        }

        /// <summary>
        /// First call for a field raises the request event, which must fill the cache; values then
        /// stay cached. Returns null if the handler added nothing.
        /// </summary>
        public AutoCompleteStringCollection GetAutoCompleteValues(string fieldName)
        {
            AutoCompleteStringCollection source = null;
            // On a cache hit the event is not raised and the settings source is not queried again.
            if (valuesOfAutoCompleteFields.TryGetValue(fieldName, out source))
                return source;

            // The handler runs synchronously and adds the entry. For "City", a miss raises the
            // event, the handler stores the values under "City", and the second lookup below
            // returns them.
            this.RequestNewAutoCompleteCustomSource(fieldName);
            if (valuesOfAutoCompleteFields.TryGetValue(fieldName, out source))
                return source;

            // Reached only if the handler returned without adding this key; the miss is traced and
            // the caller gets null.
            Trace.WriteLine("Can not load autocomplete values.");
            return null;
        }

        /// <summary>
        /// Throws when no handler is attached, so OCServerSettings.Init must have run first.
        /// </summary>
        private void RequestNewAutoCompleteCustomSource(string fieldName)
        {
            // When no handler is attached, this throws instead of returning null, so a missing
            // Init is reported here.
            if (AutoCompleteFieldNeedsValues != null)
                AutoCompleteFieldNeedsValues(this, new TextSelectedEventArgs(fieldName));
            else
                throw new FriendlyException("Must assign an event handler.");
        }

        /// <summary>
        /// Internal, so only code in this assembly, such as OCServerSettings, can subscribe.
        /// </summary>
        internal event EventHandler<TextSelectedEventArgs> AutoCompleteFieldNeedsValues;

        /// <summary>
        /// Unknown names get a default properties object rather than null.
        /// </summary>
        public FieldProperties GetFieldProperties(string fieldName)
        {
            FieldProperties schema;
            if (SchemaOfFields.TryGetValue(fieldName, out schema))
                return schema;
            else
                return new FieldProperties(FieldType.NoneAsLast, FieldActionType.NoneAsLast, false, false);
        }

        private class Nested
        {
            internal static readonly FieldSettings instance;

            /// <summary>
            /// The static constructor runs on first access to Instance, so the object is built
            /// lazily and only once.
            /// </summary>
            static Nested()
            {
                instance = new FieldSettings();
            }
        }
    }
}
