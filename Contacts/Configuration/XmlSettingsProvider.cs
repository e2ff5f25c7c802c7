/*
 * Stores settings properties as child elements of one XElement that each subclass chooses, holding
 * one element per setting name with its value as text. Initialize caches that root,
 * GetPropertyValues reads from it and SetPropertyValues writes into it. The two subclasses point
 * at the two sections of the SettingsInSimpleXml singleton. Because the root is cached at
 * Initialize, a section replaced later through SetWindowsOptionsElement or
 * SetWindowsLayoutsSettingsElement is not seen by a provider that has already initialized.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Drawing;
using System.Xml.Linq;

namespace Pelridex.Contacts.Configuration
{
	internal abstract class XmlSettingsProviderBase : SettingsProvider
	{
		XElement settingsRootElement;

		protected abstract XElement GetSettingsRootElement();

		//Obviously this is a fake application name to pass the security check in .NET 4/.NET 4.5 SettingsProvider, so that
		//SettingsInSimpleXml are not stored using .NET API.
		public override string ApplicationName
		{
			get
			{
				//The string value is used in .NET 4.5 Settings Provider
				return "Contacts Express Ultimate";
			}
			set
			{
			}
		}

		public override void Initialize(string name, NameValueCollection col)
		{
			// The caller's name is ignored and the fixed ApplicationName is used instead.
			base.Initialize(this.ApplicationName, col);
			this.settingsRootElement = GetSettingsRootElement();
		}

		public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext context, SettingsPropertyCollection collection)
		{
			SettingsPropertyValueCollection values = new SettingsPropertyValueCollection();

			foreach (SettingsProperty setting in collection)
			{
				XElement xel = this.settingsRootElement.Element(setting.Name);
				SettingsPropertyValue value = new SettingsPropertyValue(setting);
				value.IsDirty = false;
				if (xel != null)
				{
					// Reading PropertyValue on a new SettingsPropertyValue yields the property's
					// default, and that default's type name picks the parser. For any other type
					// the raw text is stored with Deserialized false, so the framework converts it
					// when the value is first read.
					if (value.PropertyValue != null && value.PropertyValue.GetType().Name == "Color")
					{
						value.PropertyValue = ParseToColor(xel.Value);
					}
					else if (value.PropertyValue != null && value.PropertyValue.GetType().Name == "Point")
					{
						value.PropertyValue = ParseToPoint(xel.Value);
					}
					else if (value.PropertyValue != null && value.PropertyValue.GetType().Name == "Size")
					{
						value.PropertyValue = ParseToSize(xel.Value);
					}
					else
					{
						value.SerializedValue = xel.Value;
						value.Deserialized = false;
					}
				}
				else
				{
					// When the element is missing, the default text is used, or an empty string if
					// the property has no default.
					value.SerializedValue = setting.DefaultValue == null ? String.Empty : setting.DefaultValue;
				}

				values.Add(value);
			}
			return values;
		}

		public override void SetPropertyValues(SettingsContext context, SettingsPropertyValueCollection collection)
		{
			foreach (SettingsPropertyValue value in collection)
			{
				// Only changed values are written, and their elements are created on demand.
				if (value.IsDirty)
				{
					XElement xel = this.settingsRootElement.Element(value.Name);
					if (xel == null)
					{
						xel = new XElement(value.Name);
						this.settingsRootElement.Add(xel);
					}
					if (value.PropertyValue is Color)
					{
						Color color = (Color)value.PropertyValue;
						// Colors are saved as a signed ARGB integer, so opaque white is written as
						// -1.
						xel.Value = Convert.ToString(color.ToArgb());
					}
					else
						xel.Value = value.SerializedValue == null ? String.Empty : value.SerializedValue.ToString();
				}
			}
		}


		/// <summary>
		/// For example, "100, 100" gives (100, 100), while "100" or "a,b" gives (0, 0).
		/// </summary>
		static Point ParseToPoint(string s)
		{
			string[] sa = s.Split(new char[] { ',' });
			int x, y;

			if (sa.Length == 2)
			{
				if (Int32.TryParse(sa[0], out x) && Int32.TryParse(sa[1], out y))
					return new Point(x, y);
				else
					return new Point(0, 0);
			}
			else
				return new Point(0, 0);
		}

		static Size ParseToSize(string s)
		{
			string[] sa = s.Split(new char[] { ',' });
			int x, y;

			if (sa.Length == 2)
			{
				if (Int32.TryParse(sa[0], out x) && Int32.TryParse(sa[1], out y))
					return new Size(x, y);
				else
					return new Size(0, 0);
			}
			else
				return new Size(0, 0);

		}

		static Color ParseToColor(string s)
		{
			int argb = 0;
			if (Int32.TryParse(s, out argb))
			{
				// Both 0 and unparsable text come back as White, so a saved fully transparent
				// black cannot be restored.
				if (argb == 0)
					return Color.White;
				else
					return Color.FromArgb(argb);
			}
			else
				return Color.White;


		}

	}


	internal class WindowsOptionsProvider : XmlSettingsProviderBase
	{
		protected override XElement GetSettingsRootElement()
		{
			return SettingsInSimpleXml.Instance.WindowsOptionsElement;
		}
	}

	internal class WindowsLayoutsSettingsProvider : XmlSettingsProviderBase
	{
		protected override XElement GetSettingsRootElement()
		{
			return SettingsInSimpleXml.Instance.WindowsLayoutsSettingsElement;
		}
	}

}
