/*
 * Walks the ArrayList of DictionaryEntry items that OrderedList.GetEnumerator passes in, using a
 * cursor that starts before the first entry. MoveNext advances the cursor and reports whether it
 * is still under the bound from IniSectionCollection.GetArrayListCount. Current, Entry, Key and
 * Value all read the entry at the cursor, and they throw when the cursor is before the start or
 * past that bound. The list is the same object OrderedList keeps, not a copy, so adding or
 * removing entries during a walk changes what is read.
 */
namespace Nini.Util
{
    public class OrderedListEnumerator : System.Collections.IDictionaryEnumerator, System.Collections.IEnumerator
    {
        private System.Collections.ArrayList list;
        internal static char[] CharTable;
        /// <summary>
        /// -1 means before the first entry, and Reset puts the cursor back here; both Current
        /// getters throw until MoveNext has run once.
        /// </summary>
        private int index = -1;

        internal OrderedListEnumerator(System.Collections.ArrayList a)
        {
            list = a;
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                if (index < 0)
                {
                    throw new System.InvalidOperationException();
                }
                if (index >= Nini.Ini.IniSectionCollection.GetArrayListCount<System.Collections.ArrayList>(list, 59, 111))
                {
                    throw new System.InvalidOperationException();
                }
                return list[index];
            }
        }

        public System.Collections.DictionaryEntry Current
        {
            get
            {
                if (index < 0)
                {
                    throw new System.InvalidOperationException();
                }
                if (index >= Nini.Ini.IniSectionCollection.GetArrayListCount<System.Collections.ArrayList>(list, 715, 671))
                {
                    throw new System.InvalidOperationException();
                }
                // OrderedList.Add stores only DictionaryEntry values, so this cast holds for lists
                // built through it.
                return (System.Collections.DictionaryEntry)list[index];
            }
        }

        public System.Collections.DictionaryEntry Entry
        {
            get
            {
                return Current;
            }
        }

        public object Key
        {
            get
            {
                // The entry is copied to a local because GetEntryKey takes it by ref, and a
                // property result cannot be passed by ref.
                System.Collections.DictionaryEntry entry = Entry;
                return Nini.Ini.IniDocument.GetEntryKey(ref entry, '6', 18);
            }
        }

        public object Value
        {
            get
            {
                System.Collections.DictionaryEntry entry = Entry;
                return Custom.CeScannerAPI.ScannerCardData.GetDictionaryValue(ref entry, 634, 595);
            }
        }

        public bool MoveNext()
        {
            // The cursor moves even past the end, so once MoveNext has returned false the Current
            // getters keep throwing until Reset.
            index++;
            return index < Nini.Ini.IniSectionCollection.GetArrayListCount<System.Collections.ArrayList>(list, 22, 66);
        }

        public void Reset()
        {
            index = -1;
        }

        static OrderedListEnumerator()
        {
        }
    }
}
