/*
 * Thin static wrappers that each pass their arguments to one registry or reflection member and
 * return its result. The generic type parameters and the trailing char and int parameters play no
 * part in any result.
 */
using System;
using Microsoft.Win32;

namespace Nini.Ini {
	/// <summary>
	/// The state of an IniWriter.
	/// </summary>
	public enum IniWriteState {
	}

	/// <summary>
	/// Writes INI data.
	/// </summary>
	public class IniWriter
	{
		internal static void SetRegistryValue<T, U, V> (string keyName, string valueName, object value, RegistryValueKind kind, char a, int b) {
			Registry.SetValue (keyName, valueName, value, kind);
		}

		internal static string[] GetSubKeyNames<T> (RegistryKey key, char a, int b) {
			return key.GetSubKeyNames ();
		}

		internal static int GetStringLength<T> (string text, char a, int b) {
			return text.Length;
		}

		/// <summary>
		/// The library throws InvalidOperationException when type is not generic.
		/// </summary>
		internal static Type GetGenericTypeDefinition<T> (Type type, char a, char b) {
			return type.GetGenericTypeDefinition ();
		}
	}
}
