using System;
using System.Collections.Generic;

namespace Pelridex.Contacts
{
	/// <summary>
	/// Class for persisting Profile settings.
	/// </summary>
	public class SettingsPersist
	{
		private Dictionary<string, string> buffer;

		/// <summary>
		/// Constructor
		/// </summary>
		public SettingsPersist()
		{
			// Keys ignore case under the current culture, so "Width" and "width" are the same
			// setting.
			buffer = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
		}

		/// <summary>
		/// Clear the buffer
		/// </summary>
		public void ClearBuffer()
		{
			buffer.Clear();
		}

		/// <summary>
		/// Merge settings
		/// </summary>
		/// <param name="source">Source Settings</param>
		public void MergeSettings(SettingsPersist source)
		{
			foreach (KeyValuePair<string, string> keyValPair in source.buffer)
			{
				// Values from source replace existing ones under the same key; other keys stay.
				buffer[keyValPair.Key] = keyValPair.Value;
			}
		}

		/// <summary>
		/// Add  a setting
		/// </summary>
		public void AddSetting(string settingName, string value)
		{
			buffer[settingName] = value;
		}

		/// <summary>
		/// Add  a setting
		/// </summary>
		public void AddSetting(string settingName, int value)
		{
			buffer[settingName] = value.ToString();
		}

		/// <summary>
		/// Add  a setting
		/// </summary>
		[CLSCompliant(false)]
		public void AddSetting(string settingName, uint value)
		{
			buffer[settingName] = value.ToString();
		}

		/// <summary>
		/// Add a setting
		/// </summary>
		public void AddSetting(string settingName, bool value)
		{
			// Booleans are stored as "1" or "0", as GetBoolValue expects.
			buffer[settingName] = (value ? "1" : "0");
		}

		/// <summary>
		/// Get the value of a key
		/// </summary>
		/// <param name="key">The key to be queried</param>
		/// <returns>Value of the key, null if not found</returns>
		public string GetStringValue(string key)
		{
			string val;
			buffer.TryGetValue(key, out val);
			return val;
		}

		/// <summary>
		/// Get the value of a key as a uint value
		/// </summary>
		/// <returns>Zero if the key is not found</returns>
		[CLSCompliant(false)]
		public uint GetUintValue(string key)
		{
			string val;
			if (!buffer.TryGetValue(key, out val)) return 0;
			// A value that is stored but not numeric throws FormatException rather than giving
			// zero.
			return Convert.ToUInt32(val);
		}

		/// <summary>
		/// Get the value of a key as an int value
		/// </summary>
		/// <returns>Zero if the key is not found</returns>
		public int GetIntValue(string key)
		{
			string val;
			if (!buffer.TryGetValue(key, out val)) return 0;
			return Convert.ToInt32(val);
		}
		/// <summary>
		/// Get the value of a key as a boolean value
		/// </summary>
		/// <returns>False if the key is not found</returns>
		public bool GetBoolValue(string key)
		{
			string val;
			if (!buffer.TryGetValue(key, out val)) return false;
			// Only "1" is true, so "true" or "yes" read as false.
			return (val == "1");
		}

		/// <summary>
		/// For persistence of this buffer.
		/// </summary>
		public string KeyValues
		{
			get
			{
				string res = "";
				foreach (KeyValuePair<string, string> keyValPair in buffer)
				{
					// Values that contain a newline would split into extra lines when read back.
					res += keyValPair.Key + @"=" + keyValPair.Value + System.Environment.NewLine;
				}
				return res;
			}

			set
			{
				string[] separators = { System.Environment.NewLine };
				// The text is split on Environment.NewLine only, so text with bare "\n" line
				// endings stays one line.
				string[] lines = value.Split(separators, StringSplitOptions.RemoveEmptyEntries);
				// The buffer is cleared before loading, so keys that are not in the new text are
				// dropped.
				ClearBuffer();
				for (int i = 0; i < lines.Length; i++)
				{
					int equalsIndex = lines[i].IndexOf('=');
					// Lines with no '=' or with an empty key are skipped. The key ends at the
					// first '=', so for "a=b=c" the key is "a" and the value is "b=c".
					if (equalsIndex >= 1)
					{
						AddSetting(lines[i].Substring(0, equalsIndex), lines[i].Substring(lines[i].IndexOf('=') + 1, lines[i].Length - equalsIndex - 1));
					}
				}
			}

		}
	}

}
