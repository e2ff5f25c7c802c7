/*
 * Writes an edited contact to storage by comparing it with the contact as it was loaded, calling
 * abstract storage hooks that a subclass implements. Proceed keeps both contacts in properties,
 * then adds or updates the main record first so ContactId holds the stored id. It then deletes and
 * detaches empty sections, matches each remaining section to an original by Id to add, update or
 * delete it, and handles its fields the same way. Relationships come last. Field writes learn
 * their section's id through the shared currentSectionId field, which section handling sets just
 * before the fields of that section are processed.
 */
using System;
using System.Collections.Generic;

namespace Pelridex.Contacts
{
    /// <summary>
    /// Update of a Contact to persistent storage into an existing or new contact. 
    /// If the specified contact is not new, and a field originally in the specified contact is empty in the proceeding model, 
    /// corresponding data in persistent storage (basically RDBMS) will be deleted.
    /// </summary>
    public abstract class ContactUpdaterBase
    {
        /// <summary>
        /// Storage hooks. AddSectionMain's result becomes currentSectionId, and AddPersonMain's or
        /// AddCompanyMain's result becomes ContactId. ProceedField does not keep AddField's result.
        /// </summary>
        protected abstract bool UpdateSectionMain(Section section);

        protected abstract long AddSectionMain(Section section);

        protected abstract bool DeleteSection(Section section);

        protected abstract long AddField(long sectionId, Field field);

        protected abstract bool UpdateField(Field field);

        protected abstract bool DeleteField(Field field);

        protected abstract bool UpdatePersonMain(Person person);

        protected abstract bool UpdateCompanyMain(Company company);
        protected abstract long AddPersonMain(Person person);

        protected abstract long AddCompanyMain(Company company);

        protected abstract void AddRelationship(Relationship relationship);

        protected abstract void DeleteRelationship(Relationship relationship);

        /// <summary>
        /// AddAssociatedRelationships calls this with the other contact's Id first and this
        /// contact's ContactId second.
        /// </summary>
        public abstract void AddRelationship(long contactId, long otherId, string relationshipName);

        protected abstract void DeleteRelationship(long contactId, long otherId, string relationshipName);

        /// <summary>
        /// Shared by section and field handling: the section's own Id (0 if new), replaced by
        /// AddSectionMain's result when the section is added, so new fields go under the new row.
        /// </summary>
        long currentSectionId;

        /// <summary>
        /// Do update and delete, based on the comparison between previous Contact model and the proceeding Contact model. 
        /// </summary>
        /// <param name="originalContact">Previous Contanct in the GUI; null if the intended contact doesn't exist</param>
        /// <param name="modifiedContact">Proceeding GUI model</param>
        public void Proceed(Contact originalContact, Contact modifiedContact)
        {
            // Kept in properties because the helpers and the protected Find methods read them
            // rather than taking parameters.
            OriginalContact = originalContact;
            ModifiedContact = modifiedContact;

            CompareAndUpdateMainSection();  //id may be upadted from 0 if contact is new.

            // Done before the loop below, since removing sections shifts the Sections list the
            // loop walks by index.
            RemoveEmptySectionsOfContact();

            // Each edited section is matched to an original one by Id. Any section with no match,
            // including every section when originalContact is null, is handled as new.
            for (int i = 0; i < modifiedContact.Sections.Count; i++)
            {
                bool found = false;
                if (originalContact != null)
                {
                    for (int j = 0; j < originalContact.Sections.Count; j++)
                    {
                        // Returns false only when the Ids differ, and does the write when they
                        // match. With original Ids 5 and 7 and an edited Id 7, j = 0 fails and j =
                        // 1 updates.
                        if (CompareAndUpdateSection(originalContact.Sections[j], modifiedContact.Sections[i]))
                        {
                            found = true;
                            break;
                        }
                    }
                }

                if (!found) //New section
                {
                    CompareAndUpdateSection(null, modifiedContact.Sections[i]);
                }
            }

            // Last, so ContactId already holds the id of an added contact.
            ProceedRelationships();
        }


        /// <summary>
        /// Searches every original section for a field with this Id; null when there is no original
        /// contact or no match.
        /// </summary>
        protected string FindOriginalFieldName(long id)
        {
            if (OriginalContact == null)
                return null;

            foreach (var s in OriginalContact.Sections)
            {
                foreach (var f in s.Fields)
                {
                    if (f.Id == id)
                        return f.Name;
                }
            }

            return null;
        }

        protected string FindOriginalSectionName(long id)
        {
            if (OriginalContact == null)
                return null;

            foreach (var s in OriginalContact.Sections)
            {
                if (s.Id == id)
                    return s.Name;
            }

            return null;
        }



