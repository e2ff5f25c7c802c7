using System;

namespace Pelridex.Common.Telecom {
    /// <summary>
    /// Only holds data; nothing in this code fills or reads it.
    /// </summary>
    public struct MailEnvelop {
        public string id;
        public DateTime date;
        public string from;
        public string subject;
        public bool unread;
        public int atts;
    }

    public struct MailAttach {
        /// <summary>
        /// Position of the attachment; its unit and base are not set here.
        /// </summary>
        public int position; //position of the attachment
        public string path; //full path name
        public string name; //name
    }
}
