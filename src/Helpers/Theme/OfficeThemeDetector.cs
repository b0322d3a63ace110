/*
 * Reads the Office UI theme code from the current user's registry. The major version comes from
 * the CurVer value of the Outlook ProgID, and it is used to build the path
 * Software\Microsoft\Office\<version>\Common. The "UI Theme" value under that key becomes the Code
 * of the returned OutlookTheme, and a missing key or value yields 0.
 */
using System;
using System.Globalization;
using EmailArchive.Models;
using Microsoft.Win32;

namespace EmailArchive.Helpers.Theme
{
    static class OfficeThemeDetector
    {
        public static OutlookTheme GetAddinsTheme()
        {
            OutlookTheme outlookTheme = new OutlookTheme()
            {
                Code = GetRegistryOfficeTheme()
            };

            return outlookTheme;
        }

        private static int GetRegistryOfficeTheme()
        {
            // "F1" with the invariant culture turns 16 into "16.0", whatever the regional settings
            // are.
            string officeVersion = GetOfficeVersion().ToString("F1", CultureInfo.InvariantCulture);
            var officeThemeRegistryKey = System.String.Format(
                    @"{0}{1}{2}",
                    @"Software\Microsoft\Office\",
                    officeVersion,
                    @"\Common");
            using (RegistryKey registryCommonKey = Registry.CurrentUser.OpenSubKey(officeThemeRegistryKey))
            {
                // GetValue returns 0 when the value is absent, and a missing key makes the
                // expression null, which Convert.ToInt32 also turns into 0.
                var codeValue = Convert.ToInt32(registryCommonKey?.GetValue("UI Theme", 0));
                return codeValue;
            }
        }

        private static int GetOfficeVersion() {
            try
            {
                // Open the Version Key of Outlook in Registry to get the Outlook Version installed
                string version;
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"Outlook.Application\\CurVer"))
                {
                    // Get the version number corresponsing to ProgID key value
                    version = key.GetValue("").ToString();
                }
                // Get the Major Version
                string officeMajorVersion = version.Split('.')[version.Split('.').GetUpperBound(0)];
                // Return the Major Version
                return int.Parse(officeMajorVersion);
            }
            catch (Exception e)
            {
                // Any failure, such as a missing key or a segment that is not a number, returns 0,
                // so the theme lookup then searches the path for "0.0".
                Console.WriteLine(e.Message);
                return 0;
            }
        }
    }
}
