using Microsoft.Office.Interop.Outlook;

namespace Pelridex.Common.Telecom {
    partial class OutlookMail {

        /// <summary>
        /// The Outlook application, made on first use; once Outlook quits the next use makes a
        /// new one.
        /// </summary>
        public ApplicationClass OutlookApp {
            get {
                if (outlookApp == null) {
                    outlookApp = new ApplicationClass();
                    outlookApp.ApplicationEvents_11_Event_Quit += HandleOutlookQuit;
                }
                return outlookApp;
            }
        }
    }
}
