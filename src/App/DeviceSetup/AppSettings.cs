/*
 * Holds one integer setting that defaults to ScannerDefaults.BaseOffset and is kept as a DWORD
 * registry value. It also has a static helper that lists the subkey names under a registry path.
 * Load resets to the default before reading, so a failed read leaves the default in place, while
 * Save lets errors through. ListSubKeyNames opens the path under one of four hives, reads each
 * child key's name and cuts the leading path off it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Custom.CeScannerAPI;

using Nini.Ini;
using Nini.Util;

using Microsoft.Win32;

namespace App.DeviceSetup
{
    /// <summary>
    /// Summary description for AppSettings.
    /// </summary>
    internal sealed class AppSettings
    {
        /// <summary>
        /// The same location as REGISTRY_BASE_PATH and BASE_PATH joined by a backslash, written as
        /// one string with the hive name first.
        /// </summary>
        internal const string REGISTRY_PATH =
          @"HKEY_CURRENT_USER\SOFTWARE\Custom\CeScannerAPI\App. settings";

        //constants being used at windows registry maintenance
        private const string REGISTRY_BASE_PATH = @"HKEY_CURRENT_USER";
        private const string BASE_PATH = @"SOFTWARE\Custom\CeScannerAPI\App. settings";
        internal const string SETTINGS_KEY = "Settings";

        private int m_settingValue;
        public int SettingValue
        {
            get {
                return m_settingValue;
            }

            set {
                m_settingValue = value;
            }
        }

        /// <summary>
        /// Every new instance starts at the default, so SettingValue reads as
        /// ScannerDefaults.BaseOffset before any Load.
        /// </summary>
        public AppSettings()
        {
            ResetDefaults();
        }

        /// <summary>
        /// Reset to default values
        /// </summary>
        public void ResetDefaults() { 
            SettingValue = ScannerDefaults.BaseOffset;
        }

        /// <summary>
        /// Load from the registry
        /// </summary>
        public void Load()
        {
            // Resetting first means a failed read below leaves the default, not a value kept from
            // an earlier Load or assignment.
            ResetDefaults();
            try
            {
                // An exception from the read or from the cast to int is swallowed by the empty
                // catch. Because the assignment never happens, SettingValue keeps the default.
                SettingValue = (int)IniSectionCollection.GetRegistryValue<string, object, string>(ScannerCardData.ScannerCardDataPoint.DecodePointString(5, 846030697, null), ScannerCardData.DecodeString(10, null, 46463355, 0), ScannerDefaults.BaseOffset, 478, 398);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stores configuration settings in the registry
        /// </summary>
        public void Save()
        {
            // The value is written as a DWORD, and nothing here catches an exception from the
            // write, so it reaches the caller.
            IniWriter.SetRegistryValue<string, object, string>(ScannerCardData.ScannerCardDataPoint.DecodePointString(0, 846030700, null), ScannerCardData.DecodeString(3, null, 46463359, 4), SettingValue, Microsoft.Win32.RegistryValueKind.DWord, '\u0007', 117);
        }

        /**
         * Get the list of subkeys
         * @param hive RegistryHive hive
         * @param path String sub key path
         * @return String[] key names
         */
        public static string[] ListSubKeyNames(RegistryHive hive, string path)
        {
            RegistryKey baseKey, loopKey = null;
            String rootPath, foundSubPath;
            int subPathIdx, i;
            String[] foundSubKeys;
            var ret = new System.Collections.Generic.List<string>();

            try
            {
                loopKey = null;
                // Find the base hive of the given path
                switch (hive)
                {
                    // Only these four hives are handled; any other RegistryHive leaves loopKey
                    // null when its subkey names are requested next.
                    case RegistryHive.CurrentUser:
                        loopKey = Nini.Ini.IniSection.OpenSubKey<string, Microsoft.Win32.RegistryKey>(Microsoft.Win32.Registry.CurrentUser, path, 1014, 'ε');
                        break;
                    case RegistryHive.LocalMachine:
                        loopKey = Nini.Ini.IniSection.OpenSubKey<string, Microsoft.Win32.RegistryKey>(Microsoft.Win32.Registry.LocalMachine, path, 19, 'P');
                        break;
                    case RegistryHive.ClassesRoot:
                        loopKey = Nini.Ini.IniSection.OpenSubKey<string, Microsoft.Win32.RegistryKey>(Microsoft.Win32.Registry.ClassesRoot, path, 367, 'Ĭ');
                        break;
                    case RegistryHive.Users:
                        loopKey = Nini.Ini.IniSection.OpenSubKey<string, Microsoft.Win32.RegistryKey>(Microsoft.Win32.Registry.Users, path, 936, 'ϫ');
                        break;
                }

                // Move loopKey to the key having the skeys
                foundSubKeys = Nini.Ini.IniWriter.GetSubKeyNames<Microsoft.Win32.RegistryKey>(loopKey, 'ǎ', 428);
                // Each child key is opened only long enough to read its key name, then closed.
                for (i = 0; i < foundSubKeys.Length; ++i)
                {
                    rootPath = foundSubKeys[i];
                    baseKey = Nini.Ini.IniSection.OpenSubKey<string, Microsoft.Win32.RegistryKey>(loopKey, rootPath, 833, '̂');

                    foundSubPath = IniSectionCollection.GetKeyName<Microsoft.Win32.RegistryKey>(baseKey, 105, 124);
                    baseKey.Close();
                    subPathIdx = ScannerCardData.IndexOfString<string, string>(foundSubPath, path, 946, 974);

                    // Where the key name contains path, e.g. name HKEY_CURRENT_USER\SOFTWARE\A\B
                    // with path SOFTWARE\A, the index is 18. Adding the path length 10 and 1 for
                    // the backslash gives 29, and Substring(29) yields B.
                    subPathIdx += IniWriter.GetStringLength<string>(path, 'ϣ', 954) + 1;
                    foundSubPath = foundSubPath.Substring(subPathIdx); // remove prepended path to have clean sub key
                    ret.Add(foundSubPath);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                // An exception ends the loop early, and the names gathered so far are still
                // returned; either way the parent key is closed here.
                if (loopKey != null)
                {
                    loopKey.Close();
                }
            }
            return ret.ToArray();
        }
    }
}
