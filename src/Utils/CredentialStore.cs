/*
 * Saves the sign-in token bundle as JSON, encrypted with Windows DPAPI for the current user, in a
 * file in the roaming application-data folder under a folder named after the running assembly.
 * SaveTokens writes the whole bundle each time, GetStoredTokens reads and decrypts it, and
 * DeleteTokens removes it. The three methods share nothing but that path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using EmailArchive.Models.Auth;
using Newtonsoft.Json;

namespace EmailArchive.Utils
{
    /// <summary>
    /// Keeps the signed-in user's tokens in the user's application-data folder, protected for the
    /// current user.
    /// </summary>
    public static class CredentialStore
    {
        private static string TokenFilePath => Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            Assembly.GetExecutingAssembly().GetName().Name,
            "tokens.dat");

        /// <summary>
        /// Returns null when nothing is stored or the file cannot be read back.
        /// </summary>
        public static StoredTokenBundle GetStoredTokens()
        {
            if (!File.Exists(TokenFilePath))
                return null;

            try
            {
                // Unprotect throws for a file written under another Windows user or altered on
                // disk, and bad JSON throws too; both land in the catch and read as not signed in.
                byte[] json = ProtectedData.Unprotect(File.ReadAllBytes(TokenFilePath), null, DataProtectionScope.CurrentUser);
                return JsonConvert.DeserializeObject<StoredTokenBundle>(Encoding.UTF8.GetString(json));
            }
            catch (Exception ex)
            {
                Debug.WriteLine("[CredentialStore] Stored tokens unreadable: " + ex.Message);
                return null;
            }
        }

        public static void SaveTokens(StoredTokenBundle tokens)
        {
            byte[] json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(tokens));
            // CreateDirectory does nothing when the folder already exists, so the first save also
            // creates the folder.
            Directory.CreateDirectory(Path.GetDirectoryName(TokenFilePath));
            File.WriteAllBytes(TokenFilePath, ProtectedData.Protect(json, null, DataProtectionScope.CurrentUser));
        }

        public static void DeleteTokens()
        {
            if (File.Exists(TokenFilePath))
                File.Delete(TokenFilePath);
        }
    }
}
