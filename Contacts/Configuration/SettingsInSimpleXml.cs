using System;
using System.Xml.Linq;

namespace Pelridex.Contacts.Configuration
{
	/// <summary>
	/// Temperarily store settings in a simple XML, which should be persistented using SimpleSettingsFacility.
	/// This is created to bypass the shortfalls of .NET SettingsProvider and the related machanism, which failed to process user scoping properly. 
	/// The test to persistent in .NET: WindowsLayoutsSettings.Instance.Save() in the load event of the main form; close app; reopen app, WindowsLayoutsSettings.Instance.PersonWinLocation 
	/// showed (0,0) but not the last state when closing th eapp.
	/// </summary>
	public sealed class SettingsInSimpleXml
	{
		const string WindowsOptionsElementName = "WindowsOptions";
		const string WindowsLayoutsSettingsElementName = "WindowsLayoutsSettings";

		XDocument xmlDoc;

		/// <summary>
		/// The document always starts with both section elements in place, so the element getters
		/// never return null at first.
		/// </summary>
		private SettingsInSimpleXml()
		{
			xmlDoc = new XDocument
				(
				 new XElement("Configuration", new XElement(WindowsLayoutsSettingsElementName), new XElement(WindowsOptionsElementName))
				);
		}


		class Nested
		{
			static Nested() { }
			internal static readonly SettingsInSimpleXml instance = new SettingsInSimpleXml();

			public Nested() { }
		}


		/// <summary>
		/// Instance
		/// </summary>
		public static SettingsInSimpleXml Instance
		{
			get
			{
				return Nested.instance;
			}
		}


		public XElement WindowsOptionsElement
		{
			get {
					return xmlDoc.Root.Element(WindowsOptionsElementName);
				}
		}

		public XElement WindowsLayoutsSettingsElement
		{
			get {
				return xmlDoc.Root.Element(WindowsLayoutsSettingsElementName);
				}
		}

		/// <summary>
		/// Malformed XML is swallowed, and a root with a different name is ignored. In both cases
		/// the current element stays as it is.
		/// </summary>
		public void SetWindowsOptionsElement(string xmlText)
		{
			try
			{
				XElement xel=XElement.Parse(xmlText);
				// ReplaceWith swaps the node in the document, but providers that were already
				// initialized still point to the old element.
				if (xel.Name == WindowsOptionsElementName)
					Instance.WindowsOptionsElement.ReplaceWith(xel);
			}
			catch (Exception) {
			
			}
		}

		public void SetWindowsLayoutsSettingsElement(string xmlText)
		{
			try
			{
				XElement xel = XElement.Parse(xmlText);
				if (xel.Name == WindowsLayoutsSettingsElementName)
					Instance.WindowsLayoutsSettingsElement.ReplaceWith(xel);
			}
			catch (Exception)
			{

			}
		}

	}
}
