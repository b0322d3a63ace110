/*
 * Integer Office theme codes; ThemedListBoxWithBorder treats DARKGREY and BLACK as dark.
 */
namespace EmailArchive.Models
{
    static class OfficeThemes
    {
        public const int COLORFUL = 0;
        public const int DARKGREY = 3;
        public const int BLACK = 4;
        public const int WHITE = 5;
    }
}
