/*
 * Holds the window positions, client sizes and visibility flags for the person, company, commands
 * and photo windows as user-scoped settings. The SettingsProvider attribute sends every load and
 * save through WindowsLayoutsSettingsProvider, so the values are read from and written to the
 * layouts section of the in-memory SettingsInSimpleXml document. One shared object is reached
 * through Instance.
 */
using System.Configuration;
using System.Drawing;

namespace Pelridex.Contacts.Configuration
{
	/// <summary>
	/// Save GUI window related settings
	/// </summary>
	[SettingsProvider(typeof(WindowsLayoutsSettingsProvider))]
	public class WindowsLayoutsSettings : ApplicationSettingsBase
	{
		/// <summary>
		/// Each constant is passed to the ApplicationSettingsBase indexer, which looks settings up
		/// by property name. A constant must therefore spell its property's name exactly, and that
		/// name is also the XML element name the provider uses.
		/// </summary>
		private const string PersonWinLocation_String="PersonWinLocation";
		private const string PersonWinClientSize_String="PersonWinClientSize";
		private const string PersonWinVisible_String="PersonWinVisible";
		private const string CompanyWinLocation_String="CompanyWinLocation";
		private const string CompanyWinClientSize_String="CompanyWinClientSize";
		private const string CompanyWinVisible_String="CompanyWinVisible";
		private const string CommandsWinLocation_String="CommandsWinLocation";
		private const string CommandsWinVisible_String="CommandsWinVisible";
		private const string PhotoWinLocation_String = "PhotoWinLocation";
		private const string PhotoWinClientSize_String = "PhotoWinClientSize";

		/// <summary>
		/// Private so that the Nested holder can create the only instance.
		/// </summary>
		private WindowsLayoutsSettings() { }

		/// <summary>
		/// Instance
		/// </summary>
		public static WindowsLayoutsSettings Instance
		{
			get
			{
				return Nested.instance;
			}
		}

		/// <summary>
		/// The provider reads Point values back with ParseToPoint. Text such as "0, 0" splits on
		/// the comma into (0, 0), and text without exactly two integer parts also becomes (0, 0).
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("0, 0")]
		public Point PersonWinLocation
		{
			get
			{
				return (Point)this[PersonWinLocation_String];
			}
			set
			{
				this[PersonWinLocation_String] = value;
			}
		}

		/// <summary>
		/// Size values are read back through ParseToSize, which falls back to (0, 0) under the same
		/// rule as Point.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("500, 500")]
		public Size PersonWinClientSize
		{
			get
			{
				return (Size)this[PersonWinClientSize_String];
			}
			set
			{
				this[PersonWinClientSize_String] = value;
			}
		}

		/// <summary>
		/// Booleans are not special-cased by the provider. Their stored text is handed to the
		/// framework to convert.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("True")]
		public bool PersonWinVisible
		{
			get
			{
				return (bool)this[PersonWinVisible_String];
			}
			set
			{
				this[PersonWinVisible_String] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("10, 10")]
		public Point CompanyWinLocation
		{
			get
			{
				return (Point)this[CompanyWinLocation_String];
			}
			set
			{
				this[CompanyWinLocation_String] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("500, 500")]
		public Size CompanyWinClientSize
		{
			get
			{
				return (Size)this[CompanyWinClientSize_String];
			}
			set
			{
				this[CompanyWinClientSize_String] = value;
			}
		}

		/// <summary>
		/// This setting has no DefaultSettingValue, so when its element is missing the provider
		/// supplies an empty string instead of a default.
		/// </summary>
		[UserScopedSetting()]
		public bool CompanyWinVisible
		{
			get
			{
				return (bool)this[CompanyWinVisible_String];
			}
			set
			{
				this[CompanyWinVisible_String] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("100, 100")]
		public Point CommandsWinLocation
		{
			get
			{
				return (Point)this[CommandsWinLocation_String];
			}
			set
			{
				this[CommandsWinLocation_String] = value;
			}
		}

		[UserScopedSetting()]
		public bool CommandsWinVisible
		{
			get
			{
				return (bool)this[CommandsWinVisible_String];
			}
			set
			{
				this[CommandsWinVisible_String] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("100, 100")]
		public Point PhotoWinLocation
		{
			get
			{
				return (Point)this[PhotoWinLocation_String];
			}
			set
			{
				this[PhotoWinLocation_String] = value;
			}
		}

		[UserScopedSetting()]
		[DefaultSettingValue("300, 250")]
		public Size PhotoWinClientSize
		{
			get
			{
				return (Size)this[PhotoWinClientSize_String];
			}
			set
			{
				this[PhotoWinClientSize_String] = value;
			}
		}

		/// <summary>
		/// Its static constructor keeps the instance from being built before Nested is first
		/// touched, which happens on the first Instance read.
		/// </summary>
		private class Nested
		{
			static Nested() { }
			internal static readonly WindowsLayoutsSettings instance = new WindowsLayoutsSettings();

			public Nested() { }
		}
	}
}