        /// <summary>
        /// Gives the names of the field and its owning section; both outs are null and the result
        /// false when nothing matches.
        /// </summary>
        protected bool FindOriginalSectionNameAndFieldName(long id, out string sectionName, out string fieldName)
        {
            if (OriginalContact == null)
            {
                sectionName = null;
                fieldName = null;
                return false;
            }

            foreach (var s in OriginalContact.Sections)
            {
                foreach (var f in s.Fields)
                {
                    if (f.Id == id)
                    {
                        sectionName = s.Name;
                        fieldName = f.Name;
                        return true;
                    }
                }
            }

            sectionName = null;
            fieldName = null;
            return false;
        }

        protected Contact OriginalContact { get; set; }

        protected Contact ModifiedContact { get; set; }

        /// <summary>
        /// A field counts as empty when either its name or its value is null or empty, e.g. Name
        /// "Phone" with Value "".
        /// </summary>
        private static bool IsEmptyField(Field f)
        {
            return string.IsNullOrEmpty(f.Name) || string.IsNullOrEmpty(f.Value);
        }

        private bool CompareAndUpdateField(Field originalField, Field modifiedField)
        {
            UpdateType updateType = UpdateType.None;
            // False tells the caller to try the next original field.
            if (originalField != null && originalField.Id != modifiedField.Id)
                return false;

            // Id 0 marks a field that has no stored row yet.
            bool isNew = modifiedField.Id == 0;
            if (isNew)
            {
                if (IsEmptyField(modifiedField)) //user may just delete the original one and then leave the other new one an empty one, so it should be stored.
                {
                    updateType = UpdateType.None;
                }
                else
                {
                    updateType = UpdateType.Add;
                }

            }
            else
            {
                // A stored field whose name or value was cleared is deleted. Order is the current
                // index, so with original fields A at 0 and B at 1, removing A moves B to 0 and B
                // is updated.
                if (IsEmptyField(modifiedField))
                {
                    updateType = UpdateType.Delete;
                }
                else if (originalField.Value != modifiedField.Value ||
                    originalField.Name != modifiedField.Name || originalField.Order != modifiedField.Order)
                {
                    updateType = UpdateType.Update;
                }
                else
                {
                    updateType = UpdateType.None;
                }
            }

            if (updateType != UpdateType.None)
            {
                // currentSectionId holds the stored id of the section being processed, or the id
                // just returned when it was added.
                this.ProceedField(modifiedField, updateType, currentSectionId);
            }

            // True means only that the Ids matched, whether or not anything was written.
            return true;
        }

        /// <summary>
        /// No name makes a section empty whatever its fields; a non-empty memo keeps it. E.g. Name
        /// "Address", Memo "" and all fields empty gives true, while Memo "Work" gives false.
        /// </summary>
        private static bool IsEmptySection(Section section)
        {
            if (string.IsNullOrEmpty(section.Name))
                return true;

            if (!string.IsNullOrEmpty(section.Memo))
                return false;

            int emptyFieldsCount = 0;
            foreach (var f in section.Fields)
            {
                if (IsEmptyField(f))
                    emptyFieldsCount++;
            }

            return emptyFieldsCount == section.Fields.Count; //Also return true when no field, so in the update, the section should be deleted.
        }

