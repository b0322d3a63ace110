/*
 * Returns one of four fixed tips at random, each naming the application from settings.
 */
using EmailArchive.Properties;
using System;

namespace EmailArchive.Helpers
{
    public static class HelpTextGenerator
    {
        /// <summary>
        /// Declared before helpTexts because static initializers run in text order; it is read
        /// once, so later setting changes are not seen.
        /// </summary>
        private static readonly string applicationName = Settings.Default.ApplicationName;
        static string[] helpTexts = new string[]{
            $"Emails are instantly available after archiving from {applicationName}'s Email Archive page.",
            $"Use the Advanced Search on {applicationName}'s Email Archive to granularly find emails.",
            $"Find an email within a date range by using the Advanced Search feature on {applicationName}.",
            $"When finding emails in {applicationName}, searching by job number will also find related enquiry number emails."
        };
        public static string generateHelpText()
        {
            Random random = new Random();
            // The upper bound is exclusive, so with four tips the index is 0 to 3.
            int index = random.Next(0, helpTexts.Length);
            return helpTexts[index];
        }
    }
}
