/*
 * A section layout for new contacts: a name plus field names, with the list created empty by the
 * constructor.
 */
using System.Collections.Specialized;

namespace Pelridex.Contacts.Database
{
    public class PredefinedSection
    {
        public string SectionName { get; set; }

        public StringCollection FieldNames { get; private set; }

        public PredefinedSection()
        {
            FieldNames = new StringCollection();
        }
    }
}
