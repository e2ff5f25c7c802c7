/*
 * Wraps a SyncML form around a local data source that is built from two database change-log
 * agents. The provider's begin and end sync events are passed on to this class's own subscribers,
 * with this wrapper as the sender. The form is created on the first Show or ShowModal and reused
 * while it stays open. When it closes, the FormClosed handler clears the field so the next call
 * builds a new form. Dispose releases any form still held.
 */
using System;
using Pelridex.SyncML.SyncMLDataSourceShared;
using Pelridex.SyncML.OpenContacts;
using Pelridex.SyncML.Windows;
using Pelridex.SyncML.Common;

namespace Pelridex.Contacts.Sync
{
    public class CxSync: IDisposable
    {
        #region Fields

        ILocalDataSource localDataSource;
        CxPlatformProvider platformProvider;
        SyncMLForm syncForm;

        #endregion

        #region Constructors

        public CxSync(Database.ChangeLogXmlToDb agentOfApplyChanges, Database.ChangeLogXmlBuilder agentOfGetChanges)
        {
            // The provider gets both change-log agents, and the data source at the end of the
            // constructor is built over it, so the provider must exist first.
            platformProvider = new CxPlatformProvider(agentOfApplyChanges, agentOfGetChanges);
            // Each relay checks for null subscribers at the moment the event fires, so handlers
            // added after construction are still reached.
            platformProvider.BeginSyncEvent += (sender, e) =>
                {
                    if (BeginSyncEvent != null)
                    {
                        BeginSyncEvent(this, e);
                    }
                };
            platformProvider.EndSyncEvent += (sender, e) =>
                {
                    if (EndSyncEvent != null)
                    {
                        EndSyncEvent(this, e);
                    }
                };

            localDataSource = new OCLocalDataSource(platformProvider);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Once the field is null, LoadSyncForm builds a new form instead of reusing one that has
        /// closed.
        /// </summary>
        void syncForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            syncForm = null;
        }

        void LoadSyncForm()
        {
            // Only one form exists at a time, so repeated Show calls reuse the same form and its
            // state.
            if (syncForm == null)
            {
                AboutInfo aboutInfo;

                aboutInfo.Copyright = "Copyright ©  2008-2009  Pelridex IT";
                aboutInfo.ProductName = "SyncML Client for Contacts Express";
                aboutInfo.WebSite = "http://www.pelridex.example/opencontacts/";
                aboutInfo.Version = string.Empty;
                syncForm = new SyncMLForm(localDataSource, aboutInfo);
                syncForm.FormClosed += new System.Windows.Forms.FormClosedEventHandler(syncForm_FormClosed);
            }
        }

        public void Show()
        {
            LoadSyncForm();
            syncForm.Show();
            syncForm.BringToFront();
        }

        public void ShowModal(System.Windows.Forms.IWin32Window owner)
        {
            LoadSyncForm();
            // A form already shown modeless can not be shown as a dialog, so it is brought forward.
            if (syncForm.Visible)
            {
                syncForm.BringToFront();
                return;
            }
            // The local reference outlives the field, which FormClosed sets to null during
            // ShowDialog, so the form can still be disposed afterwards.
            System.Windows.Forms.Form form = syncForm;
            form.ShowDialog(owner);
            // Closing a dialog does not dispose it, and FormClosed has already dropped the field.
            form.Dispose();
        }

        /// <summary>
        /// Returns null before the first show and after the form closes.
        /// </summary>
        public System.Windows.Forms.Form SyncForm
        {
            get
            {
                return syncForm;
            }
        }

        #region BeginSyncEvent
        public event EventHandler<Contacts.MessageEventArgs> BeginSyncEvent;

        #endregion BeginSyncEvent

        #region EndSyncEvent
        public event EventHandler<Contacts.MessageEventArgs> EndSyncEvent;
        #endregion EndSyncEvent


        #region Protected methods

        /// <summary>
        /// The form is released only when called from Dispose, and the flag makes any later call do
        /// nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (syncForm != null)
                    {
                        syncForm.Dispose();
                    }
                }

            }
            disposed = true;
        }

        #endregion Protected methods

        #endregion Methods

        #region IDisposable Members

        bool disposed = false;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);

        }

        #endregion IDisposable Members
    }
}
