using System;
using System.Configuration;
using System.Drawing;
using System.IO;

namespace Pelridex.Contacts.Configuration
{
	/// <summary>
	/// Save Gui Windows Options. 
	/// </summary>
	[SettingsProvider(typeof(WindowsOptionsProvider))]
	public class WindowsOptions : ApplicationSettingsBase
	{
		/// <summary>
		/// These two constants are not read by any setting shown here.
		/// </summary>
		private const string DefaultFontName = "Arial";
		private const string DefaultFontColorName = "Black";

		/// <summary>
		/// Each name is also the XML element name under the WindowsOptions element, so renaming one
		/// orphans values already saved.
		/// </summary>
		private const string ListBySurname_String = "ListBySurname";
		private const string PeopleNavColor_String = "PeopleNavColor";
		private const string CompaniesNavColor_String = "CompaniesNavColor";
		private const string DefaultNation_String = "DefaultNation";
		private const string DefaultRegion_String = "DefaultRegion";
		private const string DefaultCity_String = "DefaultCity";
		private const string GoogleBaseURL_String = "GoogleBaseURL";
		private const string RoadTypes_String = "RoadTypes";
		private const string UseRoadTypes_String = "UseRoadTypes";
		private const string AddressOrder_String = "AddressOrder";
		private const string AddressSeparator_String = "AddressSeparator";
		/// <summary>
		/// The stored key is "EmailerTypeAsInt", not "EmailerType", and both EmailerType and
		/// EmailerTypeAsInt read and write it.
		/// </summary>
		private const string EmailerType_String = "EmailerTypeAsInt";
		private const string PersonSections_String = "PersonSections";
		private const string CompanySections_String = "CompanySections";
		
		private const string AutoCompleteFieldColor_String = "AutoCompleteFieldColor";
		private const string TabStopAtFieldName_String = "TabStopAtFieldName";
		private const string PhonePrefix_String = "PhonePrefix";
		private const string SkypePhonePrefix_String = "SkypePhonePrefix";
		private const string InsertedColor_String = "InsertedColor";
		private const string FieldHighlightedColor_String = "FieldHighlightedColor";
		private const string EditedColor_String = "EditedColor";
		private const string NormalColor_String = "NormalColor";
		private const string FieldNameFontName_String = "FieldNameFontName";
		private const string FieldValueFontName_String = "FieldValueFontName";
		private const string SectionNameFontName_String = "SectionNameFontName";
		private const string NotesFontName_String = "NotesFontName";
		private const string ContactListFontName_String = "ContactListFontName";
		private const string FieldNameColor_String = "FieldNameColor";
		private const string FieldValueColor_String = "FieldValueColor";
		private const string SectionNameColor_String = "SectionNameColor";
		private const string NotesColor_String = "NotesColor";
		private const string ContactListColor_String = "ContactListColor";

		private const string EnableSyncLog_String = "EnableSyncLog";

		/// <summary>
		/// This is held only in memory and never goes through the settings provider, so it is not
		/// persisted.
		/// </summary>
		private string defaultFilePath;

		private WindowsOptions() { }

		/// <summary>
		/// Instance
		/// </summary>
		public static WindowsOptions Instance
		{
			get
			{
				return Nested.instance;
			}
		}

		/// <summary>
		/// When sorting, or generating text for user to read, user can choose to use SurnameFamilyName or use FirstName FamilyName to order. 
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("false")]
		public bool ListBySurname
		{
			get
			{
				return (bool)this[ListBySurname_String];
			}
			set
			{
				this[ListBySurname_String] = value;
			}
		}

