/*
 * Plain settable holder for an archived item's message, email object, temp file path and Base64
 * text.
 */
namespace EmailArchive.Models
{
    public class ArchiveItem
    {
        public ArchiveItem() { }

        public string Message { get; set; }

        public object Email { get; set; }

        public string TempFilePath { get; set; }

        public string Base64 { get; set; }
    }
}
