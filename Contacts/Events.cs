using System;

namespace Pelridex.Contacts
{
    /// <summary>
    /// Event arg to notify that a Field is double clicked on GUI and some action is needed.
    ///<remarks>It can also be used for Field not defined by schemas, or defined out of 
    ///schemas.</remarks>
    /// </summary>
    public class FieldEventArgs : EventArgs
    {
        public FieldEventArgs(string fieldName, string fieldValue)
        {
            FieldName = fieldName;
            FieldValue = fieldValue;
        }

        public string FieldName { get; private set; }

        public string FieldValue { get; private set; }
    }

    public class ContactListItemEventArgs : EventArgs
    {
        public ContactListItemEventArgs(ContactListItem item)
        {
            Item = item;
        }

        public ContactListItemEventArgs(ContactListItem item, bool isCompany)
        {
            Item = item;
            IsCompany = isCompany;
        }

        public ContactListItem Item { get; private set; }

        public bool IsCompany { get; set; }
    }

    public class DeleteContactListItemEventArgs : EventArgs
    {
        public DeleteContactListItemEventArgs(ContactListItem item)
        {
            Item = item;
        }

        public ContactListItem Item { get; private set; }

        public bool Done { get; set; }
    }

    /// <summary>
    /// Field comes with an action hint for GUI. 
    ///<remarks>It can also be used for Field not defined by schemas, or defined out of 
    ///schemas.</remarks>
    /// </summary>
    public class FieldActionEventArgs : FieldEventArgs
    {
        public FieldActionEventArgs(string fieldName, string fieldValue, FieldActionType fieldAction)
            : base(fieldName, fieldValue)
        {
            FieldAction = fieldAction;
        }


        public FieldActionType FieldAction { get; private set; }

    }


    public class AddressEventArgs : EventArgs
    {
        public AddressEventArgs(string address, string extadr, string street, string city, string state, string zip, string country, string geo)
        {
            Address = address;
            ExtAdr = extadr;
            Street = street;
            City = city;
            State = state;
            Zip = zip;
            Country = country;
            Geo = geo;
        }

        public AddressEventArgs() { }

        public string Address { get; set; }

        public string ExtAdr { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Geo { get; set; }
    }
}
