/*
 * Sends or prepares an e-mail to lists of To, CC and BCC addresses by one of four routes, chosen
 * by the client type: Simple MAPI, Outlook automation, a Thunderbird command line, or a mailto:
 * URI opened by the shell. The string and StringCollection overloads all lead into the array
 * SendMail, which switches on clientType. A second group of static helpers works on whichever
 * Outlook mail item is open in the active inspector, and creates and shows a new one when none is
 * open. They add addresses to that item as To, CC or BCC recipients.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Text;
using Microsoft.Win32;
using Microsoft.Office.Interop.Outlook;

namespace Pelridex.Common.Telecom {
    /// <summary>
    /// Default and OutlookExpress share the Simple MAPI route in SendMail.
    /// </summary>
    public enum EmailClientType {
        Default,
        Outlook,
        Mozilla,
        Thunderbird,
        OutlookExpress,
        Shell
    }

    public class EmailClientFacade {

        EmailClientType clientType;

        public EmailClientFacade(EmailClientType type) {
            clientType = type;
        }

        /// <summary>
        /// Leaves clientType at Default, so mail goes through Simple MAPI.
        /// </summary>
        public EmailClientFacade() {

        }
        
        /// <summary>
        /// SendMail reads this on every call, so changing it affects the next send.
        /// </summary>
        public EmailClientType ClientType {
            get { return clientType; }
            set { clientType = value; }
        }


        /// <summary>
        /// Each address becomes a one-element array. With the empty CC and BCC from the
        /// one-argument overload, the MAPI and Outlook routes drop the blanks after trimming. The
        /// Thunderbird and Shell routes still see a one-element array, though, and append empty
        /// parts, e.g. "mailto:a@x?cc=&amp;bcc=".
        /// </summary>
        public bool SendMail(string fto, string fcc, string fbcc) {
            return SendMail(new string[] { fto }, new string[] { fcc }, new string[] { fbcc }, null, null, null);
        }
        public bool SendMail(string fto) {
            return SendMail(fto, "", "");
        }

        /// <summary>
        /// Returns false only when the Thunderbird route finds no program path. Every other route
        /// that completes returns true, whatever code Mapi.Send gives back.
        /// </summary>
        public bool SendMail(string[] fto, string[] fcc, string[] fbcc, string fsub, string fbody, string[] atts) {
            switch (clientType) {
                case EmailClientType.Default:
                case EmailClientType.OutlookExpress: 
                    {
                        // Each address is trimmed and blank ones are skipped. Every recipient gets
                        // an empty display name.
                        Mapi mapi = new Mapi();
                        string address;
                        if (fto != null && fto.Length > 0) {
                            for (int i = 0; i < fto.Length; ++i) {
                                address = fto[i].Trim();
                                if (address.Length > 0) {
                                    mapi.AddRecip("", address, Mapi.RecipientType.MapiTO);
                                }
                            }
                        }
                        if (fcc != null && fcc.Length > 0) {
                            for (int i = 0; i < fcc.Length; ++i) {
                                address = fcc[i].Trim();
                                if (address.Length > 0) {
                                    mapi.AddRecip("", address, Mapi.RecipientType.MapiCC);
                                }
                            }
                        }
                        if (fbcc != null && fbcc.Length > 0) {
                            for (int i = 0; i < fbcc.Length; ++i) {
                                address = fbcc[i].Trim();
                                if (address.Length > 0) {
                                    mapi.AddRecip("", address, Mapi.RecipientType.MapiBCC);
                                }
                            }
                        }
                        // Attachment paths are passed on as given, with no trimming or blank
                        // check.
                        if (atts != null && atts.Length > 0) {
                            for (int i = 0; i < atts.Length; ++i)
                                mapi.Attach(atts[i]);
                        }

                        // Passing false keeps the MapiDialog flag, so the mail client shows the
                        // message for the user to send instead of sending it at once.
                        mapi.Send(fsub, fbody, false);
                    }
                    break;

                case EmailClientType.Outlook: {
                        OutlookMail outlookMail = new OutlookMail();

                        // CreateNewMail trims the addresses, drops blank ones, and already
                        // displays the item, so subject, body and attachments are filled in on a
                        // visible window. Display(false) shows it without blocking.
                        MailItem mail = outlookMail.CreateNewMail(fto, fcc, fbcc);
                        mail.Subject = fsub;
                        mail.Body = fbody;
                        if (atts != null) {
                            foreach (string att in atts) {
                                // Null fills the optional type, position and display-name
                                // arguments.
                                mail.Attachments.Add(att, null, null, null);
                            }
                        }

                        mail.Display(false);
                    }
                    break;

                case EmailClientType.Mozilla:
                    throw new ApplicationException("not yet implemented");

                // Only the addresses reach Thunderbird on this route. Subject, body and
                // attachments are not passed on.
                case EmailClientType.Thunderbird: {
                        string tbPath = ThunderbirdPath;
                        if (string.IsNullOrEmpty(tbPath)) {
                            return false;
                        }

                        string param;
                        // Gives e.g. " -compose mailto:?to=a@x,b@y&cc=c@z". The leading space
                        // separates it from the program path. The to part is always written, so a
                        // null or empty fto gives "to=".
                        param = " -compose mailto:?to=" + StringArrayToCommaText(fto);
                        if (fcc != null && fcc.Length > 0) {
                            param += "&cc=" + StringArrayToCommaText(fcc);
                        }
                        if (fbcc != null && fbcc.Length > 0) {
                            param += "&bcc=" + StringArrayToCommaText(fbcc);
                        }

                        ProcessStartInfo tbProcInfo = new ProcessStartInfo(@tbPath, param);
                        System.Diagnostics.Process.Start(tbProcInfo);

                    }
                    break;
                case EmailClientType.Shell: {

                        string param;
                        // Gives e.g. "mailto:a@x,b@y?cc=c@z&bcc=d@w"; the shell opens whichever
                        // program handles mailto. If there is no CC, "?bcc" comes straight after
                        // the address.
                        param = StringArrayToCommaText(fto);
                        if (fcc != null && fcc.Length > 0) {
                            param += "?cc=" + StringArrayToCommaText(fcc);
                        }
                        if (fbcc != null && fbcc.Length > 0) {
                            param += (fcc != null && fcc.Length > 0 ? "&bcc=" : "?bcc=") + StringArrayToCommaText(fbcc);
                        }
                        param = "mailto:" + param;

                        Pelridex.Common.Services.WebAccess.Open(new ProcessStartInfo(param));
                    }
                    break;
            }

            return true;


        }

        /// <summary>
        /// Each collection is copied into an array of the same size. A null collection stays null,
        /// and the array overload skips it.
        /// </summary>
        public bool SendMail(StringCollection fto, StringCollection fcc, StringCollection fbcc, string fsub, string fbody, StringCollection atts) {

            string[] toArray = null;
            string[] ccArray = null;
            string[] bccArray = null;
            string[] attArray = null;

            if (fto != null) {
                toArray = new string[fto.Count];
                fto.CopyTo(toArray, 0);
            }
            if (fcc != null) {
                ccArray = new string[fcc.Count];
                fcc.CopyTo(ccArray, 0);
            }
            if (fbcc != null) {
                bccArray = new string[fbcc.Count];
                fbcc.CopyTo(bccArray, 0);
            }
            if (atts != null) {
                attArray = new string[atts.Count];
                atts.CopyTo(attArray, 0);
            }
            return SendMail(toArray, ccArray, bccArray, fsub, fbody, attArray);
        }

        /// <summary>
        /// Joins with bare commas and no escaping, e.g. {"a@x","b@y"} gives "a@x,b@y". A null or
        /// empty array gives an empty string, and a null element adds only its comma.
        /// </summary>
        public static string StringArrayToCommaText(string[] ss) {
            if (ss == null || ss.Length == 0) {
                return string.Empty;
            }
            StringBuilder sb = new StringBuilder(2000);
            sb.Append(ss[0]);
            for (int i = 1; i < ss.Length; ++i) {
                sb.Append("," + ss[i]);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Each read starts a new OutlookMail and takes the item in the active inspector, or
        /// creates an empty one when no inspector or item is open, then shows it. Any failure is
        /// rethrown as ApplicationException. This includes an open item that is not a MailItem:
        /// "as" yields null and Display then throws.
        /// </summary>
        [CLSCompliant(false)]
        public static MailItem CurrentOutlookMailItem {
            get {

                try {
                    OutlookMail outlookMail = new OutlookMail();
                    MailItem mail;
                    // Passing three empty strings to CreateNewMail adds no recipients.
                    if (outlookMail.OutlookApp.ActiveInspector() == null || outlookMail.OutlookApp.ActiveInspector().CurrentItem == null) {
                        mail = outlookMail.CreateNewMail("", "", "");
                    } else {

                        mail = outlookMail.OutlookApp.ActiveInspector().CurrentItem as MailItem;
                    }

                    mail.Display(null);
                    return mail;
                } catch (System.Exception) {
                    throw new ApplicationException("No current mail item is available. Please create an Email item.");
                }
            }
        }

        /// <summary>
        /// The recipient text is the name followed directly by the address in angle brackets, e.g.
        /// "Ann&lt;ann@x&gt;". Unlike the CC and BCC helpers, this one does not call Resolve.
        /// </summary>
        public static void AddOutlookEmailTo(string name, string address) {
            Recipient recip = CurrentOutlookMailItem.Recipients.Add(name + "<" + address + ">");
            recip.Type = (int)OlMailRecipientType.olTo;
        }
        /// <summary>
        /// Each pass reads CurrentOutlookMailItem again, so each address goes to whatever item is
        /// active at that moment. Addresses are added as given, without trimming.
        /// </summary>
        public static void AddOutlookEmailToForContacts(string[] addresses) {
            if (addresses == null) {
                throw new ArgumentNullException("addresses", "is null");
            }

            for (int i = 0; i < addresses.Length; ++i) {
                Recipient recip = CurrentOutlookMailItem.Recipients.Add(addresses[i]);
                recip.Type = (int)OlMailRecipientType.olTo;
            }
        }

        public static void AddOutlookEmailCC(string name, string address) {
            Recipient recip = CurrentOutlookMailItem.Recipients.Add(name + "<" + address + ">");
            recip.Type = (int)OlMailRecipientType.olCC;
            recip.Resolve();
        }

        /// <summary>
        /// Recipients are added without resolving one by one. Resolving happens once, after the
        /// loop.
        /// </summary>
        public static void AddOutlookEmailCCForContacts(string[] addresses) {
            if (addresses == null) {
                throw new ArgumentNullException("addresses", "is null");
            }

            Recipient recip;
            for (int i = 0; i < addresses.Length; ++i) {
                recip = CurrentOutlookMailItem.Recipients.Add(addresses[i]);
                recip.Type = (int)OlMailRecipientType.olCC;
            }
            // ResolveAll acts on the item that is current after the loop.
            CurrentOutlookMailItem.Recipients.ResolveAll();
        }

        public static void AddOutlookEmailBCC(string name, string address) {
            Recipient recip = CurrentOutlookMailItem.Recipients.Add(name + "<" + address + ">");
            recip.Type = (int)OlMailRecipientType.olBCC;
            recip.Resolve();
        }

        public static void AddOutlookEmailBCCForContacts(string[] addresses) {
            if (addresses == null) {
                throw new ArgumentNullException("addresses", "isnull");
            }

            Recipient recip;
            for (int i = 0; i < addresses.Length; ++i) {
                recip = CurrentOutlookMailItem.Recipients.Add(addresses[i]);
                recip.Type = (int)OlMailRecipientType.olBCC;
            }
            CurrentOutlookMailItem.Recipients.ResolveAll();
        }

        /// <summary>
        /// Prefers the executable of the first running thunderbird process. Otherwise it reads the
        /// default value of the Thunderbird mail client's open command from the registry. This
        /// returns null when the key is missing, and an empty string when the key has no default
        /// value. SendMail treats both as no Thunderbird.
        /// </summary>
        private static string ThunderbirdPath {
            get
            {
                string shellPath;

                Process[] tbProcesses = Process.GetProcessesByName("thunderbird");
                if (tbProcesses.Length > 0) {
                    shellPath = tbProcesses[0].MainModule.FileName;
                } else {
                    shellPath = null;
                }
                // no processes running, try reading the registry for the default command
                if (shellPath == null) {

                    object commandValue = Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\Clients\\Mail\\Mozilla Thunderbird\\shell\\open\\command", "", "");
                    shellPath = commandValue == null ? null : commandValue.ToString();

                }

                return shellPath;
            }
        }

    }
}
