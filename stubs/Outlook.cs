// Stands in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): only the members
// that OutlookMail and EmailClientFacade call. Display and Send record the mail in the outbox.
using System.Collections.Generic;
using System.Linq;
using Stubs;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olMailItem = 0,
        olContactItem = 2
    }

    public enum OlMailRecipientType
    {
        olTo = 1,
        olCC = 2,
        olBCC = 3
    }

    public delegate void ApplicationEvents_11_QuitEventHandler();

    public class ApplicationClass
    {
        // Outlook runs once per machine and every new ApplicationClass joins it, so the open
        // mail window is shared by all instances.
        internal static Inspector activeInspector;

#pragma warning disable 67 // the stand-in never quits
        public event ApplicationEvents_11_QuitEventHandler ApplicationEvents_11_Event_Quit;
#pragma warning restore 67

        public object CreateItem(OlItemType ItemType)
        {
            if (ItemType == OlItemType.olContactItem)
                return new ContactItem();
            return new MailItem();
        }

        public Inspector ActiveInspector()
        {
            return activeInspector;
        }
    }

    public class Inspector
    {
        internal Inspector(object item)
        {
            CurrentItem = item;
        }

        public object CurrentItem { get; private set; }
    }

    public class ContactItem
    {
    }

    public interface _MailItem
    {
        string Subject { get; set; }
        string Body { get; set; }
        Attachments Attachments { get; }
        void Send();
        void Display(object Modal);
    }

    public class MailItem : _MailItem
    {
        public MailItem()
        {
            Recipients = new Recipients();
            Attachments = new Attachments();
        }

        public string Subject { get; set; }
        public string Body { get; set; }
        public Recipients Recipients { get; private set; }
        public Attachments Attachments { get; private set; }

        /// <summary>
        /// Shows the mail in Outlook's window, which makes it the current item.
        /// </summary>
        public void Display(object Modal)
        {
            ApplicationClass.activeInspector = new Inspector(this);
            Outbox.Append("outlook display " + Describe());
        }

        public void Send()
        {
            // A sent mail's window closes.
            if (ApplicationClass.activeInspector != null && ApplicationClass.activeInspector.CurrentItem == this)
                ApplicationClass.activeInspector = null;
            Outbox.Append("outlook send " + Describe());
        }

        string Describe()
        {
            return "to=" + Recipients.Names(OlMailRecipientType.olTo) + "; cc=" + Recipients.Names(OlMailRecipientType.olCC)
                + "; bcc=" + Recipients.Names(OlMailRecipientType.olBCC) + "; subject=" + Subject + "; body=" + Body
                + "; attach=" + string.Join(", ", Attachments.paths);
        }
    }

    public class Recipients
    {
        readonly List<Recipient> recipients = new List<Recipient>();

        public Recipient Add(string Name)
        {
            Recipient recipient = new Recipient(Name);
            recipients.Add(recipient);
            return recipient;
        }

        /// <summary>
        /// There is no address book here: every recipient stands as it was typed.
        /// </summary>
        public bool ResolveAll()
        {
            return true;
        }

        internal string Names(OlMailRecipientType type)
        {
            return string.Join(", ", recipients.Where(r => r.Type == (int)type).Select(r => r.Name));
        }
    }

    public class Recipient
    {
        internal Recipient(string name)
        {
            Name = name;
            Type = (int)OlMailRecipientType.olTo;
        }

        public string Name { get; private set; }
        public int Type { get; set; }

        public bool Resolve()
        {
            return true;
        }
    }

    public class Attachments
    {
        internal readonly List<string> paths = new List<string>();

        public void Add(object Source, object Type, object Position, object DisplayName)
        {
            paths.Add((string)Source);
        }
    }
}
