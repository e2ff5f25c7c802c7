using System;
using System.Collections;
using System.Collections.Generic;

namespace Pelridex.Contacts
{
    /// <summary>
    /// Two relationships are equal when they have the same other-contact Id and the same
    /// RelationshipTags. Name and Reverted are ignored.
    /// </summary>
    public class Relationship : ContactListItem, IEquatable<Relationship>
    {
        public string RelationshipTags { get; set; }

        /// <summary>
        /// The other contact is the relationship name's object.
        /// </summary>
        public bool Reverted { get; private set; }

        public Relationship(long otherId, string contactName, string relationshipTags)
            : base(otherId, contactName)
        {
            this.RelationshipTags = relationshipTags;
        }

        public Relationship(long otherId, string relationshipTags)
            : base(otherId, string.Empty)
        {
            this.RelationshipTags = relationshipTags;
        }

        public Relationship(long otherId, string contactName, string relationshipTags, bool reverted)
            :base(otherId, contactName)
        {
            this.RelationshipTags = relationshipTags;
            this.Reverted = reverted;
        }

        public Relationship(long otherId, string relationshipTags, bool reverted)
            : base(otherId, string.Empty)
        {
            this.RelationshipTags = relationshipTags;
            this.Reverted = reverted;
        }

        #region IEquatable<Relationship> Members

        public bool Equals(Relationship other)
        {
            if (other == null)
                return false;

            return this.RelationshipTags == other.RelationshipTags && this.Id == other.Id;

        }

        #endregion

        /// <summary>
        /// With a null argument this falls back to the base Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return base.Equals(obj);

            return this.Equals(obj as Relationship);
        }


        /// <summary>
        /// The hash takes the tags and the Id, as Equals does, so Name does not change it.
        /// </summary>
        public override int GetHashCode()
        {
            return (RelationshipTags + Id.ToString()).GetHashCode();
        }

        public override string ToString()
        {
            // A reverted relationship shows its tags as "(tags>". A normal one shows them as
            // "<tags)".
            if (this.Reverted)
            {
                if (string.IsNullOrEmpty(RelationshipTags))
                    return this.Name;
                else
                    return this.Name + "  (" + RelationshipTags + ">";
            }
            else if (string.IsNullOrEmpty(RelationshipTags))
                return this.Name;
            else
                return this.Name + "  <" + RelationshipTags + ")";
        }

    }

    /// <summary>
    /// Class to provide specific comparison for lists of relationships.
    /// </summary>
    public static class RelationshipsComparer
    {
        /// <summary>
        /// Determines whether two lists contain the same relationships, regardless of order.
        /// </summary>
        public static bool Equals(IList<Relationship> legacyOnes, IList<Relationship> newOnes)
        {
            // Order is ignored. With a null legacy list the result is false.
            if (legacyOnes == null)
                return false;

            if (legacyOnes.Count != newOnes.Count)
                return false;

            // Each match is taken out, so a relationship held twice needs two in the new list.
            List<Relationship> unmatched = new List<Relationship>(newOnes);
            foreach (Relationship r in legacyOnes)
            {
                if (!unmatched.Remove(r))
                    return false;
            }
            return true;
        }

    }

    /// <summary>
    /// Store of relationships, as a ReadOnlyCollection, to implement the Model (MVC) for UI application convenience, 
    /// as the collection is not self-cached, while there is a DB behind.
    /// Not immutable, minimal API so far. 
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Relationships<T> : System.Collections.ObjectModel.ReadOnlyCollection<T>
        where T : Relationship
    {
        /// <summary>
        /// This keeps the same list that was passed to the base class, so Add and Remove change
        /// what the read-only view shows.
        /// </summary>
        private IList<T> relationships;

        public Relationships(IList<T> relationships) : base(relationships) { this.relationships = relationships; }

        /// <summary>
        /// A relationship whose Id is already in the list is not added. Its tags are merged into
        /// the existing entry instead.
        /// </summary>
        public void Add(T relationship)
        {
            foreach (var r in relationships)
            {
                if (r.Id == relationship.Id) //Whether RelationshipTags are the same, merge, or add
                {
                    if (r.RelationshipTags != relationship.RelationshipTags)
                        r.RelationshipTags = AddNameToNames(r.RelationshipTags, relationship.RelationshipTags);
                    return;
                }
            }

            relationships.Add(relationship);
        }

        /// <summary>
        /// Tags are held as a comma-separated list and compared case-insensitively after trimming.
        /// Adding "Friend" to "Colleague, friend" leaves it unchanged, while adding "Boss" gives
        /// "Colleague, friend, Boss".
        /// </summary>
        private static string AddNameToNames(string names, string name)
        {
            if (string.IsNullOrEmpty(names))
                return name;

            var s = names.Split(new char[] { ',' });
            if (s.Length == 0 || string.IsNullOrEmpty(names))
                return name;

            foreach (var n in s)
            {
                if (string.Equals(n.Trim(), name.Trim(), StringComparison.CurrentCultureIgnoreCase))
                    return names;
            }

            return names + ", " + name;
        }

        public bool Remove(T relationship)
        {
            return Items.Remove(relationship);
        }

        /// <summary>
        /// The match uses Equals, so the caller must pass the current tags as well as the Id.
        /// </summary>
        public bool ReplaceRelationshipName(T relationship, string newRelationshipName)
        {
            var idx = Items.IndexOf(relationship);
            if (idx < 0)
                return false;

            Items[idx].RelationshipTags = newRelationshipName;

            return true;
        }

    }
}
