/*
 * Wraps one integer code behind a property with an explicit backing field.
 */
namespace EmailArchive.Models
{
    internal class OutlookTheme
    {
        private int code;

        public int Code { get => code; set => code = value; }
    }
}
