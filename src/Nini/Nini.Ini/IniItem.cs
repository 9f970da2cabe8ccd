using System;
using System.Drawing;

namespace Nini.Ini {
	/// <summary>
	/// The type of an INI line.
	/// </summary>
	public enum IniType {
	}

	/// <summary>
	/// An item of an INI section.
	/// </summary>
	public class IniItem
	{
		internal static Color GetBrushColor (int a, int b) {
			return Color.White;
		}

		internal static string NormalizeText<T> (string text, int a, char b) {
			return text.ToUpperInvariant ();
		}
	}
}
