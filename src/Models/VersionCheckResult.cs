/*
 * Groups a compatibility flag, a message and a download URL; the constructor sets all three, and
 * the public setters still allow later changes.
 */
namespace EmailArchive.Models
{
    public class VersionCheckResult
    {
        public bool IsCompatible { get; set; }
        public string Message { get; set; }
        public string DownloadUrl { get; set; }

        public VersionCheckResult(bool isCompatible, string message, string downloadUrl)
        {
            IsCompatible = isCompatible;
            Message = message;
            DownloadUrl = downloadUrl;
        }
    }
}
