namespace Pelridex.Contacts
{
    /// <summary>
    /// Id and full name of a contact, as the contact lists show it.
    /// </summary>
    public class ContactListItem
    {
        public ContactListItem(long id, string name)
        {
            Id = id;
            Name = name;
        }

        public long Id { get; private set; }

        public string Name { get; internal set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
