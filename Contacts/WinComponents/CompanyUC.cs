using System.Windows.Forms;

namespace Pelridex.Contacts.WinComponents
{
	/// <summary>
	/// Company editor: puts a CompanySection in the header panel and refreshes the tabs from
	/// Company. A company has no Contacts list, so that tab is hidden.
	/// </summary>
	public class CompanyUC : ContactUC
	{
		CompanySection companySection;

		public CompanyUC(IFieldSettings fieldSettings) : base(fieldSettings)
		{
			this.companySection = new CompanySection();
			this.companySection.Dock = DockStyle.Fill;
			this.companySection.Parent = this.SplitContainer1.Panel1;
			this.HideContactsTab();
		}

		Company aCompany;
		/// <summary>
		/// Assign only a non-null Company. Setting it rebuilds every tab and drops unsaved edits.
		/// </summary>
		public Company Company
		{
			get
			{
				return aCompany;
			}
			set
			{
				this.aCompany = value;
				this.Contact = value;
				RefreshWithContact();
			}
		}

		protected override void RefreshWithContact()
		{
			this.companySection.FocusOnDefault();
			this.companySection.Model = this.Company;

			RefreshSections();

			RefreshContactListUcWithRelationships(this.Company.Companies, this.CompaniesUc);
			RefreshContactListUcWithRelationships(this.Company.Associated, this.AssociatedUc);

			UpdateCompaniesTabTitle();
			UpdateAssociatedTabTitle();
		}

		protected override void UpdateMainSectionModel()
		{
			this.companySection.UpdateModel();
		}

		protected override bool MainSectionModified
		{
			get
			{
				return this.companySection.Modified;
			}
		}
	}
}
