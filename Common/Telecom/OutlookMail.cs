using System;
using Microsoft.Office.Interop.Outlook;
using System.Diagnostics;

namespace Pelridex.Common.Telecom {
    /// <summary>
    /// Send out mail via MAPI
    /// </summary>
    partial class OutlookMail {

        /// <summary>
        /// Only set through the OutlookApp property, which is not in this file; HandleOutlookQuit
        /// clears it after Outlook quits.
        /// </summary>
        Microsoft.Office.Interop.Outlook.ApplicationClass outlookApp;  //Outlook application

        bool emailAtOnce = false;

        /// <summary>
        /// Drops the stale COM reference once Outlook has quit, so later calls do not reuse a dead
        /// application object.
        /// </summary>
        protected void HandleOutlookQuit() {
            outlookApp = null;
        }

        /// <summary>
        /// Get a new ContactItem instance and DO modify its content, and call ContactItem.Display or ContactItem.Save at exit.
        /// </summary>
        /// <returns></returns>
        public ContactItem CreateContactItem() {
            // The item is neither shown nor saved here, so the caller must call Display or Save on
            // it, or the contact is lost.
            return OutlookApp.CreateItem(Microsoft.Office.Interop.Outlook.OlItemType.olContactItem) as ContactItem;
        }

        /// <summary>
        ///Emaie every email at once or just put into OUTLOOK queue and user has to press the outlook send&receive manually.
        /// </summary>
        public bool EmailAtOnce {
            // When false the mail is only shown to the user and nothing is sent; when true
            // MailAddContent sends it without showing it.
            get { return emailAtOnce; }
            set { emailAtOnce = value; }
        }

        /// <summary>
        /// Create an Email by Outlook application
        /// </summary>
        /// <param name="fto">Receiver's email address.</param>
        /// <returns>The new mail item</returns>
        public MailItem CreateNewMail(string fto, string fcc, string fbcc) {

            // The "as" cast yields null if Outlook returns another item type, and that null
            // reaches Display before the null check below.
            MailItem tempMail = OutlookApp.CreateItem(OlItemType.olMailItem) as MailItem;

            // The window is shown before recipients are added, so the recipients appear in the
            // open window as they are added.
            tempMail.Display(false);
            if (tempMail != null) {
                // Each argument is one address string; a null or empty argument adds no recipient
                // of that kind.
                if (!string.IsNullOrEmpty(fto)) {
                    Recipient recip = tempMail.Recipients.Add(fto);
                    recip.Type = (int)OlMailRecipientType.olTo;
                }
                if (!string.IsNullOrEmpty(fcc)) {
                    Recipient recip = tempMail.Recipients.Add(fcc);
                    recip.Type = (int)OlMailRecipientType.olCC;
                }
                if (!string.IsNullOrEmpty(fbcc)) {
                    Recipient recip = tempMail.Recipients.Add(fbcc);
                    recip.Type = (int)OlMailRecipientType.olBCC;
                }
            }
            return tempMail;
        }

        /// <summary>
        /// Array form: null arrays are skipped, and blank or whitespace-only entries are trimmed
        /// and dropped, but a null element throws on Trim.
        /// </summary>
        public MailItem CreateNewMail(string[] fto, string[] fcc, string[] fbcc) {

            MailItem tempMail = OutlookApp.CreateItem(OlItemType.olMailItem) as MailItem;

            tempMail.Display(false);
            if (fto != null) {
                for (int i = 0; i < fto.Length; ++i) {
                    string addr = fto[i].Trim();
                    if (addr.Length > 0) {
                        Recipient recip = tempMail.Recipients.Add(addr);
                        recip.Type = (int)OlMailRecipientType.olTo;
                    }
                }
            }
            if (fcc != null) {
                for (int i = 0; i < fcc.Length; ++i) {
                    string addr = fcc[i].Trim();
                    if (addr.Length > 0) {
                        Recipient recip = tempMail.Recipients.Add(addr);
                        recip.Type = (int)OlMailRecipientType.olCC;
                    }
                }
            }
            if (fbcc != null) {
                for (int i = 0; i < fbcc.Length; ++i) {
                    string addr = fbcc[i].Trim();
                    if (addr.Length > 0) {
                        Recipient recip = tempMail.Recipients.Add(addr);
                        recip.Type = (int)OlMailRecipientType.olBCC;
                    }
                }
            }
            return tempMail;
        }

        /// <summary>
        /// Additional content for a given new email 
        /// </summary>
        /// <param name="mt">The mail item to be handled. Don't forget to put down the receivers.</param>
        /// <param name="subject">The subject of the email.</param>
        /// <param name="body">The content of the email.</param>
        /// <param name="atts">The attachments of the email.</param>
        public void MailAddContent(_MailItem mt, string subject, string body, string[] atts) {
            // Every later step uses mt, so a null item is rejected before anything on it is
            // changed.
            if (mt == null) {
                throw new ArgumentNullException("mt", "is null");
            }
            // A subject already on the item is kept; the given one is used only when the item's
            // own subject is empty.
            if (!string.IsNullOrEmpty(subject) && string.IsNullOrEmpty(mt.Subject)) {
                mt.Subject = subject;
            }
            if (!string.IsNullOrEmpty(body)) {
                // The new text goes before any existing body, e.g. "Hi" + "Sig" gives "HiSig",
                // with no separator added.
                mt.Body = body + mt.Body;
            }

            if (atts != null) {
                for (int i = 0; i < atts.Length; ++i) {
                    // Each entry is passed to Outlook as a file path, so a missing file stops the
                    // loop part way through.
                    mt.Attachments.Add(atts[i], null, null, null);
                }
            }
            if (EmailAtOnce) {
                mt.Send();
            } else {
                mt.Display(false);
            }
        }

        /// <summary>
        /// Send out a email with sender, receiver, content.
        /// </summary>
        /// <param name="fto">Receiver's email address.</param>
        /// <param name="subject">The subject of the email.</param>
        /// <param name="body">The content of the email.</param>
        /// <param name="atts">The attachments of the email.</param>
        /// <returns></returns>
        public bool SendMail(string[] fto, string[] fcc, string[] fbcc, string subject, string body, string[] atts) {
            // Any failure, COM errors included, is written to the trace and reported as false, so
            // callers never get an exception from here.
            try {
                MailItem mail = CreateNewMail(fto, fcc, fbcc);
                MailAddContent(mail, subject, body, atts);
                return true;
            } catch (System.Exception ex) {
                System.Diagnostics.Trace.WriteLine(ex.Message);
                return false;
            }
        }
    }
}
