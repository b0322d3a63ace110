/*
 * MAPI property tag URIs for reading an address entry's SMTP address and display name as Unicode
 * strings.
 */
namespace EmailArchive.Constants
{
    public static class MapiProperties
    {
        public const string PR_SMTP_ADDRESS_W = "http://schemas.microsoft.com/mapi/proptag/0x39FE001F";
        public const string PR_DISPLAY_NAME_W = "http://schemas.microsoft.com/mapi/proptag/0x3001001F";
    }
}