        /// <summary>
        /// If there's matach, update the origin one with the new one.
        /// </summary>
        /// <param name="originalSection">In store and in the Contact instance fetched from storage already. If null, modifiedSection is a new section.</param>
        /// <param name="modifiedSection">In GUI</param>
        /// <returns></returns>
        private bool CompareAndUpdateSection(Section originalSection, Section modifiedSection)
        {
            UpdateType updateType = UpdateType.None;
            // False tells the caller to try the next original section.
            if (originalSection != null && originalSection.Id != modifiedSection.Id)
                return false;

            bool isNew = modifiedSection.Id == 0;
            if (isNew)
            {
                if (IsEmptySection(modifiedSection))//user may just delete the original one and then leave the other new one an empty one, so it should be stored.
                {
                    updateType = UpdateType.None;
                }
                else
                {
                    updateType = UpdateType.Add;
                }
            }
            else
            {
                if (IsEmptySection(modifiedSection))
                {
                    updateType = UpdateType.Delete;
                }
                else if (originalSection.Name != modifiedSection.Name || originalSection.Memo != modifiedSection.Memo ||
                    originalSection.Order != modifiedSection.Order)
                {
                    updateType = UpdateType.Update;
                }
                else
                {
                    updateType = UpdateType.None;
                }
            }

            // Set before ProceedSection so Update and None keep the existing id; Add overwrites it
            // with the new one.
            currentSectionId = modifiedSection.Id;
            if (updateType != UpdateType.None)
            {
                this.ProceedSection(modifiedSection, updateType);
            }

            // Fields of a deleted section are not processed.
            if (updateType != UpdateType.Delete)
            {
                // Empty fields are deleted and detached first, so the loop below sees only fields
                // with a name and a value.
                RemoveEmptyFielsOfSection(modifiedSection);
                // Runs from the end, so a field detached during the loop would not shift items not
                // yet visited.
                for (int i = modifiedSection.Fields.Count - 1; i >= 0; i--)
                {
                    bool foundField = false;
                    if (originalSection != null)
                    {
                        for (int j = originalSection.Fields.Count - 1; j >= 0; j--)
                        {
                            if (CompareAndUpdateField(originalSection.Fields[j], modifiedSection.Fields[i]))
                            {
                                foundField = true;
                                break;
                            }
                        }
                    }

                    if (!foundField)
                    {
                        CompareAndUpdateField(null, modifiedSection.Fields[i]);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// i is stepped back after a removal because the next field moves into slot i. With [empty,
        /// empty, X], i = 0 removes the first, and the second is checked at 0 again.
        /// </summary>
        private void RemoveEmptyFielsOfSection(Section section)
        {
            for (int i = 0; i < section.Fields.Count; i++)
            {
                Field currField = section.Fields[i];
                if (IsEmptyField(currField))
                {
                    // DeleteField is called while the field is still attached to its section.
                    DeleteField(currField);
                    currField.DetachFromSection();
                    i--;
                }
            }
        }

        /// <summary>
        /// Same pattern as RemoveEmptyFielsOfSection: delete, detach, then step back because the
        /// list shifted.
        /// </summary>
        private void RemoveEmptySectionsOfContact()
        {
            for (int i = 0; i < ModifiedContact.Sections.Count; i++)
            {
                Section currSection = ModifiedContact.Sections[i];
                if (IsEmptySection(currSection))
                {
                    this.DeleteSection(currSection);
                    currSection.DetachFromContact();
                    i--;
                }
            }
        }

        /// <summary>
        /// .sql script implementation may update the Id of the specified contact. 
        /// </summary>
        private void CompareAndUpdateMainSection()
        {
            UpdateType updateType = UpdateType.None;

            // ContactId starts as the edited contact's Id and stays so for an update or no change.
            this.ContactId = ModifiedContact.Id;
            // Id 0 means the contact is not stored yet; the id from AddContactMain then becomes
            // ContactId.
            if (ModifiedContact.Id == 0)
                updateType = UpdateType.Add;
            else if (IsMainSectionModified())
                updateType = UpdateType.Update;

            switch (updateType)
            {
                case UpdateType.Update:
                    this.UpdateContactMain();
                    break;
                case UpdateType.Add:
                    this.ContactId = this.AddContactMain();
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// This returns true when there is no original contact, or when it is of the other type.
        /// The person branch compares the name parts, the title and the memo.
        /// </summary>
        private bool IsMainSectionModified()
        {
            // With no original contact the main record is always written.
            if (OriginalContact == null)
                return true;


            Person modifiedPerson = ModifiedContact as Person;
            if (modifiedPerson != null)
            {
                Person originalPerson = OriginalContact as Person;
                // FullName is read through the base type. originalPerson is null if the original
                // is a Company, which counts as modified.
                return (originalPerson == null
                    || modifiedPerson.FullName != OriginalContact.FullName
                    || modifiedPerson.Surname != originalPerson.Surname
                    || modifiedPerson.MiddleName != originalPerson.MiddleName
                    || modifiedPerson.GivenName != originalPerson.GivenName
                    || modifiedPerson.Title != originalPerson.Title
                    || modifiedPerson.Memo != originalPerson.Memo);
            }

            // Anything that is not a Person is handled as a Company here; an original that is not
            // a Company counts as modified.
            Company modifiedCompany = ModifiedContact as Company;
            Company originalCompany = OriginalContact as Company;
            return (originalCompany == null
                || modifiedCompany.FullName != originalCompany.FullName
                || modifiedCompany.Memo != originalCompany.Memo);
        }

        /// <summary>
        /// Add replaces currentSectionId with the new row id, so the fields processed next are
        /// added under that section.
        /// </summary>
        private void ProceedSection(Section section, UpdateType action)
        {
            switch (action)
            {
                case UpdateType.Update:
                    this.UpdateSectionMain(section);
                    break;
                case UpdateType.Add:
                    currentSectionId = this.AddSectionMain(section);
                    break;
                case UpdateType.Delete:
                    currentSectionId = section.Id;
                    this.DeleteSection(section);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Delete also detaches the field from its section after the storage call.
        /// </summary>
        private void ProceedField(Field field, UpdateType action, long sectionId)
        {
            switch (action)
            {
                case UpdateType.Update:
                    this.UpdateField(field);
                    break;
                case UpdateType.Add:
                    this.AddField(sectionId, field);
                    break;
                case UpdateType.Delete:
                    this.DeleteField(field);
                    field.DetachFromSection();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Picks the hook by IsCompany and casts the edited contact to that type.
        /// </summary>
        protected long AddContactMain()
        {
            if (ModifiedContact.IsCompany)
            {
                return this.AddCompanyMain(ModifiedContact as Company);
            }
            else
                return this.AddPersonMain(ModifiedContact as Person);
        }

        protected bool UpdateContactMain()
        {

            if (ModifiedContact.IsCompany)
            {
                return this.UpdateCompanyMain(ModifiedContact as Company);
            }
            else
                return this.UpdatePersonMain(ModifiedContact as Person);
        }


        /// <summary>
        /// Stored id of the contact being written; relationship calls for Associated entries use it
        /// as this contact's id.
        /// </summary>
        public long ContactId { get; set; }


        /// <summary>
        /// A person has Contacts, Companies and Associated; a company has Companies and Associated.
        /// With no original of the same type every entry is added; otherwise the lists are diffed.
        /// </summary>
        private void ProceedRelationships()
        {
            Person modifiedPerson = ModifiedContact as Person;
            if (modifiedPerson != null)
            {
                Person originalPerson = OriginalContact as Person;
                if (originalPerson == null)
                {
                    AddRelationships(modifiedPerson.Contacts);
                    AddRelationships(modifiedPerson.Companies);
                    AddAssociatedRelationships(modifiedPerson.Associated);
                    return;
                }
                else
                {
                    DeleteAndAddRelationships(originalPerson.Contacts, modifiedPerson.Contacts);
                    DeleteAndAddRelationships(originalPerson.Companies, modifiedPerson.Companies);
                    DeleteAndAddAssociatedRelationships(originalPerson.Associated, modifiedPerson.Associated);
                    return;
                }
            }

            Company modifiedCompany = ModifiedContact as Company;
            Company originalCompany = OriginalContact as Company;
            if (originalCompany == null)
            {
                AddRelationships(modifiedCompany.Companies);
                AddAssociatedRelationships(modifiedCompany.Associated);
                return;
            }
            else
            {
                DeleteAndAddRelationships(originalCompany.Companies, modifiedCompany.Companies);
                DeleteAndAddAssociatedRelationships(originalCompany.Associated, modifiedCompany.Associated);
                return;
            }
        }

        /// <summary>
        /// IndexOf uses Relationship.Equals, which compares Id and tags, so a change of tags is a
        /// delete plus an add. Legacy (12, "friend") and new (12, "friend, colleague") give one
        /// delete and one add.
        /// </summary>
        private void DeleteAndAddRelationships(IList<Relationship> legacyRelationships, IList<Relationship> newRelationships)
        {
            foreach (var r in legacyRelationships)
            {
                if (newRelationships.IndexOf(r) < 0)
                    DeleteRelationship(r);
            }

            foreach (var r in newRelationships)
            {
                if (legacyRelationships.IndexOf(r) < 0)
                    AddRelationship(r);
            }
        }

        private void AddRelationships(IList<Relationship> relationships)
        {
            foreach (var r in relationships)
            {
                AddRelationship(r);
            }
        }

        /// <summary>
        /// Same diff, but each call passes the other contact's Id and this ContactId, so the stored
        /// link has this contact as its second party.
        /// </summary>
        private void DeleteAndAddAssociatedRelationships(IList<Relationship> legacyRelationships, IList<Relationship> newRelationships)
        {
            foreach (var r in legacyRelationships)
            {
                if (newRelationships.IndexOf(r) < 0)
                    DeleteRelationship(r.Id, this.ContactId, r.RelationshipTags);
            }

            foreach (var r in newRelationships)
            {
                if (legacyRelationships.IndexOf(r) < 0)
                    AddRelationship(r.Id, this.ContactId, r.RelationshipTags);
            }
        }

        private void AddAssociatedRelationships(IList<Relationship> associatedRelationships)
        {
            foreach (var r in associatedRelationships)
            {
                AddRelationship(r.Id, this.ContactId, r.RelationshipTags);
            }
        }

    }
}
