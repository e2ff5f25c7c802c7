/*
 * Builds the Tool Box as one top-down, scrolling column of buttons that never wraps, each click
 * running the action passed to AddCommand; most actions open or run something through the
 * FormFactory, and Refresh Lists is handled here. ContactsStorage has to be set before Refresh
 * Lists is clicked, since RefreshLists calls into it.
 */
using System;
using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Tool Box: the program's commands as buttons, each served by the form factory.
	/// </summary>
	public class CommandsUC : UserControl
	{
		FormFactory formFactory;
		IContactsStorage contactsStorage;

		public CommandsUC(FormFactory formFactory)
		{
			this.formFactory = formFactory;
			FlowLayoutPanel panel = new FlowLayoutPanel();
			panel.Dock = DockStyle.Fill;
			panel.FlowDirection = FlowDirection.TopDown;
			panel.AutoScroll = true;
			panel.WrapContents = false;
			Controls.Add(panel);
			AddCommand(panel, "People", formFactory.ShowPersonWin);
			AddCommand(panel, "Companies", formFactory.ShowCompanyWin);
			AddCommand(panel, "Refresh Lists", RefreshLists);
			AddCommand(panel, "Import from XML...", formFactory.ImportFromXml);
			AddCommand(panel, "Export all to XML...", formFactory.ExportAllToXml);
			AddCommand(panel, "Sync", formFactory.Sync);
			AddCommand(panel, "Categories of People...", formFactory.EditCategoriesOfPeople);
			AddCommand(panel, "Categories of Companies...", formFactory.EditCategoriesOfCompanies);
			AddCommand(panel, "Predefined Fields", formFactory.ShowPredefinedFields);
			AddCommand(panel, "Predefined Sections", formFactory.ShowPredefinedSections);
			AddCommand(panel, "Preferences...", formFactory.ShowOptions);
			AddCommand(panel, "Email Launcher", formFactory.ShowEmailLauncher);
			AddCommand(panel, "Log", () => formFactory.ShowProgressForm());
			AddCommand(panel, "About...", formFactory.ShowAbout);
			Size = new System.Drawing.Size(180, 400);
		}

		/// <summary>
		/// Write-only; RefreshLists is the only reader of the storage it sets.
		/// </summary>
		public IContactsStorage ContactsStorage
		{
			set { contactsStorage = value; }
		}

		static void AddCommand(FlowLayoutPanel panel, string text, Action command)
		{
			Button button = new Button();
			button.Text = text;
			// With AutoSize on, a longer text widens the button beyond 150 pixels, while a shorter
			// one keeps that width.
			button.Width = 150;
			button.AutoSize = true;
			button.Click += (sender, e) => command();
			panel.Controls.Add(button);
		}

		/// <summary>
		/// Tells the storage's consumers that the data may have changed elsewhere, and lists the
		/// contacts again.
		/// </summary>
		void RefreshLists()
		{
			// The consumers are told first, then every contact list is rebuilt.
			contactsStorage.NotifyConsumersToRefresh();
			formFactory.RefreshAllContactLists();
		}
	}
}
