/*
 * Provides a contact browser and editor: a filterable list of people or companies on the left and
 * an editor for one contact on the right. The constructor stores the storage, search and
 * navigation services and wires the category combo, the action agent and the list's context menu.
 * The list and editor are built in the Load handler, which then fills the list, wires their events
 * and opens a blank contact. The shared field currentContactId tracks which stored record the
 * editor holds, and Save compares it with the Id returned by storage to add or rename a list row.
 * Pending edits are saved before the editor switches to another contact, starts a new one or the
 * parent form closes, and a failed save blocks the switch or the close.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;

using Pelridex.Contacts.Database;


namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// One instance serves either people or companies, fixed by the forCompany argument. The
	/// argument constructor must be used for real work, because Load relies on the services,
	/// settings and agents it stores.
	/// </summary>
	public class MainContactUC : UserControl
	{

		#region Members
		/// <summary>
		/// RefreshSectionMenuForPredefinedSections deletes every Section drop-down item carrying
		/// this tag, so designer-made items in that menu must never use it.
		/// </summary>
		const string sectionTag = "P";  //Used as the tag of dynamically popuated menu items.

		/// <summary>
		/// Created on first use by the NameAnalysis property and used by Save to split a person's
		/// full name.
		/// </summary>
		private PersonNameAnalysis nameAnalysis;

		/// <summary>
		/// Set in Load to the same object as personUC or companyUC, whichever matches isCompany;
		/// the other stays null. Code that serves both kinds goes through contactUC, while Save and
		/// ShowContact use the typed field.
		/// </summary>
		private ContactUC contactUC;
		private PersonUC personUC;
		private CompanyUC companyUC;

		/// <summary>
		/// Null until Load runs, so the list-backed members such as ListAllContacts and
		/// SelectedContactItem need Load to have happened first.
		/// </summary>
		private ContactListUC<ContactListItem> contactListUC;

		private IContactsStorage contactsStorage;
		private IContactsSearch contactsSearch;
		private INavigationData navigationData;

		/// <summary>
		/// Taken from FieldSettings.Instance; it decides which fields count as images in
		/// GetPhotoCollection and sets the list font and color.
		/// </summary>
		private IFieldSettings fieldSettings;
		private OCServerSettings settings;

		/// <summary>
		/// While this is Name, each edit of the search box runs a quick search. The category
		/// handlers set Category before they write the combo's text into the box, so that write
		/// does not start a name search. Focusing the box sets it back to Name.
		/// </summary>
		QuickSearchType quickSearchType = QuickSearchType.Name;

		private FormFactory formFactory;

		private ActionAgent actionAgent;
		private CategoriesComboAgent categoriesAgent;


		/// <summary>
		/// Save compares this with the Id that storage returns to decide whether the list gains a
		/// new row or an existing row is renamed.
		/// </summary>
		long currentContactId=0;    //Id of the contact under edit. If this is 0, then the contact may be new, and not yet save into database; or this contact was deleted already before show again
		/// <summary>
		/// Image field values of the shown contact, rebuilt by ShowContact and passed to the photo
		/// window.
		/// </summary>
		StringCollection currentPhotoCollection;

		/// <summary>
		/// Chooses the company or the person variant of every search, storage call, editor,
		/// category dialog and list color.
		/// </summary>
		bool isCompany;

		/// <summary>
		/// Owns designer components such as the context menu; Dispose releases it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion


		/// <summary>
		/// Builds the designer controls only. The argument constructor chains here so that the
		/// controls exist before the agents attach to categoriesComboBox and btnAction.
		/// </summary>
		public MainContactUC()
		{
			InitializeComponent();
			// Mono 6.8 gives a ToolStripTextBox zero width whatever its Size; a minimum width on
			// the hosted box keeps the designer's 150.
			searchTextBox.TextBox.MinimumSize = new System.Drawing.Size(150, 0);
		}


		/// <summary>
		/// Stores the services and wires the agents. Work that needs ParentForm or the list and
		/// editor is deferred to Load.
		/// </summary>
		public MainContactUC(bool forCompany, FormFactory formFactory, IContactsStorage contactsStorage,
			IContactsSearch contactsSearch, INavigationData navigationData,
			OCServerSettings settings):this()
		{
			this.contactsStorage = contactsStorage;
			this.contactsSearch = contactsSearch;
			this.navigationData = navigationData;

			this.settings = settings;

			// The shared settings instance, not one passed in, so every instance reads the same
			// field configuration.
			fieldSettings = FieldSettings.Instance;

			this.formFactory = formFactory;

			isCompany = forCompany;

			#region Referenced events in Forms
			categoriesAgent = new CategoriesComboAgent(this.categoriesComboBox, true);
			categoriesAgent.IdSelected += new EventHandler<IdSelectedEventArgs>(categoriesAgent_IdSelected);
			categoriesAgent.IdsSelected += new EventHandler<IdsSelectedEventArgs>(categoriesAgent_IdsSelected);
			categoriesAgent.AllSelected += new EventHandler<EventArgs>(categoriesAgent_AllSelected);

			// The agent runs field actions such as email. It reports errors and status through
			// events, and it asks this control for recipients through NeedEmailAddresses.
			actionAgent = new ActionAgent(settings, formFactory);
			actionAgent.ErrorOccurred += new EventHandler<MessageEventArgs>(actionAgent_ErrorOccured);
			actionAgent.StatusMessageOccurred += new EventHandler<MessageEventArgs>(actionAgent_StatusMessageOccurred);
			actionAgent.NeedEmailAddresses += new EventHandler<EmailAddressListEventArgs>(ProvideEmailAddresses);

			actionAgent.Button = btnAction;

			// The context-menu handlers read contactListUC only when clicked, so creating the list
			// later in Load does not affect them.
			toolStripMenuItemCategories.Click += new EventHandler(delegate { this.AssignCategoriesToSelectedContacts(); });
			toolStripMenuItemDelete.Click += new EventHandler(delegate { DeleteSelectedContacts(); });
			toolStripMenuSelectAll.Click += new EventHandler(delegate { contactListUC.SelectAll(); });
			// Edit goes through SaveCurrentAndShowContact, so pending edits are saved before the
			// list's current item replaces them.
			toolStripMenuEdit.Click += new EventHandler(delegate { SaveCurrentAndShowContact(contactListUC.CurrentItem.Id); });


			#endregion


		}

		//I focused on providing a set of API so form designers can make use of them wisely.

		#region Setting UI

		/// <summary>
		/// A ready-to-use ToolStripDropDown which stems from the '>>' button. 
		/// </summary>
		public ToolStripDropDown BtnMore
		{
			// Exposes the drop-down of the '>>' button so a host form can read or replace it.
			get { return btnMore.DropDown; }
			set { btnMore.DropDown = value; }
		}

		#endregion

		#region non-UI members

		/// <summary>
		/// Lazily creates one analyzer and reuses it. Save reads the surname, given name and
		/// additional name from it right after each AnalyzeName call.
		/// </summary>
		PersonNameAnalysis NameAnalysis
		{
			get
			{
				if (nameAnalysis == null)
					nameAnalysis = new PersonNameAnalysis();
				return nameAnalysis;
			}
		}


		#endregion

		#region Non-UI Methods
		/// <summary>
		/// Looks up the email of each selected list item, one search call per item. A found address
		/// is added as the item name followed by the address in angle brackets. A null or empty
		/// address adds the name as one line of contactsWithoutEmail instead. With nothing
		/// selected, both outputs come back empty.
		/// </summary>
		void GetEmailAddressesAndMessageForSelectedContacts(out List<string> emailAddressesList, out StringBuilder contactsWithoutEmail)
		{
			contactsWithoutEmail = new StringBuilder();
			emailAddressesList = new List<string>();
			string emailAddress;
			foreach (var item in contactListUC.SelectedContactItems)
			{
				emailAddress = this.contactsSearch.GetEmailAddressOfContact(item.Id);
				if (!String.IsNullOrEmpty(emailAddress))
					emailAddressesList.Add(item.Name + "<" + emailAddress + ">");
				else
					contactsWithoutEmail.AppendLine(item.Name);
			}
		}


		/// <summary>
		/// Answers the action agent's request. The Hint is an empty string when every selected
		/// contact has an address.
		/// </summary>
		void ProvideEmailAddresses(object sender, EmailAddressListEventArgs emailAddressArgs)
		{
			StringBuilder contactsWithoutEmail;
			List<string> emailAddresses;
			GetEmailAddressesAndMessageForSelectedContacts(out emailAddresses, out contactsWithoutEmail);
			emailAddressArgs.EmailAddressList = emailAddresses;
			emailAddressArgs.Hint = contactsWithoutEmail.ToString();
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// Handles several category ids at once. The search box shows "Category: " plus the combo
		/// text, and the list is replaced by the matches. A count above ten is written to the
		/// trace.
		/// </summary>
		void categoriesAgent_IdsSelected(object sender, IdsSelectedEventArgs e)
		{
			quickSearchType = QuickSearchType.Category;
			searchTextBox.TextBox.Text = "Category: " + categoriesComboBox.Text;
			var items = this.contactsSearch.SearchByCategories(e.Ids);
			RefreshWithContactListItems(items);
			if (items.Count > 10)
			{
				Trace.WriteLine(searchTextBox.TextBox.Text + ": " + items.Count);
			}
		}

		/// <summary>
		/// Switches to the details tab first. When the editor is modified, UpdateModel copies the
		/// form into Contact, and the switch happens only if the full name is non-empty and Save
		/// succeeds. With an empty name or a failed save, the current edits stay on screen and the
		/// requested contact is not shown. An unmodified editor switches straight away.
		/// </summary>
		public void SaveCurrentAndShowContact(long id)
		{
			contactUC.ShowDetailsTab();
			if (contactUC.Modified) //so, it means the current contact shown is modified but not assigned to textbox. 
			{
				Contact contact = null;
				contactUC.UpdateModel();
				if (!String.IsNullOrEmpty(contactUC.Contact.FullName))
				{
					contact = this.Save();
					if (contact != null)
						ShowContact(id);
				}
			}
			else
				ShowContact(id);
		}

		/// <summary>
		/// Status messages use a non-blocking popup, while errors below use a modal OK dialog.
		/// </summary>
		void actionAgent_StatusMessageOccurred(object sender, MessageEventArgs e)
		{
			MessagePopup.ShowMessage(MessageType.Notification, e.Message, this.ParentForm);
		}

		void actionAgent_ErrorOccured(object sender, MessageEventArgs e)
		{
			MessageDialog.Show(MessageType.Error, e.Message, this.ParentForm, MessageBoxButtons.OK);
		}

		/// <summary>
		/// Builds the list and the editor for the chosen kind, docks them into the split panels and
		/// fills the list with all contacts. Only after that are the search box events attached, so
		/// the list is complete before any quick search runs. ParentForm must be non-null here
		/// because its FormClosing event is hooked. A blank contact is loaded before the tab events
		/// are attached.
		/// </summary>
		private void MainContactUC_Load(object sender, EventArgs e)
		{
			contactListUC = new ContactListUC<ContactListItem>();
			if (isCompany)
			{
				this.companyUC = new CompanyUC(fieldSettings);
				this.contactUC = this.companyUC;
				this.contactListUC.BackColor = settings.WindowsOptions.CompaniesNavColor;
			}
			else
			{
				this.personUC = new PersonUC(fieldSettings);
				this.contactUC = this.personUC;
				this.contactListUC.BackColor = settings.WindowsOptions.PeopleNavColor;
			}

			this.splitContainer1.Panel2.Controls.Add(this.contactUC);
			this.contactUC.Dock = DockStyle.Fill;


			this.splitContainer1.Panel1.Controls.Add(this.contactListUC);
			this.contactListUC.Dock = DockStyle.Fill;
			this.contactListUC.SetFont(this.fieldSettings.ContactListFontName, this.fieldSettings.ContactListColor);
			this.contactListUC.ContextMenuStrip = menuContactList;


			#region Referenced events in UserControls

			this.contactListUC.ItemDoubleClicked += new EventHandler<ContactListItemEventArgs>(contactListUC_ItemDoubleClicked);
			this.contactListUC.RemovingItem += new EventHandler<DeleteContactListItemEventArgs>(contactListUC_RemovingItem);
			this.contactListUC.Enter += new EventHandler(contactListUC_Enter);

			#endregion

			this.ListAllContacts();

			this.searchTextBox.TextChanged += new EventHandler(searchTextBox_TextChanged);
			this.searchTextBox.GotFocus += new EventHandler(searchTextBox_GotFocus);

			// The combo is never on the menu strip. It sits behind the search box at the same
			// place and width, so when btnCategories drops it down its list opens under the box.
			// The drop-down spans from the combo's left edge to the width of the list panel.
			this.categoriesComboBox.SendToBack();
			this.categoriesComboBox.Location = new System.Drawing.Point(this.searchTextBox.TextBox.Left,
				this.searchTextBox.TextBox.Top + this.menuStrip1.Top);
			this.categoriesComboBox.Width = this.searchTextBox.Width;
			this.categoriesComboBox.DropDownWidth = this.splitContainer1.Panel1.ClientSize.Width - categoriesComboBox.Left;
			this.btnCategories.Click += new EventHandler(categoriesButton_Click);

			// Address and field actions chosen in the editor are passed straight to the action
			// agent.
			this.contactUC.AddressActionSelected += new EventHandler<AddressEventArgs>(actionAgent.HandleAddress);
			this.contactUC.FieldActionSelected += new EventHandler<FieldActionEventArgs>(actionAgent.HandleActionEvent);

			// Builds the predefined-section items once at load, so later changes to the predefined
			// sections in settings are not reflected.
			this.RefreshSectionMenuForPredefinedSections();

			this.ParentForm.FormClosing += new FormClosingEventHandler(ParentForm_FormClosing);

			this.menuItemPhoto.Click += new EventHandler(menuItemPhoto_Click);

			// The editor starts on a blank record from storage, so currentContactId begins as that
			// record's Id.
			this.LoadWithNewContact();

			this.contactUC.DetailsTabActivated += new EventHandler(contactUC_DetailsTabActivated);
			this.contactUC.CompaniesTabActivated += new EventHandler(contactUC_CompaniesTabActivated);
			this.contactUC.AssociatedTabActivated += new EventHandler(contactUC_AssociatedTabActivated);
			this.contactUC.ContactsTabActivated += new EventHandler(contactUC_ContactsTabActivated);
			this.contactUC.LinkedContactSelected += new EventHandler<ContactListItemEventArgs>(contactUC_LinkedContactSelected);

		}

		/// <summary>
		/// Opens a separate window for the linked record, and the kind of window comes from the
		/// event's IsCompany flag.
		/// </summary>
		void contactUC_LinkedContactSelected(object sender, ContactListItemEventArgs e)
		{
			if (e.IsCompany)
				formFactory.ShowCompanyWin(e.Item.Id);
			else
				formFactory.ShowPersonWin(e.Item.Id);
		}

		/// <summary>
		/// Each tab handler shows only the menu that acts on that tab's links: Contacts, Associated
		/// or Companies. The details tab hides all three.
		/// </summary>
		void contactUC_ContactsTabActivated(object sender, EventArgs e)
		{
			this.companiesToolStripMenuItem.Visible = false;
			this.contactsToolStripMenuItem.Visible = true;
			this.associatedToolStripMenuItem.Visible = false;
		}

		void contactUC_AssociatedTabActivated(object sender, EventArgs e)
		{
			this.companiesToolStripMenuItem.Visible = false;
			this.contactsToolStripMenuItem.Visible = false;
			this.associatedToolStripMenuItem.Visible = true;
		}

		void contactUC_CompaniesTabActivated(object sender, EventArgs e)
		{
			this.companiesToolStripMenuItem.Visible = true;
			this.contactsToolStripMenuItem.Visible = false;
			this.associatedToolStripMenuItem.Visible = false;
		}

		void contactUC_DetailsTabActivated(object sender, EventArgs e)
		{
			this.companiesToolStripMenuItem.Visible = false;
			this.contactsToolStripMenuItem.Visible = false;
			this.associatedToolStripMenuItem.Visible = false;
			// Mono does not lay the menu strip out again when items are hidden, so Action and >>
			// would stay in the overflow where a tab menu pushed them.
			this.menuStrip1.PerformLayout();
		}

		

		/// <summary>
		/// The email menu is rebuilt whenever the list gains focus, so it matches the selection at
		/// that moment.
		/// </summary>
		void contactListUC_Enter(object sender, EventArgs e)
		{
			actionAgent.CreateEmailMenuForSelectedContacts();
		}

		private void menuItemPhoto_Click(object sender, EventArgs e)
		{
			formFactory.ShowPhotoWinAndBringToFront(currentPhotoCollection);
		}

		/// <summary>
		/// Only a modified editor is checked. With an empty full name the form closes without
		/// saving. A failed Save cancels the close, and Save has already shown the reason.
		/// </summary>
		private void ParentForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (!this.contactUC.Modified)
				return;

			this.contactUC.UpdateModel();   //update contactUC.Contact according to forms for comparison
			if (!String.IsNullOrEmpty(contactUC.Contact.FullName))
			{
				Contact contact = this.Save();
				if (contact == null)
				{
					e.Cancel = true;
				}
			}
		}



		/// <summary>
		/// Entering the box resets name search mode and selects the text, so typing replaces any
		/// category label left there.
		/// </summary>
		void searchTextBox_GotFocus(object sender, EventArgs e)
		{
			quickSearchType = QuickSearchType.Name;
			searchTextBox.SelectAll();
		}

		/// <summary>
		/// e.Done tells the list whether the storage delete succeeded, and a failure is only
		/// traced.
		/// </summary>
		void contactListUC_RemovingItem(object sender, DeleteContactListItemEventArgs e)
		{
			bool result = this.DeleteContact(e.Item.Id);
			e.Done = result;
			if (!result)
				Trace.WriteLine("Can not delete contact: " + e.Item.Name);
		}

		/// <summary>
		/// Returns what storage reports for the delete.
		/// </summary>
		private bool DeleteContact(long id)
		{
			bool result = this.contactsStorage.DeleteContact(id);
			// The editor leaves a deleted contact, whose save would update a missing row.
			if (result && id == this.currentContactId)
				this.LoadWithNewContact();
			return result;
		}


		/// <summary>
		/// Selecting all categories lists every contact of this kind and shows the combo text
		/// unprefixed.
		/// </summary>
		void categoriesAgent_AllSelected(object sender, EventArgs e)
		{
			quickSearchType = QuickSearchType.Category;
			searchTextBox.TextBox.Text = categoriesComboBox.Text;
			this.ListAllContacts();
		}

		/// <summary>
		/// Same as the multi-id handler, but for one category and without the "Category: " prefix.
		/// </summary>
		void categoriesAgent_IdSelected(object sender, IdSelectedEventArgs e)
		{
			quickSearchType = QuickSearchType.Category;
			searchTextBox.TextBox.Text = categoriesComboBox.Text;
			var items = this.contactsSearch.SearchByCategory(e.Id);
			RefreshWithContactListItems(items);
			if (items.Count > 10)
			{
				Trace.WriteLine(searchTextBox.TextBox.Text + ": " + items.Count);
			}
		}

		/// <summary>
		/// Ignored in category mode. The text is trimmed, so "  A " searches as "A".
		/// </summary>
		private void searchTextBox_TextChanged(object sender, EventArgs e)
		{
			if (quickSearchType == QuickSearchType.Name)
				QuickSearch(searchTextBox.Text.Trim());
		}

		/// <summary>
		/// A single character after trimming searches by initial, and any other length, including
		/// zero, searches by name. For example, "A" calls SearchPeopleByInitial("A") and "An" calls
		/// SearchPeopleByName("An") when editing people.
		/// </summary>
		private void QuickSearch(string text)
		{
			if (isCompany)
			{
				if (text.Length == 1)
					RefreshWithContactListItems(this.contactsSearch.SearchCompaniesByInitial(text));
				else
					RefreshWithContactListItems(contactsSearch.SearchCompaniesByName(text));
			}
			else
			{
				if (text.Length == 1)
					RefreshWithContactListItems(this.contactsSearch.SearchPeopleByInitial(text));
				else
					RefreshWithContactListItems(contactsSearch.SearchPeopleByName(text));
			}

		}
		/// <summary>
		/// Runs the initial search for the current kind, replaces the list and traces the count
		/// when it exceeds ten.
		/// </summary>
		private void QuickSearchByInitial(string text)
		{
			IList<ContactListItem> items;
			if (isCompany)
				items = this.contactsSearch.SearchCompaniesByInitial(text);
			else
				items = this.contactsSearch.SearchPeopleByInitial(text);

			RefreshWithContactListItems(items);

			if (items.Count > 10)
			{
				Trace.WriteLine(searchTextBox.TextBox.Text + ": " + items.Count);
			}
		}

		/// <summary>
		/// Replaces the list with every person or every company. A count above ten is traced with
		/// the search box text.
		/// </summary>
		public void ListAllContacts()
		{
			IList<ContactListItem> items;
			if (isCompany)
				items = this.contactsSearch.SearchAllCompanies();
			else
				items = this.contactsSearch.SearchAllPeople();

			this.contactListUC.RefreshWithContactListItems(items);

			if (items.Count > 10)
			{
				Trace.WriteLine(searchTextBox.TextBox.Text + ": " + items.Count);
			}

		}

		/// <summary>
		/// Double-clicking a row follows the same save-then-show path as the Edit context item.
		/// </summary>
		private void contactListUC_ItemDoubleClicked(object sender, ContactListItemEventArgs e)
		{
			SaveCurrentAndShowContact(e.Item.Id);

		}

		/// <summary>
		/// Id 0 goes to CreateContact, which may save the current edits and then loads a blank
		/// record. An Id not in storage is only traced, and the editor keeps what it had.
		/// </summary>
		private void ShowContact(long id)
		{
			if (id != 0)
			{
				Contact contact = this.contactsStorage.GetContact(id);
				if (contact != null)
					ShowContact(contact);
				else
					Trace.WriteLine(String.Format("Contact with ID {0} is not found in the database", id));
			}
			else
				this.CreateContact();

		}

		/// <summary>
		/// The record goes to the typed editor according to its IsCompany flag. currentContactId
		/// and the agent's contact name follow it. The photo list is rebuilt each time, and the
		/// photo menu item is shown only when it holds at least one entry. An already open photo
		/// window is refreshed with the new photos.
		/// </summary>
		private void ShowContact(Contact contact)
		{
			if (contact != null)
			{
				if (contact.IsCompany)
					this.companyUC.Company = contact as Company;
				else
					this.personUC.Person = contact as Person;

				this.currentContactId = contact.Id;
				actionAgent.currentContactName = contact.FullName;
			}

			this.currentPhotoCollection = GetPhotoCollection(contact);
			if (this.currentPhotoCollection.Count > 0)
			{
				this.menuItemPhoto.Visible = true;
			}
			else
				this.menuItemPhoto.Visible = false;

			this.formFactory.ShowPhotoWinIfAlreadyDisplayed(this.currentPhotoCollection);


		}

		/// <summary>
		/// Walks every section in order and collects the non-empty values of fields whose name
		/// fieldSettings maps to Image. For example, two image fields with one empty give a
		/// one-entry collection.
		/// </summary>
		private StringCollection GetPhotoCollection(Contact contact)
		{
			StringCollection photos = new StringCollection();
			foreach (var s in contact.Sections)
			{
				for (int i = 0; i < s.Fields.Count; i++)
				{
					var f = s.Fields[i];
					if (this.fieldSettings.GetFieldActionType(f.Name) == FieldActionType.Image)
						if (!String.IsNullOrEmpty(f.Value))
							photos.Add(f.Value);
				}
			}

			return photos;
		}



		#endregion

		/// <summary>
		/// This could be potentially useful for refreshing PhotoWin. No active use yet.
		/// </summary>
		public ContactListItem SelectedContactItem
		{
			// Returns the list's current item.
			get
			{
				return this.contactListUC.CurrentItem;
			}
		}





		/// <summary>
		/// Replaces the list contents, while AddWithContactListItems below appends to them.
		/// </summary>
		private void RefreshWithContactListItems(IList<ContactListItem> items)
		{
			this.contactListUC.RefreshWithContactListItems(items);
		}

		public void AddWithContactListItems(IList<ContactListItem> items)
		{
			this.contactListUC.AddContactListItems(items);
		}



		/// <summary>
		/// Reloads the category combo with the categories of this control's kind.
		/// </summary>
		public void RefreshCategories()
		{
			this.categoriesAgent.Refresh(this.navigationData.GetCategories(isCompany));
		}

		private void saveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			SaveAndRefresh();
		}

		/// <summary>
		/// This is for the convenience of showing whether Companies or Contacts to be reloaded into the listview
		/// </summary>
		private void SaveAndRefresh()
		{
			// Skips unmodified edits. On success the returned record is shown, so the editor holds
			// the stored copy and its Id.
			if (!this.contactUC.Modified)
				return;

			Contact contact = Save();
			if (contact != null)
				ShowContact(contact);
		}

		/// <summary>
		/// Returns the stored record, or null after showing a message. When the returned Id differs
		/// from currentContactId, as when a new record with Id 0 comes back with an assigned Id,
		/// that Id is adopted and a list row is added. Otherwise the existing row is renamed.
		/// Invalid casts, index errors and save exceptions are caught here, and any other exception
		/// propagates to the caller.
		/// </summary>
		private Contact Save()
		{
			try
			{
				if (this.isCompany)
				{
					this.companyUC.UpdateModel();
					Company c = this.contactsStorage.SaveContact(this.companyUC.Company) as Company;

					if (c.Id != currentContactId)
					{
						currentContactId = c.Id;
						this.contactListUC.AddContactListItem(new ContactListItem(currentContactId, c.FullName));
					}
					else
						this.contactListUC.UpdateContactListItem(currentContactId, c.FullName);

					return c;
				}
				else
				{
					this.personUC.UpdateModel();
					Person p = this.personUC.Person;

					// Runs only when both the surname and the given name are empty. It fills the
					// surname, given name and middle name from the analysis of the full name.
					if (String.IsNullOrEmpty(p.Surname) && String.IsNullOrEmpty(p.GivenName))
					{
						NameAnalysis.AnalyzeName(p.FullName);
						p.Surname = NameAnalysis.Surname;
						p.GivenName = NameAnalysis.GivenName;
						p.MiddleName = NameAnalysis.AdditionalName;

						//Workaround. For some names like Tan Ah Kow, the above codes will leave surname empty, which will not fit for the table schema.
						if (String.IsNullOrEmpty(p.Surname))
							p.Surname = p.GivenName;
						
					}

					Person person = this.contactsStorage.SaveContact(p) as Person;

					if (person.Id != this.currentContactId)
					{
						this.currentContactId = person.Id;
						this.contactListUC.AddContactListItem(new ContactListItem(person.Id,
							person.FullName));
					}
					else
						this.contactListUC.UpdateContactListItem(this.currentContactId, person.FullName);

					return person;
				}


			}
			catch (InvalidCastException ex)
			{
				ExceptionMessageBox.Show(this.ParentForm, ex);
			}
			catch (IndexOutOfRangeException ex)
			{
				ExceptionMessageBox.Show(this.ParentForm, ex);
			}
			catch (SavingContactException ex)
			{

				// Each reason maps to a fixed warning, except ContactNameEmpty, which shows the
				// exception's own message.
				switch (ex.Reason)
				{
					case ReasonOfFailingSavingContact.ContactExists:
						MessageDialog.Show(MessageType.Warning,
							"A contact with identical name may already exist.", this.ParentForm, MessageBoxButtons.OK);
						break;
					case ReasonOfFailingSavingContact.DuplicatedSection:
						MessageDialog.Show(MessageType.Warning,
							"There might be duplicated sections in this contact.", this.ParentForm, MessageBoxButtons.OK);
						break;

					case ReasonOfFailingSavingContact.SavingFieldFails:
						MessageDialog.Show(MessageType.Warning,
							"Fail to save field.", this.ParentForm, MessageBoxButtons.OK);
						break;

					case ReasonOfFailingSavingContact.ContactNameEmpty:
						MessageDialog.Show(MessageType.Warning,
							ex.Message, this.ParentForm, MessageBoxButtons.OK);
						break;

					case ReasonOfFailingSavingContact.DatabaseError:
						MessageDialog.Show(MessageType.Warning,
							"Database may be down.", this.ParentForm, MessageBoxButtons.OK);
						break;

					case ReasonOfFailingSavingContact.Unknown:
						MessageDialog.Show(MessageType.Warning,
							"Unknow reason.", this.ParentForm, MessageBoxButtons.OK);
						break;
				}
			}

			return null;
		}

		/// <summary>
		/// True only for an unsaved record, Id 0, with an empty full name and every field value
		/// empty.
		/// </summary>
		private static bool IsContactNewAndEmpty(Contact contact)
		{
			if (contact.Id == 0 && String.IsNullOrEmpty(contact.FullName))
			{
				foreach (var s in contact.Sections)
				{
					foreach (var f in s.Fields)
					{
						if (!String.IsNullOrEmpty(f.Value))
							return false;
					}
				}
				return true;
			}

			return false;
		}

		private void categoriesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DefineCategoriesOfCurrentContact();
		}

		/// <summary>
		/// Opens the category dialog for the current kind with the contact's categories
		/// preselected. A null result means the dialog was cancelled, and nothing is stored.
		/// </summary>
		private void DefineCategoriesOfCurrentContact()
		{
			var categories = this.navigationData.GetCategoriesOfContact(currentContactId);
			CategoriesToBeDefined result;
			if (isCompany)
			{
				result = formFactory.SelectCategoriesOfCompanies(categories, null);
				if (result != null)
				{
					this.contactsStorage.UpdateCategoriesOfContact(this.currentContactId, result.CategoryIds);
				}
			}
			else
			{
				result = formFactory.SelectCategoriesOfPeople(categories, null);
				if (result != null)
				{
					this.contactsStorage.UpdateCategoriesOfContact(this.currentContactId, result.CategoryIds);
				}
			}

		}

		private void deleteSelectedToolStripMenuItem_Click(object sender, EventArgs e)
		{
			DeleteSelectedContacts();
		}

		/// <summary>
		/// Asks for confirmation, then removes the selected rows through the list. The wait cursor
		/// is reset in finally even if the removal throws.
		/// </summary>
		private void DeleteSelectedContacts()
		{
			if (MessageDialog.Show(MessageType.Confirm,
				"Please confirm to delete selected contacts.", this.ParentForm,
				MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				Cursor = Cursors.WaitCursor;
				try
				{
					this.contactListUC.RemoveSelectedItems();
				}
				finally
				{
					Cursor = Cursors.Default;
				}
			}
		}

		private void categoriesOfSelectedContactsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.AssignCategoriesToSelectedContacts();
		}

		/// <summary>
		/// Collects the selected Ids and has navigationData split their categories into kept and
		/// repeating lists for the dialog. The chosen categories are then merged into each
		/// contact's existing ones when KeepExistingCategories is set, and replace them otherwise.
		/// </summary>
		private void AssignCategoriesToSelectedContacts()
		{
			if (this.contactListUC.SelectedContactItems.Count < 1)
				return;

			IList<ContactListItem> items = this.contactListUC.SelectedContactItems;
			if (items.Count == 0)
				return;

			IList<long> keptCategories;
			IList<long> repeatingCategories;

			List<long> ids = new List<long>();
			foreach (var item in items)
			{
				ids.Add(item.Id);
			}
			this.navigationData.GetCategoriesOfContacts(ids, out keptCategories,
				out repeatingCategories);

			CategoriesToBeDefined result;
			if (this.isCompany)
				result = formFactory.SelectCategoriesOfCompanies(keptCategories, repeatingCategories);
			else
				result = formFactory.SelectCategoriesOfPeople(keptCategories, repeatingCategories);


			if (result != null)
			{
				IList<long> categories = result.CategoryIds; //these are categories to be assigned to all selected contacts.
				foreach (var item in this.contactListUC.SelectedContactItems)
				{
					if (result.KeepExistingCategories)
						this.navigationData.MergeCategoriesOfContact(item.Id, categories);
					else
						this.contactsStorage.UpdateCategoriesOfContact(item.Id, categories);
				}
			}


		}

		/// <summary>
		/// Bound to Discard Changes (Ctrl+Alt+Z).
		/// </summary>
		private void DiscardChanges()
		{
			// Reloads the stored copy by Id, discarding edits. An unsaved contact, whose Id is 0,
			// is replaced by a blank one without being saved.
			if (this.contactUC.Contact.Id == 0)
				LoadWithNewContact();
			else
				ShowContact(this.contactUC.Contact.Id);
		}

		/// <summary>
		/// Opens the hidden combo's list below the search box.
		/// </summary>
		private void categoriesButton_Click(object sender, EventArgs e)
		{
			categoriesComboBox.DroppedDown = true;
		}

		private void addFieldToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.contactUC.AddField();
		}

		private void deleteFieldToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.contactUC.DeleteField();
		}


		private void deleteSectionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.contactUC.DeleteSection();
		}

		private void addSectionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.contactUC.InsertBlankSection();
		}
		private void newToolStripMenuItem_Click(object sender, EventArgs e)
		{
			CreateContact();
		}

		/// <summary>
		/// Storage supplies the blank record, and ShowContact puts it in the editor and resets
		/// currentContactId and the photos.
		/// </summary>
		private void LoadWithNewContact()
		{
			if (isCompany)
			{
				Company c = this.contactsStorage.CreateNewCompany();
				ShowContact(c);

			}
			else
			{
				Person p = this.contactsStorage.CreateNewPerson();
				ShowContact(p);
			}
		}

		/// <summary>
		/// The form is copied into the model first so the emptiness test sees what was typed. A
		/// record with content and a full name is saved, and a failed save keeps it on screen. A
		/// record with content but no full name is replaced by the blank one without saving.
		/// </summary>
		private void CreateContact()
		{
			this.contactUC.UpdateModel();   //update contactUC.Contact according to forms for comparison
			if (!IsContactNewAndEmpty(this.contactUC.Contact)
				&& !String.IsNullOrEmpty(this.contactUC.Contact.FullName))
			{
				Contact contact = this.Save();
				if (contact == null)
					return;
			}
			LoadWithNewContact();


		}

		private void moveUpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.MoveSectionUp();
		}

		private void moveDownToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.MoveSectionDown();
		}

		private void MoveSectionUp()
		{
			this.contactUC.MoveSectionUp();
		}

		private void MoveSectionDown()
		{
			this.contactUC.MoveSectionDown();
		}

		private void moveFieldDownToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MoveFieldDown();
		}

		private void moveFieldUpToolStripMenuItem_Click(object sender, EventArgs e)
		{
			MoveFieldUp();
		}
		private void MoveFieldUp()
		{
			this.contactUC.MoveFieldUp();
		}

		private void MoveFieldDown()
		{
			this.contactUC.MoveFieldDown();
		}


		private void editNotesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EditSectionNotes();
		}

		private void EditSectionNotes()
		{
			this.contactUC.EditSectionNotes();
		}

		/// <summary>
		/// Removes the previously added tagged items, then appends a tagged separator and one item
		/// per predefined section name. The first nine items get Ctrl+1 to Ctrl+9: index 0 adds
		/// Keys.D1, and index 8 adds Keys.D9. Later items have no shortcut.
		/// </summary>
		private void RefreshSectionMenuForPredefinedSections()
		{
			StringCollection sectionNames = settings.GetPredefinedSectionNames();

			//Remove dynamically created menuItems
			foreach (ToolStripItem item in this.sectionToolStripMenuItem.DropDown.Items)
			{
				if ((String)item.Tag == sectionTag)
				{
					this.sectionToolStripMenuItem.DropDown.Items.Remove(item);
					item.Dispose();
				}
			}

			//Append separator
			ToolStripSeparator sep = new System.Windows.Forms.ToolStripSeparator();
			sep.Tag = sectionTag;
			this.sectionToolStripMenuItem.DropDown.Items.Add(sep);

			//Append predefined section as menuitems
			for (int i = 0; i < sectionNames.Count; i++)
			{
				var item = new ToolStripMenuItem(sectionNames[i]);
				item.Tag = sectionTag;
				item.Click += new EventHandler(PredefinedSectionClick);
				if (i < 9)
				{
					item.ShortcutKeys = Keys.Control | (Keys.D1 + i);
				}
				// Added after its shortcut is set: Mono only registers the shortcut of an item
				// that has one when it joins the menu.
				this.sectionToolStripMenuItem.DropDown.Items.Add(item);

			}


		}

		/// <summary>
		/// The clicked item's text is the section name. The new section gets every predefined field
		/// of that name with an empty value and is inserted into the editor.
		/// </summary>
		private void PredefinedSectionClick(object sender, EventArgs e)
		{
			string text = (sender as ToolStripItem).Text;
			Section section = new Section(text);
			StringCollection fieldNames = this.settings.GetFieldsOfPredefinedSection(text);
			foreach (var item in fieldNames)
			{
				section.AddField(item, String.Empty);
			}

			this.contactUC.InsertSection(section);

		}

		/// <summary>
		/// Deletes the record in the editor by currentContactId, then relists all contacts.
		/// </summary>
		private void deleteToolStripMenuItem_Click(object sender, EventArgs e)
		{
			if (MessageDialog.Show(MessageType.Confirm,
				"Please confirm to delete current contact.", this.ParentForm,
				MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				this.DeleteContact(this.currentContactId);
				this.ListAllContacts();
			}
		}

		private void discardChangesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.DiscardChanges();
		}

		private void menuItemCcSelected_Click(object sender, EventArgs e)
		{
		}

		private void linkContactToolStripMenuItem_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Links the person selected elsewhere in formFactory. Linking a record to itself is
		/// refused, and a null relationship means the dialog was cancelled. The current contact's
		/// name is passed first.
		/// </summary>
		private void LinkContact()
		{
			var selectedPerson = this.formFactory.SelectedPerson;
			if (selectedPerson != null)
			{
				if (selectedPerson.Id == contactUC.Contact.Id)
				{
					MessagePopup.ShowMessage(MessageType.Warning, "Link to self, are you joking?", this.ParentForm);
					return;
				}

				string rel = formFactory.SelectRelationshipOfContact(contactUC.Contact.FullName, selectedPerson.Name, String.Empty);
				if (rel != null)
				{
					this.contactUC.AddLinkedContact(selectedPerson.Id, selectedPerson.Name, rel);
				}
			}
			else
			{
				MessagePopup.ShowMessage(MessageType.Warning, "No person is selected, thus no link can be created.", this.ParentForm);
			}
		}

		/// <summary>
		/// Same flow as LinkContact, but for the selected company, and the link is stored as a
		/// linked company.
		/// </summary>
		private void LinkCompany()
		{
			var c = this.formFactory.SelectedCompany;
			if (c != null)
			{
				if (c.Id == contactUC.Contact.Id)
				{
					MessagePopup.ShowMessage(MessageType.Warning, "Link to self, are you joking?", this.ParentForm);
					return;
				}

				string rel = formFactory.SelectRelationshipOfContact(contactUC.Contact.FullName, c.Name, String.Empty);
				if (rel != null)
				{
					this.contactUC.AddLinkedCompany(c.Id, c.Name, rel);
				}
			}
			else
			{
				MessagePopup.ShowMessage(MessageType.Warning, "No company is selected, thus no link can be created.", this.ParentForm);
			}
		}

		/// <summary>
		/// The names are passed in the reverse order from LinkContact, selected person first, so
		/// the relationship reads from that person to the current contact.
		/// </summary>
		private void LinkAssociated()
		{
			var selectedPerson = this.formFactory.SelectedPerson;
			if (selectedPerson != null)
			{
				if (selectedPerson.Id == contactUC.Contact.Id)
				{
					MessagePopup.ShowMessage(MessageType.Warning, "Link to self, are you joking?", this.ParentForm);
					return;
				}

				string rel = formFactory.SelectRelationshipOfContact(selectedPerson.Name, contactUC.Contact.FullName, String.Empty);
				if (rel != null)
				{
					this.contactUC.AddLinkedAssociated(selectedPerson.Id, selectedPerson.Name, rel);
				}
			}
			else
			{
				MessagePopup.ShowMessage(MessageType.Warning, "No person is selected, thus no link can be created.", this.ParentForm);
			}
		}

		/// <summary>
		/// Each relationship editor passes the link's existing RelationshipTags as the starting
		/// value and changes the link only when the dialog returns non-null.
		/// </summary>
		private void EditRelationshipOfCurrentContact()
		{
			var c = this.contactUC.CurrentLinkedContact;
			if (c != null)
			{
				string rel = this.formFactory.SelectRelationshipOfContact(this.contactUC.Contact.FullName, c.Name, c.RelationshipTags);
				if (rel != null)
				{
					this.contactUC.EditCurrentLinkedContact(rel);
				}
			}

		}

		private void EditRelationshipOfCurrentCompany()
		{
			var c = this.contactUC.CurrentLinkedCompany;
			if (c != null)
			{
				string rel = this.formFactory.SelectRelationshipOfContact(this.contactUC.Contact.FullName, c.Name, c.RelationshipTags);
				if (rel != null)
				{
					this.contactUC.EditCurrentLinkedCompany(rel);
				}
			}
		}

		private void EditRelationshipOfCurrentAssociated()
		{
			var a = this.contactUC.CurrentLinkedAssociated;
			if (a != null)
			{
				string rel = this.formFactory.SelectRelationshipOfContact(a.Name, this.contactUC.Contact.FullName,
					a.RelationshipTags);
				if (rel != null)
				{
					this.contactUC.EditCurrentLinkedAssociated(rel);
				}
			}

		}

		/// <summary>
		/// The three remove methods forward to the editor, which drops the current link of that
		/// kind.
		/// </summary>
		private void RemoveCurrentContact()
		{
			this.contactUC.RemoveCurrentLinkedContact();
		}

		private void RemoveCurrentCompany()
		{
			this.contactUC.RemoveCurrentLinkedCompany();
		}

		private void RemoveCurrentAssociated()
		{
			this.contactUC.RemoveCurrentLinkedAssociated();
		}

		/// <summary>
		/// Opens the selected linked company, or the first one when none is selected, or shows a
		/// hint when there are none. The two methods below follow the same order.
		/// </summary>
		private void EditLinkedCompany()
		{
			if (this.contactUC.SelectedCompany != null)
				this.formFactory.ShowCompanyWin(this.contactUC.SelectedCompany.Id);
			else if (this.contactUC.FirstCompany != null)
				this.formFactory.ShowCompanyWin(this.contactUC.FirstCompany.Id);
			else
				MessagePopup.ShowMessage(MessageType.Inform,
					"Please select a linked company to edit.", this.ParentForm);

		}

		private void EditLinkedContact()
		{
			if (this.contactUC.SelectedContact != null)
				this.formFactory.ShowPersonWin(this.contactUC.SelectedContact.Id);
			else if (this.contactUC.FirstContact != null)
				this.formFactory.ShowPersonWin(this.contactUC.FirstContact.Id);
			else
				MessagePopup.ShowMessage(MessageType.Inform,
					"Please select a linked contact to edit.", this.ParentForm);

		}

		private void EditLinkedAssociated()
		{
			if (this.contactUC.SelectedAssociated != null)
				this.formFactory.ShowPersonWin(this.contactUC.SelectedAssociated.Id);
			else if (this.contactUC.FirstAssociated != null)
				this.formFactory.ShowPersonWin(this.contactUC.FirstAssociated.Id);
			else
				MessagePopup.ShowMessage(MessageType.Inform,
					"Please select a linked associated to edit.", this.ParentForm);

		}
		/// <summary>
		/// The Companies menu items call the company link methods.
		/// </summary>
		private void linkCompanyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			LinkCompany();
		}

		private void breakToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RemoveCurrentCompany();
		}

		private void changeRelationshipToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EditRelationshipOfCurrentCompany();
		}

		/// <summary>
		/// Items without a numeric suffix in the Associated menu call the associated methods.
		/// </summary>
		private void linkPersonToolStripMenuItem_Click(object sender, EventArgs e)
		{
			LinkAssociated();
		}

		private void breakRelationshipToolStripMenuItem_Click(object sender, EventArgs e)
		{
			RemoveCurrentAssociated();
		}

		private void changeRelationshipToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			EditRelationshipOfCurrentAssociated();
		}

		/// <summary>
		/// Items with suffix 1 or 2 belong to the Contacts menu and call the contact link methods.
		/// </summary>
		private void linkPersonToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			LinkContact();
		}

		private void changeRelationshipToolStripMenuItem2_Click(object sender, EventArgs e)
		{
			EditRelationshipOfCurrentContact();
		}

		private void breakToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			RemoveCurrentContact();
		}

		private void editCompanyToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EditLinkedCompany();
		}

		private void editPersonToolStripMenuItem1_Click(object sender, EventArgs e)
		{
			EditLinkedContact();
		}

		private void editPersonToolStripMenuItem_Click(object sender, EventArgs e)
		{
			EditLinkedAssociated();
		}

		#region Component Designer generated code

		/// <summary>
		/// The category agent is disposed together with the designer components, and only when that
		/// container exists.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
				this.categoriesAgent.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainContactUC));
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.searchTextBox = new System.Windows.Forms.ToolStripTextBox();
			this.btnCategories = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.recordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.categoriesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.discardChangesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.addFieldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteFieldToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveFieldDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveFieldUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.sectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteSectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addSectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editNotesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btnAction = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.menuItemPhoto = new System.Windows.Forms.ToolStripMenuItem();
			this.companiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.linkCompanyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changeRelationshipToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.breakToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editCompanyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.contactsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.linkPersonToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.changeRelationshipToolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.breakToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.editPersonToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.associatedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.linkPersonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changeRelationshipToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.breakRelationshipToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.editPersonToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.categoriesComboBox = new System.Windows.Forms.ComboBox();
			this.menuContactList = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemCategories = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuSelectAll = new System.Windows.Forms.ToolStripMenuItem();
			this.btnMore = new System.Windows.Forms.ToolStripDropDownButton();
			this.menuStrip1.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.menuContactList.SuspendLayout();
			this.SuspendLayout();
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.searchTextBox,
            this.btnCategories,
            this.toolStripSeparator1,
            this.recordToolStripMenuItem,
            this.toolStripMenuItem1,
            this.sectionToolStripMenuItem,
            this.toolStripSeparator2,
            this.btnAction,
            this.toolStripSeparator5,
            this.menuItemPhoto,
            this.companiesToolStripMenuItem,
            this.contactsToolStripMenuItem,
            this.associatedToolStripMenuItem,
            this.btnMore});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(816, 27);
			this.menuStrip1.TabIndex = 1;
			this.menuStrip1.Text = "menuStrip1";
			// 
			// searchTextBox
			// 
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.Size = new System.Drawing.Size(150, 23);
			// 
			// btnCategories
			// 
			this.btnCategories.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnCategories.Image = ((System.Drawing.Image)(resources.GetObject("btnCategories.Image")));
			this.btnCategories.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnCategories.Name = "btnCategories";
			this.btnCategories.Size = new System.Drawing.Size(23, 20);
			this.btnCategories.Text = "Categories";
			this.btnCategories.ToolTipText = "Filtered through category";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 23);
			// 
			// recordToolStripMenuItem
			// 
			this.recordToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.categoriesToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.discardChangesToolStripMenuItem});
			this.recordToolStripMenuItem.Name = "recordToolStripMenuItem";
			this.recordToolStripMenuItem.Size = new System.Drawing.Size(56, 23);
			this.recordToolStripMenuItem.Text = "Record";
			// 
			// newToolStripMenuItem
			// 
			this.newToolStripMenuItem.Name = "newToolStripMenuItem";
			this.newToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
			this.newToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
			this.newToolStripMenuItem.Text = "New";
			this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
			// 
			// saveToolStripMenuItem
			// 
			this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
			this.saveToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
			this.saveToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
			this.saveToolStripMenuItem.Text = "Save";
			this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
			// 
			// categoriesToolStripMenuItem
			// 
			this.categoriesToolStripMenuItem.Name = "categoriesToolStripMenuItem";
			this.categoriesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K)));
			this.categoriesToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
			this.categoriesToolStripMenuItem.Text = "Categories";
			this.categoriesToolStripMenuItem.Click += new System.EventHandler(this.categoriesToolStripMenuItem_Click);
			// 
			// deleteToolStripMenuItem
			// 
			this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
			this.deleteToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((((((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.RButton) 
            | System.Windows.Forms.Keys.Delete)));
			this.deleteToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
			this.deleteToolStripMenuItem.Text = "Delete";
			this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
			// 
			// discardChangesToolStripMenuItem
			// 
			this.discardChangesToolStripMenuItem.Name = "discardChangesToolStripMenuItem";
			this.discardChangesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Control) 
            | System.Windows.Forms.Keys.Z)));
			this.discardChangesToolStripMenuItem.Size = new System.Drawing.Size(226, 22);
			this.discardChangesToolStripMenuItem.Text = "Discard Changes";
			this.discardChangesToolStripMenuItem.Click += new System.EventHandler(this.discardChangesToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addFieldToolStripMenuItem,
            this.deleteFieldToolStripMenuItem,
            this.moveFieldDownToolStripMenuItem,
            this.moveFieldUpToolStripMenuItem});
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(44, 23);
			this.toolStripMenuItem1.Text = "Field";
			// 
			// addFieldToolStripMenuItem
			// 
			this.addFieldToolStripMenuItem.Name = "addFieldToolStripMenuItem";
			this.addFieldToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F)));
			this.addFieldToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.addFieldToolStripMenuItem.Text = "Add Field";
			this.addFieldToolStripMenuItem.Click += new System.EventHandler(this.addFieldToolStripMenuItem_Click);
			// 
			// deleteFieldToolStripMenuItem
			// 
			this.deleteFieldToolStripMenuItem.Name = "deleteFieldToolStripMenuItem";
			this.deleteFieldToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Y)));
			this.deleteFieldToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.deleteFieldToolStripMenuItem.Text = "Delete Field";
			this.deleteFieldToolStripMenuItem.Click += new System.EventHandler(this.deleteFieldToolStripMenuItem_Click);
			// 
			// moveFieldDownToolStripMenuItem
			// 
			this.moveFieldDownToolStripMenuItem.Name = "moveFieldDownToolStripMenuItem";
			this.moveFieldDownToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.D)));
			this.moveFieldDownToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.moveFieldDownToolStripMenuItem.Text = "Move Field Down";
			this.moveFieldDownToolStripMenuItem.Click += new System.EventHandler(this.moveFieldDownToolStripMenuItem_Click);
			// 
			// moveFieldUpToolStripMenuItem
			// 
			this.moveFieldUpToolStripMenuItem.Name = "moveFieldUpToolStripMenuItem";
			this.moveFieldUpToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.U)));
			this.moveFieldUpToolStripMenuItem.Size = new System.Drawing.Size(208, 22);
			this.moveFieldUpToolStripMenuItem.Text = "Move Field Up";
			this.moveFieldUpToolStripMenuItem.Click += new System.EventHandler(this.moveFieldUpToolStripMenuItem_Click);
			// 
			// sectionToolStripMenuItem
			// 
			this.sectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteSectionToolStripMenuItem,
            this.addSectionToolStripMenuItem,
            this.moveDownToolStripMenuItem,
            this.moveUpToolStripMenuItem,
            this.editNotesToolStripMenuItem});
			this.sectionToolStripMenuItem.Name = "sectionToolStripMenuItem";
			this.sectionToolStripMenuItem.Size = new System.Drawing.Size(58, 23);
			this.sectionToolStripMenuItem.Text = "Section";
			// 
			// deleteSectionToolStripMenuItem
			// 
			this.deleteSectionToolStripMenuItem.Name = "deleteSectionToolStripMenuItem";
			this.deleteSectionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Y)));
			this.deleteSectionToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.deleteSectionToolStripMenuItem.Text = "Delete Section";
			this.deleteSectionToolStripMenuItem.Click += new System.EventHandler(this.deleteSectionToolStripMenuItem_Click);
			// 
			// addSectionToolStripMenuItem
			// 
			this.addSectionToolStripMenuItem.Name = "addSectionToolStripMenuItem";
			this.addSectionToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.G)));
			this.addSectionToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.addSectionToolStripMenuItem.Text = "Add Section";
			this.addSectionToolStripMenuItem.Click += new System.EventHandler(this.addSectionToolStripMenuItem_Click);
			// 
			// moveDownToolStripMenuItem
			// 
			this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
			this.moveDownToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.D)));
			this.moveDownToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.moveDownToolStripMenuItem.Text = "Move Down";
			this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.moveDownToolStripMenuItem_Click);
			// 
			// moveUpToolStripMenuItem
			// 
			this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
			this.moveUpToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.U)));
			this.moveUpToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.moveUpToolStripMenuItem.Text = "Move Up";
			this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.moveUpToolStripMenuItem_Click);
			// 
			// editNotesToolStripMenuItem
			// 
			this.editNotesToolStripMenuItem.Name = "editNotesToolStripMenuItem";
			this.editNotesToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.M)));
			this.editNotesToolStripMenuItem.Size = new System.Drawing.Size(186, 22);
			this.editNotesToolStripMenuItem.Text = "Edit Notes";
			this.editNotesToolStripMenuItem.Click += new System.EventHandler(this.editNotesToolStripMenuItem_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 23);
			// 
			// btnAction
			// 
			this.btnAction.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(192)))), ((int)(((byte)(128)))));
			this.btnAction.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			this.btnAction.Image = ((System.Drawing.Image)(resources.GetObject("btnAction.Image")));
			this.btnAction.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.btnAction.Name = "btnAction";
			this.btnAction.Size = new System.Drawing.Size(55, 20);
			this.btnAction.Text = "Action";
			// 
			// toolStripSeparator5
			// 
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			this.toolStripSeparator5.Size = new System.Drawing.Size(6, 23);
			// 
			// menuItemPhoto
			// 
			this.menuItemPhoto.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			this.menuItemPhoto.Name = "menuItemPhoto";
			this.menuItemPhoto.Size = new System.Drawing.Size(26, 23);
			this.menuItemPhoto.Text = "P";
			this.menuItemPhoto.Visible = false;
			// 
			// companiesToolStripMenuItem
			// 
			this.companiesToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linkCompanyToolStripMenuItem,
            this.changeRelationshipToolStripMenuItem,
            this.breakToolStripMenuItem,
            this.editCompanyToolStripMenuItem});
			this.companiesToolStripMenuItem.Name = "companiesToolStripMenuItem";
			this.companiesToolStripMenuItem.Size = new System.Drawing.Size(79, 23);
			this.companiesToolStripMenuItem.Text = "Companies";
			this.companiesToolStripMenuItem.Visible = false;
			// 
			// linkCompanyToolStripMenuItem
			// 
			this.linkCompanyToolStripMenuItem.Name = "linkCompanyToolStripMenuItem";
			this.linkCompanyToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F8)));
			this.linkCompanyToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
			this.linkCompanyToolStripMenuItem.Text = "Link Company";
			this.linkCompanyToolStripMenuItem.Click += new System.EventHandler(this.linkCompanyToolStripMenuItem_Click);
			// 
			// changeRelationshipToolStripMenuItem
			// 
			this.changeRelationshipToolStripMenuItem.Name = "changeRelationshipToolStripMenuItem";
			this.changeRelationshipToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F9)));
			this.changeRelationshipToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
			this.changeRelationshipToolStripMenuItem.Text = "Change Relationship";
			this.changeRelationshipToolStripMenuItem.Click += new System.EventHandler(this.changeRelationshipToolStripMenuItem_Click);
			// 
			// breakToolStripMenuItem
			// 
			this.breakToolStripMenuItem.Name = "breakToolStripMenuItem";
			this.breakToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.F10)));
			this.breakToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
			this.breakToolStripMenuItem.Text = "Break Relationship";
			this.breakToolStripMenuItem.Click += new System.EventHandler(this.breakToolStripMenuItem_Click);
			// 
			// editCompanyToolStripMenuItem
			// 
			this.editCompanyToolStripMenuItem.Name = "editCompanyToolStripMenuItem";
			this.editCompanyToolStripMenuItem.Size = new System.Drawing.Size(229, 22);
			this.editCompanyToolStripMenuItem.Text = "Edit Company";
			this.editCompanyToolStripMenuItem.Click += new System.EventHandler(this.editCompanyToolStripMenuItem_Click);
			// 
			// contactsToolStripMenuItem
			// 
			this.contactsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linkPersonToolStripMenuItem1,
            this.changeRelationshipToolStripMenuItem2,
            this.breakToolStripMenuItem1,
            this.editPersonToolStripMenuItem1});
			this.contactsToolStripMenuItem.Name = "contactsToolStripMenuItem";
			this.contactsToolStripMenuItem.Size = new System.Drawing.Size(66, 23);
			this.contactsToolStripMenuItem.Text = "Contacts";
			this.contactsToolStripMenuItem.Visible = false;
			// 
			// linkPersonToolStripMenuItem1
			// 
			this.linkPersonToolStripMenuItem1.Name = "linkPersonToolStripMenuItem1";
			this.linkPersonToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F8)));
			this.linkPersonToolStripMenuItem1.Size = new System.Drawing.Size(225, 22);
			this.linkPersonToolStripMenuItem1.Text = "Link Person";
			this.linkPersonToolStripMenuItem1.Click += new System.EventHandler(this.linkPersonToolStripMenuItem1_Click);
			// 
			// changeRelationshipToolStripMenuItem2
			// 
			this.changeRelationshipToolStripMenuItem2.Name = "changeRelationshipToolStripMenuItem2";
			this.changeRelationshipToolStripMenuItem2.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F9)));
			this.changeRelationshipToolStripMenuItem2.Size = new System.Drawing.Size(225, 22);
			this.changeRelationshipToolStripMenuItem2.Text = "Change Relationship";
			this.changeRelationshipToolStripMenuItem2.Click += new System.EventHandler(this.changeRelationshipToolStripMenuItem2_Click);
			// 
			// breakToolStripMenuItem1
			// 
			this.breakToolStripMenuItem1.Name = "breakToolStripMenuItem1";
			this.breakToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F10)));
			this.breakToolStripMenuItem1.Size = new System.Drawing.Size(225, 22);
			this.breakToolStripMenuItem1.Text = "Break";
			this.breakToolStripMenuItem1.Click += new System.EventHandler(this.breakToolStripMenuItem1_Click);
			// 
			// editPersonToolStripMenuItem1
			// 
			this.editPersonToolStripMenuItem1.Name = "editPersonToolStripMenuItem1";
			this.editPersonToolStripMenuItem1.Size = new System.Drawing.Size(225, 22);
			this.editPersonToolStripMenuItem1.Text = "Edit Contact";
			this.editPersonToolStripMenuItem1.Click += new System.EventHandler(this.editPersonToolStripMenuItem1_Click);
			// 
			// associatedToolStripMenuItem
			// 
			this.associatedToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.linkPersonToolStripMenuItem,
            this.changeRelationshipToolStripMenuItem1,
            this.breakRelationshipToolStripMenuItem,
            this.editPersonToolStripMenuItem});
			this.associatedToolStripMenuItem.Name = "associatedToolStripMenuItem";
			this.associatedToolStripMenuItem.Size = new System.Drawing.Size(76, 23);
			this.associatedToolStripMenuItem.Text = "Associated";
			this.associatedToolStripMenuItem.Visible = false;
			// 
			// linkPersonToolStripMenuItem
			// 
			this.linkPersonToolStripMenuItem.Name = "linkPersonToolStripMenuItem";
			this.linkPersonToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.F8)));
			this.linkPersonToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.linkPersonToolStripMenuItem.Text = "Link Person";
			this.linkPersonToolStripMenuItem.Click += new System.EventHandler(this.linkPersonToolStripMenuItem_Click);
			// 
			// changeRelationshipToolStripMenuItem1
			// 
			this.changeRelationshipToolStripMenuItem1.Name = "changeRelationshipToolStripMenuItem1";
			this.changeRelationshipToolStripMenuItem1.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.F9)));
			this.changeRelationshipToolStripMenuItem1.Size = new System.Drawing.Size(252, 22);
			this.changeRelationshipToolStripMenuItem1.Text = "Change Relationship";
			this.changeRelationshipToolStripMenuItem1.Click += new System.EventHandler(this.changeRelationshipToolStripMenuItem1_Click);
			// 
			// breakRelationshipToolStripMenuItem
			// 
			this.breakRelationshipToolStripMenuItem.Name = "breakRelationshipToolStripMenuItem";
			this.breakRelationshipToolStripMenuItem.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Alt) 
            | System.Windows.Forms.Keys.F10)));
			this.breakRelationshipToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.breakRelationshipToolStripMenuItem.Text = "Break Relationship";
			this.breakRelationshipToolStripMenuItem.Click += new System.EventHandler(this.breakRelationshipToolStripMenuItem_Click);
			// 
			// editPersonToolStripMenuItem
			// 
			this.editPersonToolStripMenuItem.Name = "editPersonToolStripMenuItem";
			this.editPersonToolStripMenuItem.Size = new System.Drawing.Size(252, 22);
			this.editPersonToolStripMenuItem.Text = "Edit Person";
			this.editPersonToolStripMenuItem.Click += new System.EventHandler(this.editPersonToolStripMenuItem_Click);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 27);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Size = new System.Drawing.Size(816, 402);
			this.splitContainer1.SplitterDistance = 270;
			this.splitContainer1.TabIndex = 2;
			this.splitContainer1.TabStop = false;
			// 
			// categoriesComboBox
			// 
			this.categoriesComboBox.FormattingEnabled = true;
			this.categoriesComboBox.Location = new System.Drawing.Point(22, 13);
			this.categoriesComboBox.Name = "categoriesComboBox";
			this.categoriesComboBox.Size = new System.Drawing.Size(121, 21);
			this.categoriesComboBox.TabIndex = 3;
			// 
			// menuContactList
			// 
			this.menuContactList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemCategories,
            this.toolStripMenuEdit,
            this.toolStripSeparator3,
            this.toolStripMenuItemDelete,
            this.toolStripSeparator4,
            this.toolStripMenuSelectAll});
			this.menuContactList.Name = "menuContactList";
			this.menuContactList.Size = new System.Drawing.Size(172, 104);
			// 
			// toolStripMenuItemCategories
			// 
			this.toolStripMenuItemCategories.Name = "toolStripMenuItemCategories";
			this.toolStripMenuItemCategories.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.K)));
			this.toolStripMenuItemCategories.Size = new System.Drawing.Size(171, 22);
			this.toolStripMenuItemCategories.Text = "Categories";
			this.toolStripMenuItemCategories.ToolTipText = "Define  categories of selected contacts";
			// 
			// toolStripMenuEdit
			// 
			this.toolStripMenuEdit.Name = "toolStripMenuEdit";
			this.toolStripMenuEdit.ShortcutKeyDisplayString = "";
			this.toolStripMenuEdit.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
			this.toolStripMenuEdit.Size = new System.Drawing.Size(171, 22);
			this.toolStripMenuEdit.Text = "Edit";
			this.toolStripMenuEdit.ToolTipText = "Edit current selected contact";
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			this.toolStripSeparator3.Size = new System.Drawing.Size(168, 6);
			// 
			// toolStripMenuItemDelete
			// 
			this.toolStripMenuItemDelete.Name = "toolStripMenuItemDelete";
			this.toolStripMenuItemDelete.ShortcutKeys = ((System.Windows.Forms.Keys)((((((System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.Space) 
            | System.Windows.Forms.Keys.Back) 
            | System.Windows.Forms.Keys.MButton) 
            | System.Windows.Forms.Keys.RButton) 
            | System.Windows.Forms.Keys.Delete)));
			this.toolStripMenuItemDelete.Size = new System.Drawing.Size(171, 22);
			this.toolStripMenuItemDelete.Text = "Delete";
			this.toolStripMenuItemDelete.ToolTipText = "Delete selected contacts";
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			this.toolStripSeparator4.Size = new System.Drawing.Size(168, 6);
			// 
			// toolStripMenuSelectAll
			// 
			this.toolStripMenuSelectAll.Name = "toolStripMenuSelectAll";
			this.toolStripMenuSelectAll.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.A)));
			this.toolStripMenuSelectAll.Size = new System.Drawing.Size(171, 22);
			this.toolStripMenuSelectAll.Text = "Select all";
			// 
			// btnMore
			// 
			this.btnMore.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.btnMore.BackColor = System.Drawing.SystemColors.Control;
			this.btnMore.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btnMore.Image = ((System.Drawing.Image)(resources.GetObject("btnMore.Image")));
			this.btnMore.ImageTransparentColor = System.Drawing.Color.White;
			this.btnMore.Name = "btnMore";
			this.btnMore.Size = new System.Drawing.Size(29, 20);
			this.btnMore.Text = ">>";
			// 
			// MainContactUC
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.splitContainer1);
			this.Controls.Add(this.menuStrip1);
			this.Controls.Add(this.categoriesComboBox);
			this.Name = "MainContactUC";
			this.Size = new System.Drawing.Size(816, 429);
			this.Load += new System.EventHandler(this.MainContactUC_Load);
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.splitContainer1.ResumeLayout(false);
			this.menuContactList.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion


		#region Submenu
		/// <summary>
		/// Designer-created controls. Similar names belong to different menus: the unsuffixed
		/// change and break items are under Companies, items with suffix 1 or 2 are under Contacts,
		/// and linkPerson, breakRelationship, changeRelationship1 and editPerson are under
		/// Associated.
		/// </summary>
		MenuStrip menuStrip1;
		SplitContainer splitContainer1;
		ToolStripMenuItem recordToolStripMenuItem;
		ToolStripMenuItem saveToolStripMenuItem;
		ToolStripMenuItem categoriesToolStripMenuItem;
		/// <summary>
		/// Placed on the control itself, not on the menu strip; Load moves it behind the search
		/// box.
		/// </summary>
		ComboBox categoriesComboBox;
		ToolStripTextBox searchTextBox;
		ToolStripButton btnCategories;
		ToolStripSeparator toolStripSeparator1;
		ToolStripSeparator toolStripSeparator2;
		ToolStripDropDownButton btnAction;
		ToolStripMenuItem toolStripMenuItem1;
		ToolStripMenuItem addFieldToolStripMenuItem;
		ToolStripMenuItem deleteFieldToolStripMenuItem;
		ToolStripMenuItem moveFieldDownToolStripMenuItem;
		ToolStripMenuItem moveFieldUpToolStripMenuItem;
		ToolStripMenuItem sectionToolStripMenuItem;
		ToolStripMenuItem deleteSectionToolStripMenuItem;
		ToolStripMenuItem addSectionToolStripMenuItem;
		ToolStripMenuItem newToolStripMenuItem;
		ToolStripMenuItem moveUpToolStripMenuItem;
		ToolStripMenuItem moveDownToolStripMenuItem;
		ToolStripMenuItem editNotesToolStripMenuItem;
		ContextMenuStrip menuContactList;
		ToolStripMenuItem toolStripMenuItemCategories;
		ToolStripMenuItem toolStripMenuItemDelete;
		ToolStripMenuItem toolStripMenuSelectAll;
		ToolStripMenuItem toolStripMenuEdit;
		ToolStripSeparator toolStripSeparator3;
		ToolStripSeparator toolStripSeparator4;
		ToolStripMenuItem deleteToolStripMenuItem;
		ToolStripMenuItem discardChangesToolStripMenuItem;
		ToolStripSeparator toolStripSeparator5;
		/// <summary>
		/// Hidden by the designer and shown by ShowContact only when the contact has photos.
		/// </summary>
		ToolStripMenuItem menuItemPhoto;
		ToolStripMenuItem companiesToolStripMenuItem;
		ToolStripMenuItem linkCompanyToolStripMenuItem;
		ToolStripMenuItem contactsToolStripMenuItem;
		ToolStripMenuItem associatedToolStripMenuItem;
		ToolStripMenuItem breakToolStripMenuItem;
		ToolStripMenuItem changeRelationshipToolStripMenuItem;
		ToolStripMenuItem editCompanyToolStripMenuItem;
		ToolStripMenuItem linkPersonToolStripMenuItem;
		ToolStripMenuItem breakRelationshipToolStripMenuItem;
		ToolStripMenuItem changeRelationshipToolStripMenuItem1;
		ToolStripMenuItem editPersonToolStripMenuItem;
		ToolStripMenuItem linkPersonToolStripMenuItem1;
		ToolStripMenuItem changeRelationshipToolStripMenuItem2;
		ToolStripMenuItem breakToolStripMenuItem1;
		ToolStripMenuItem editPersonToolStripMenuItem1;
		#endregion
		/// <summary>
		/// Exposed to host forms through the BtnMore property.
		/// </summary>
		private ToolStripDropDownButton btnMore;

	}
}
