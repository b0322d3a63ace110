/*
 * Reads a whole file into memory and returns it as standard Base64 text.
 */
using System;
using System.IO;

namespace EmailArchive.Utils
{
    public static class FileUtil
    {
        public static string EncodeFileToBase64(string filePath)
        {
            return Convert.ToBase64String(File.ReadAllBytes(filePath));
        }
    }
}
