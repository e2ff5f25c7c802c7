/*
 * Decides whether two contacts hold the same data, for use wherever an equality comparer of
 * contacts is taken. Equals first compares the main record (type, full name, memo and, for people,
 * the name parts and title), then the sections pairwise by position through SectionComparer.
 */
namespace Pelridex.Contacts
{
    using System.Collections.Generic;

    public class ContactComparer : EqualityComparer<Contact>
    {
        /// <summary>
        /// Holds the shared instance that Default returns, so one comparer is reused.
        /// </summary>
        class Nested
        {
            internal static readonly ContactComparer instance = new ContactComparer();
        }


        public static ContactComparer Default
        {
            get { return Nested.instance; }
        }

        internal static bool IsMainSectionEqual(Contact x, Contact y)
        {
            bool equal = x.IsCompany == y.IsCompany && x.FullName == y.FullName && x.Memo == y.Memo;
            if (!equal)
                return false;

            if (!x.IsCompany)
            {
                // IsCompany was already found equal, so both contacts are of person type here.
                Person person1 = x as Person;
                Person person2 = y as Person;
                equal = person1.Surname == person2.Surname && person1.GivenName == person2.GivenName && person1.MiddleName == person2.MiddleName && person1.Title == person2.Title;
                if (!equal)
                    return false;
            }

            return true;
        }

        #region IEqualityComparer<Contact> Members

        public override bool Equals(Contact x, Contact y)
        {
            if (!IsMainSectionEqual(x, y))
                return false;

            if (x.Sections.Count != y.Sections.Count)
                return false;

            var sectionComparer = new SectionComparer();

            // Sections are compared by index, so equal sections in a different order make the
            // contacts unequal.
            for (int i = 0; i < x.Sections.Count; i++)
            {
                if (!sectionComparer.Equals(x.Sections[i], y.Sections[i]))
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Hashes the full name, which Equals compares, so contacts that compare equal here get
        /// the same hash code.
        /// </summary>
        public override int GetHashCode(Contact obj)
        {
            return (obj.FullName ?? string.Empty).GetHashCode();
        }

        #endregion
    }
}
