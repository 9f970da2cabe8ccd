/*
 * Checks that AppSettings round-trips through the current user's registry, where a value saved by
 * one instance is read back by a fresh one. It also checks that ListSubKeyNames returns bare child
 * names. Both tests delete their keys in finally, so a failed assertion leaves no tree behind.
 */
using App.DeviceSetup;
using Microsoft.Win32;
using Xunit;

namespace CeScannerAPI.Tests
{
    public class AppSettingsTests
    {
        [Fact]
        public void SavedValueIsLoadedByAnotherInstance()
        {
            try
            {
                var saved = new AppSettings();
                saved.SettingValue = 42;
                saved.Save();

                var loaded = new AppSettings();
                loaded.Load();
                Assert.Equal(42, loaded.SettingValue);
            }
            finally
            {
                // Passing false stops DeleteSubKeyTree from throwing when Save never created the
                // key.
                Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Custom\CeScannerAPI\App. settings", false);
            }
        }

        [Fact]
        public void SubKeyNamesAreListedWithoutTheirPath()
        {
            const string path = @"SOFTWARE\Custom\CeScannerAPI\Tests";
            try
            {
                Registry.CurrentUser.CreateSubKey(path + @"\alpha").Close();
                Registry.CurrentUser.CreateSubKey(path + @"\beta").Close();
                string[] names = AppSettings.ListSubKeyNames(RegistryHive.CurrentUser, path);
                System.Array.Sort(names);
                Assert.Equal(new[] { "alpha", "beta" }, names);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
        }
    }
}
