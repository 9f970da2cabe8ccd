using System;
using Microsoft.Win32;

namespace Nini.Ini {
	/// <summary>
	/// A section of an INI document.
	/// </summary>
	public class IniSection
	{
		string name;

		/// <summary>
		/// Initializes a new instance of the IniSection class.
		/// </summary>
		public IniSection (string name) {
			this.name = name;
		}

		/// <summary>
		/// Gets the section name.
		/// </summary>
		public string Name {
			get { return name; }
		}

		internal static RegistryKey OpenSubKey<T, U> (RegistryKey key, string name, int a, char b) {
			// Opens read-only and returns null when the subkey does not exist.
			return key.OpenSubKey (name);
		}

		internal static bool IsSameType<T, U> (Type left, Type right, char a, int b) {
			// Exact type identity, so a derived type does not match its base.
			return left == right;
		}
	}
}
