using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using Nini.Util;
using Microsoft.Win32;

namespace Nini.Ini {
	/// <summary>
	/// Represents a collection of IniSection objects.
	/// </summary>
	public class IniSectionCollection : ICollection
	{
		IniDocument.SectionStore store;

		/// <summary>
		/// Initializes a new instance of the IniSectionCollection class.
		/// </summary>
		public IniSectionCollection() {
			store = new IniDocument.SectionStore();
			// Every member reads store.ci, so it must be set here before any use.
			store.ci = new OrderedList();
		}

		/// <summary>
		/// Gets one IniSection objects by index.
		/// </summary>
		public IniSection this[int index] {
			get {
				return (IniSection)store.ci[index];
			}
		}

		/// <summary>
		/// Gets one IniSection objects by its name.
		/// </summary>
		public IniSection this[string configName] {
			get {
				return (IniSection)store.ci[configName];
			}
		}

		/// <summary>
		/// Gets the number of IniSection objects.
		/// </summary>
		public int Count {
			get {
				return store.ci.Count;
			}
		}

		/// <summary>
		/// Gets the sync root.
		/// </summary>		
		public object SyncRoot {
			get {
				return store.ci.SyncRoot;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this instance is synchronized.
		/// </summary>
		public bool IsSynchronized {
			get {
				return store.ci.IsSynchronized;
			}
		}

		/// <summary>
		/// Adds the specified IniSection.
		/// </summary>
		/// <param name="section">
		/// The IniSection object to add.
		/// </param>
		public void Add(IniSection section) {
			// The check runs before Add, so a duplicate name throws and leaves the collection
			// unchanged.
			if (store.ci.Contains(section.Name) == true)
				throw new ArgumentException("There is already a section in the collection with this name");
			
			store.ci.Add(section.Name, section);
		}

		/// <summary>
		/// Removes a section by its name.
		/// </summary>
		/// <param name="config">
		/// The section name to remove.
		/// </param>
		public void Remove(string config) {
			store.ci.Remove(config);
		}
		
		/// <summary>
		/// Copies the OrderedList to an array.
		/// </summary>			
		/// <param name="array">The destination array.</param>
		/// <param name="index">
		/// The index in the destination array.
		/// </param>
		public void CopyTo(Array array, int index) {
			store.ci.CopyTo(array, index);
		}

		/// <summary>
		/// Copies the OrderedList to an IniDocumentSection array.
		/// </summary>					
		/// <param name="array">The destination array.</param>
		/// <param name="index">
		/// The index in the destination array.
		/// </param>
		public void CopyTo(IniSection[] array, int index) {
			store.ci.CopyTo(array, index);
		}

		/// <summary>
		/// Gets the IEnumerator for the IniDocument.
		/// </summary>
		/// <returns>
		/// The IEnumerator.
		/// </returns>
		public IEnumerator GetEnumerator() {	
			return store.ci.GetEnumerator();
		}

		internal static PixelFormat GetPixelFormat<T> (Image image, char a, int b) {
			return image.PixelFormat;
		}

		internal static float GetImageResolution<T> (Image image, int a, int b) {
			// Returns the horizontal resolution only when a XOR b is 62, otherwise the vertical
			// one; for example, a = 60 and b = 2 give 62 and pick horizontal.
			return ((a ^ b) == 62) ? image.HorizontalResolution : image.VerticalResolution;
		}

		internal static void SetResolution<T> (Bitmap bitmap, float x, float y, int a, int b) {
			bitmap.SetResolution (x, y);
		}

		internal static int GetArrayListCount<T> (ArrayList list, int a, int b) {
			return list.Count;
		}

		/// <summary>
		/// Registry.GetValue returns null when the key does not exist and defaultValue when only
		/// the value is missing; keyName must begin with a valid root key name.
		/// </summary>
		internal static object GetRegistryValue<T, U, V> (string keyName, string valueName, object defaultValue, int a, int b) {
			return Registry.GetValue (keyName, valueName, defaultValue);
		}

		internal static string GetKeyName<T> (RegistryKey key, int a, int b) {
			return key.Name;
		}

		internal static PropertyInfo GetPropertyInfo<T, U> (Type type, string name, char a, int b) {
			// Returns null when no public property has this name, and throws
			// AmbiguousMatchException when more than one matches.
			return type.GetProperty (name);
		}

		/// <summary>
		/// Auto layout lets the runtime reorder the fields, so this struct cannot be marshaled to
		/// unmanaged code.
		/// </summary>
		[StructLayout(LayoutKind.Auto)]
		internal struct IniToken {
			internal IniType Kind;
			internal string Text;
		}
	}
}
