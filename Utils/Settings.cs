/*
 * Reads typed settings from the application config file, and reads and writes per-user registry
 * values under a fixed key below HKEY_CURRENT_USER, with one subkey per group. Each getter returns
 * the caller's default when the entry is absent and otherwise converts with Convert.ChangeType.
 */
using System;
using System.Configuration;
using Microsoft.Win32;

namespace Utils
{
    public static class Settings
    {
        public const string PROGRAM_GROUP = "Program";

        private const string REG_ROOT = "Software\\UltraDMM";

        public static T GetAppSetting<T>(string Name, T Default)
        {
            string value = ConfigurationManager.AppSettings[Name];
            if (value == null) return Default;
            return (T)Convert.ChangeType(value, typeof(T));
        }

        public static void SaveSetting(string Group, string Name, Object Value)
        {
            using RegistryKey root_key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
            using RegistryKey r_key = root_key.OpenSubKey(REG_ROOT, RegistryKeyPermissionCheck.ReadWriteSubTree) ?? root_key.CreateSubKey(REG_ROOT);
            // Opens the key for writing or creates it; if neither yields a key, the value is
            // silently not saved.
            if (r_key == null) return;
            using RegistryKey g_key = r_key.OpenSubKey(Group, RegistryKeyPermissionCheck.ReadWriteSubTree) ?? r_key.CreateSubKey(Group);
            if (g_key == null) return;
            g_key.SetValue(Name, Value);
        }

        public static T GetSetting<T>(string Group, string Name, T Default)
        {
            using RegistryKey root_key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32);
            using RegistryKey r_key = root_key.OpenSubKey(REG_ROOT);
            if (r_key == null) return Default;
            using RegistryKey g_key = r_key.OpenSubKey(Group);
            if (g_key == null) return Default;
            object Value = g_key.GetValue(Name);
            if (Value == null) return Default;
            // Conversion throws rather than returning Default when the stored value does not fit
            // T, e.g. "abc" read as int.
            return (T)Convert.ChangeType(Value, typeof(T));
        }
    }
}