		/// <summary>
		/// Color applied to given names and family names in the left nav bar when browsing
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("LightBlue")]
		public Color PeopleNavColor
		{
			get
			{
				return (Color)this[PeopleNavColor_String];
			}
			set
			{
				this[PeopleNavColor_String] = value;
			}
		}

		/// <summary>
		/// Color applied to company name in the left nav bar when browsing
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("LightYellow")]
		public Color CompaniesNavColor
		{
			get
			{
				return (Color)this[CompaniesNavColor_String];
			}
			set
			{
				this[CompaniesNavColor_String] = value;
			}
		}

		/// <summary>
		/// Nation value for edit fields when user manually opt to add a physical address. 
		/// </summary>
		[UserScopedSetting()]
		public string DefaultNation
		{
			// With no default the provider supplies an empty string, so this reads back as ""
			// rather than null until it is set.
			get
			{
				return (string)this[DefaultNation_String];
			}
			set
			{
				this[DefaultNation_String] = value;
			}
		}

		/// <summary>
		/// Region value for edit fields when user manually opt to add a physical address. 
		/// </summary>
		[UserScopedSetting()]
		public string DefaultRegion
		{
			get
			{
				return (string)this[DefaultRegion_String];
			}
			set
			{
				this[DefaultRegion_String] = value;
			}
		}

		/// <summary>
		/// City value for edit fields when user manually opt to add a physical address. 
		/// </summary>
		[UserScopedSetting()]
		public string DefaultCity
		{
			get
			{
				return (string)this[DefaultCity_String];
			}
			set
			{
				this[DefaultCity_String] = value;
			}
		}

		/// <summary>
		/// Google url for displaying a physical address on Google Maps. 
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("http://maps.google.com/?hl=en&q=")]
		public string GoogleBaseURL
		{
			get
			{
				return (string)this[GoogleBaseURL_String];
			}
			set
			{
				this[GoogleBaseURL_String] = value;
			}
		}

		/// <summary>
		/// Comma delimited street types that user can use to compose a physical address by street or road name plus street or road type
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("road,rd,street,st,way,close,cl,place,pl,lane,ln,highway,hw,Av,Ave,Avenue,drive,dr")]
		public string RoadTypes
		{
			get
			{
				return (string)this[RoadTypes_String];
			}
			set
			{
				this[RoadTypes_String] = value;
			}
		}

		/// <summary>
		/// Whether RoadTypes is offered when an address is composed.
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("true")]
		public bool UseRoadTypes
		{
			get
			{
				return (bool)this[UseRoadTypes_String];
			}
			set
			{
				this[UseRoadTypes_String] = value;
			}
		}

		/// <summary>
		/// The sequence of how the various physical address parts are assembled into one string to be presented to user
		/// </summary>
		[DefaultSettingValue("0")]
		[UserScopedSetting()]
		public int AddressOrder
		{
			get
			{
				return (int)this[AddressOrder_String];
			}
			set
			{
				this[AddressOrder_String] = value;
			}
		}

		/// <summary>
		/// A physical address is usually too long to display in one line. Using avoids line breakage. 
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue(",")]
		public string AddressSeparator
		{
			get
			{
				return (string)this[AddressSeparator_String];
			}
			set
			{
				this[AddressSeparator_String] = value;
			}
		}

		/// <summary>
		/// Default emailer
		/// </summary>
		[UserScopedSetting()]
		public EmailerType EmailerType
		{
			get
			{
				// The cast does no range check, so a stored integer with no matching EmailerType
				// member comes back as an unnamed enum value.
				return (EmailerType)this.EmailerTypeAsInt;
			}
			set
			{
				this.EmailerTypeAsInt = (int)value;
			}
		}

		/// <summary>
		/// Int representation of EmailerType to make .NET 2.0 compatibility
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("0")]
		public int EmailerTypeAsInt
		{
			get
			{
				// Default "0" maps to whichever EmailerType member has value 0.
				return (int)this[EmailerType_String];
			}
			set
			{
				this[EmailerType_String] = value;
			}
		}

		/// <summary>
		/// Comma delimited user default or wanted sections when adding a person contact
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Personal,Work")]
		public string PersonSections
		{
			get
			{
				return (string)this[PersonSections_String];
			}
			set
			{
				this[PersonSections_String] = value;
			}
		}

		/// <summary>
		/// Comma delimited user default or wanted sections when adding a company contact
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Company")]
		public string CompanySections
		{
			get
			{
				return (string)this[CompanySections_String];
			}
			set
			{
				this[CompanySections_String] = value;
			}
		}

		/// <summary>
		/// Default path for file selection same as Environment.CurrentDirectory + @"\Files"
		/// </summary>
		public string DefaultFilePath
		{
			get
			{
				// The fallback is worked out again on each read, so it follows later changes to
				// Environment.CurrentDirectory. Setting null or "" brings back the fallback.
				if (String.IsNullOrEmpty(defaultFilePath))
				{
					// This avoids a doubled separator: "C:\" gives "C:\Files\", and "C:\App" gives
					// "C:\App\Files\". Mono: the platform's separator, as xdg-open and libgdiplus
					// get the path past MONO_IOMAP.
					return Path.Combine(Environment.CurrentDirectory, "Files") + Path.DirectorySeparatorChar;
				}
				else
					return defaultFilePath;
			}
			set
			{
				this.defaultFilePath = value;
			}
		}

		/// <summary>
		/// Background color of a control showing auto-completion suggestion
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("LightGreen")]
		public Color AutoCompleteFieldColor
		{
			get
			{
				return (Color)this[AutoCompleteFieldColor_String];
			}
			set
			{
				this[AutoCompleteFieldColor_String] = value;
			}
		}

		/// <summary>
		/// Auto-sift from field name to field value when pressing Tab key
		/// </summary>
		[UserScopedSetting()]
		public bool TabStopAtFieldName
		{
			// With no default this reads back as false until a value is stored.
			get
			{
				return (bool)this[TabStopAtFieldName_String];
			}
			set
			{
				this[TabStopAtFieldName_String] = value;
			}
		}

		/// <summary>
		/// String pasted before the phone number shown in the phone channel editing dialog
		/// </summary>
		[UserScopedSetting()]
		public string PhonePrefix
		{
			// With no default this reads back as an empty string until a value is stored.
			get
			{
				return (string)this[PhonePrefix_String];
			}
			set
			{
				this[PhonePrefix_String] = value;
			}
		}

		/// <summary>
		/// String pasted before the skype phone number shown in the skype phone channel editing dialog
		/// </summary>
		[UserScopedSetting()]
		public string SkypePhonePrefix
		{
			get
			{
				return (string)this[SkypePhonePrefix_String];
			}
			set
			{
				this[SkypePhonePrefix_String] = value;
			}
		}

		/// <summary>
		/// Color used when highlighting a new field
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Pink")]
		public Color InsertedColor
		{
			get
			{
				return (Color)this[InsertedColor_String];
			}
			set
			{
				this[InsertedColor_String] = value;
			}
		}

		/// <summary>
		/// Color applied to a non-empty field control when getting focus
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("LightBlue")]
		public Color FieldHighlightedColor
		{
			get
			{
				return (Color)this[FieldHighlightedColor_String];
			}
			set
			{
				this[FieldHighlightedColor_String] = value;
			}
		}

		/// <summary>
		/// Color applied to a field control when it has been modified
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("LightGreen")]
		public Color EditedColor
		{
			get
			{
				return (Color)this[EditedColor_String];
			}
			set
			{
				this[EditedColor_String] = value;
			}
		}

		/// <summary>
		/// Color applied to a non-empty field control by default under normal conditions
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("White")]
		public Color NormalColor
		{
			get
			{
				return (Color)this[NormalColor_String];
			}
			set
			{
				this[NormalColor_String] = value;
			}
		}

		/// <summary>
		/// Font name applied to field name
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Times New Roman")]
		public string FieldNameFontName
		{
			get
			{
				return (string)this[FieldNameFontName_String];
			}
			set
			{
				this[FieldNameFontName_String] = value;
			}
		}

		/// <summary>
		/// Font name applied to field value
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Arial")]
		public string FieldValueFontName
		{
			get
			{
				return (string)this[FieldValueFontName_String];
			}
			set
			{
				this[FieldValueFontName_String] = value;
			}
		}

		/// <summary>
		/// Font name applied to section name
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Arial")]
		public string SectionNameFontName
		{
			get
			{
				return (string)this[SectionNameFontName_String];
			}
			set
			{
				this[SectionNameFontName_String] = value;
			}
		}

		/// <summary>
		/// Font name applied to notes
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Times New Roman")]
		public string NotesFontName
		{
			get
			{
				return (string)this[NotesFontName_String];
			}
			set
			{
				this[NotesFontName_String] = value;
			}
		}

		/// <summary>
		/// Font name applied to contact list 
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Times New Roman")]
		public string ContactListFontName
		{
			get
			{
				return (string)this[ContactListFontName_String];
			}
			set
			{
				this[ContactListFontName_String] = value;
			}
		}

		/// <summary>
		/// Font color applied to field name
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Blue")]
		public Color FieldNameColor
		{
			get
			{
				return (Color)this[FieldNameColor_String];
			}
			set
			{
				this[FieldNameColor_String] = value;
			}
		}

		/// <summary>
		/// Font color applied to field value
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("DarkBlue")]
		public Color FieldValueColor
		{
			get
			{
				return (Color)this[FieldValueColor_String];
			}
			set
			{
				this[FieldValueColor_String] = value;
			}
		}

		/// <summary>
		/// Font color applied to section name
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("DarkGoldenrod")]
		public Color SectionNameColor
		{
			get
			{
				return (Color)this[SectionNameColor_String];
			}
			set
			{
				this[SectionNameColor_String] = value;
			}
		}

		/// <summary>
		/// Font color applied to notes
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Brown")]
		public Color NotesColor
		{
			get
			{
				return (Color)this[NotesColor_String];
			}
			set
			{
				this[NotesColor_String] = value;
			}
		}

		/// <summary>
		/// Font color applied to contact list
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("Black")]
		public Color ContactListColor
		{
			get
			{
				return (Color)this[ContactListColor_String];
			}
			set
			{
				this[ContactListColor_String] = value;
			}
		}

		/// <summary>
		/// When true, once a sync session is done, a log is generated and opened for read by the system default text viewer/editor
		/// </summary>
		[UserScopedSetting()]
		[DefaultSettingValue("True")]
		public bool EnableSyncLog
		{
			get
			{
				return (bool)this[EnableSyncLog_String];
			}
			set
			{
				this[EnableSyncLog_String] = value;
			}
		}

		/// <summary>
		/// Same lazy, thread-safe singleton pattern as in WindowsLayoutsSettings.
		/// </summary>
		private class Nested
		{
			static Nested() { }
			internal static readonly WindowsOptions instance = new WindowsOptions();

			public Nested() { }
		}
	}
}
