using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using Nini.Util;

namespace Nini.Ini {
	/// <summary>
	/// The type of an INI file.
	/// </summary>
	public enum IniFileType {
	}

	/// <summary>
	/// Represents an INI document.
	/// </summary>
	public class IniDocument
	{
		internal sealed class SectionStore {
			internal OrderedList ci;
		}

		internal static int GetImageDimension<T> (Image image, char a, int b) {
			// Returns Width only when a XOR b is 84, otherwise Height.
			return ((a ^ b) == 84) ? image.Width : image.Height;
		}

		internal static object GetEntryKey (ref DictionaryEntry entry, char a, int b) {
			// Only entry.Key is read. Passing by ref avoids copying the struct.
			return entry.Key;
		}

		internal static bool CanWrite<T> (PropertyInfo property, int a, char b) {
			return property.CanWrite;
		}
	}
}
