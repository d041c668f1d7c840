/*
 * Reports whether the current user's registry holds any values under a fixed Google Apps Sync key,
 * and ShouldWarnAboutGoogleApps returns that check as is.
 */
using System;
using Microsoft.Win32;

namespace Business.Logic
{
    public class AppsChecker
    {
        private static string GoogleAppsRegistryKey = @"Software\Google\Google Apps Sync\InstallState";
        private static string ValueKey = "DoAgingPreviousValue3";

        public bool ShouldWarnAboutGoogleApps()
        {
			return RegKeyExists();
        }

        private bool RegKeyExists()
        {
            try
            {
                // If the key is absent, OpenSubKey returns null, reading ValueCount then throws,
                // and the catch turns that into false.
                using (var key = Registry.CurrentUser.OpenSubKey(GoogleAppsRegistryKey))
                    return key.ValueCount > 0 ;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
