/*
 * Keeps JTTray's settings as string values under one per-user key, plus its entry in the Run key.
 * Every getter goes through GetValue, which turns a missing key or value into null instead of an
 * error. Every setter goes through SetValue, which creates the key if it is not there yet. The URL
 * prompt and the instance-info prompt write through these setters.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;

namespace JTTray
{
    /// <summary>
    /// JTTray's settings, kept under HKEY_CURRENT_USER\Software\ElraVik\JTTray, and its entry in the
    /// current user's Run key.
    /// </summary>
    public static class RegistryUtilities
    {
        private const string CONST_JTTRAY_KEY = @"Software\ElraVik\JTTray";
        private const string CONST_WINDOWS_RUN_KEY = @"Software\Microsoft\Windows\CurrentVersion\Run";
        private const string CONST_WINDOWS_RUN_VALUE = "JTTray";

        private const string CONST_JTHUB_URL_VALUE = "JTHubURL";
        private const string CONST_UNIQUE_TRAY_KEY_VALUE = "UniqueTrayKey";
        private const string CONST_COMPUTER_NAME_VALUE = "ComputerName";
        private const string CONST_HUB_URL_CHANGED_CHECK_MINUTES_VALUE = "HubURLChangedCheckMinutes";
        private const string CONST_TRAY_KEY_LOCKED_VALUE = "TrayKeyLocked";

        /// <summary>
        /// Used while the value is missing or not a positive number of minutes.
        /// </summary>
        private const int CONST_DEFAULT_HUB_URL_CHANGED_CHECK_MINUTES = 5;

        /// <summary>
        /// Null when the key or the value is absent. A non-string value is returned as its ToString
        /// text.
        /// </summary>
        public static string? GetJTHubURLValueFromRegistry()
        {
            return GetValue(CONST_JTTRAY_KEY, CONST_JTHUB_URL_VALUE)?.ToString();
        }

        public static void SetJTHubURLValueInRegistry(string hubURL)
        {
            SetValue(CONST_JTTRAY_KEY, CONST_JTHUB_URL_VALUE, hubURL);
        }

        public static string? GetUniqueTrayKeyValueFromRegistry()
        {
            return GetValue(CONST_JTTRAY_KEY, CONST_UNIQUE_TRAY_KEY_VALUE)?.ToString();
        }

        public static void SetUniqueTrayKeyValueInRegistry(string uniqueTrayKey)
        {
            SetValue(CONST_JTTRAY_KEY, CONST_UNIQUE_TRAY_KEY_VALUE, uniqueTrayKey);
        }

        public static string? GetComputerNameValueFromRegistry()
        {
            return GetValue(CONST_JTTRAY_KEY, CONST_COMPUTER_NAME_VALUE)?.ToString();
        }

        public static void SetComputerNameValueInRegistry(string computerName)
        {
            SetValue(CONST_JTTRAY_KEY, CONST_COMPUTER_NAME_VALUE, computerName);
        }

        /// <summary>
        /// Parses the value's text. "10", or a DWORD 10, gives 10. "0", "-3", "abc" or a missing
        /// value all fall back to 5.
        /// </summary>
        public static int GetHubURLChangedCheckMinutesValueFromRegistry()
        {
            int minutes;
            if (int.TryParse(GetValue(CONST_JTTRAY_KEY, CONST_HUB_URL_CHANGED_CHECK_MINUTES_VALUE)?.ToString(), out minutes) && minutes > 0)
            {
                return minutes;
            }
            return CONST_DEFAULT_HUB_URL_CHANGED_CHECK_MINUTES;
        }

        /// <summary>
        /// Only the value's presence counts. Any data, even "0" or an empty string, reads as
        /// locked.
        /// </summary>
        public static bool GetTrayKeyLockedFromRegistry()
        {
            return GetValue(CONST_JTTRAY_KEY, CONST_TRAY_KEY_LOCKED_VALUE) != null;
        }

        /// <summary>
        /// Null when JTTray is not registered to start at login.
        /// </summary>
        public static string? GetWindowsRunValueFromRegistry()
        {
            return GetValue(CONST_WINDOWS_RUN_KEY, CONST_WINDOWS_RUN_VALUE)?.ToString();
        }

        /// <summary>
        /// True stores the running executable's quoted path, so JTTray starts at login; false
        /// removes the value.
        /// </summary>
        public static void SetWindowsRunValueInRegistry(bool runAtLogin)
        {
            if (runAtLogin)
            {
                // The quotes keep a path that contains spaces as a single command.
                SetValue(CONST_WINDOWS_RUN_KEY, CONST_WINDOWS_RUN_VALUE, "\"" + Application.ExecutablePath + "\"");
                return;
            }

            // CreateSubKey opens the key writable, which DeleteValue needs. Passing false makes
            // deleting a value that is already absent do nothing.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(CONST_WINDOWS_RUN_KEY))
            {
                key.DeleteValue(CONST_WINDOWS_RUN_VALUE, false);
            }
        }

        private static object? GetValue(string keyPath, string valueName)
        {
            // OpenSubKey opens read-only and gives null for a missing key. The using block and the
            // null-conditional call both accept that null.
            using (RegistryKey? key = Registry.CurrentUser.OpenSubKey(keyPath))
            {
                return key?.GetValue(valueName);
            }
        }

        private static void SetValue(string keyPath, string valueName, string value)
        {
            // Creates any missing part of the path and opens it writable. A string value is stored
            // as a registry string.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(keyPath))
            {
                key.SetValue(valueName, value);
            }
        }
    }
}
