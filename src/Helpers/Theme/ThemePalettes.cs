/*
 * Defines the two fixed color sets, light and dark, used to style forms and controls. Each palette
 * is a ThemePalette built once, in a static readonly field, from hex strings through
 * ColorTranslator. The fields themselves cannot be reassigned. However, ThemePalette has public
 * setters, so code that changes a property alters the shared palette for everyone using it.
 */
using System.Drawing;

namespace EmailArchive.Helpers.Theme
{
    public static class ThemePalettes
    {
        /// <summary>
        /// White background with an indigo accent shared by the title text, border and list border.
        /// </summary>
        public static readonly ThemePalette Light = new ThemePalette
        {
            TitleText = ColorTranslator.FromHtml("#3f51b5"),
            Background = ColorTranslator.FromHtml("#FFFFFF"),
            Foreground = ColorTranslator.FromHtml("#333333"),
            ButtonText = ColorTranslator.FromHtml("#333333"),
            ButtonBackground = ColorTranslator.FromHtml("#ffffff"),
            ButtonBorder = ColorTranslator.FromHtml("#ffffff"),
            FooterBackground =ColorTranslator.FromHtml("#f3f3f3"),
            LinkText = ColorTranslator.FromHtml("#0066CC"),
            LabelText = ColorTranslator.FromHtml("#333333"),
            BorderColor = ColorTranslator.FromHtml("#3f51b5"),
            ListText = ColorTranslator.FromHtml("#333333"),
            ListValidationText = ColorTranslator.FromHtml("#c0392b"),
            ListBackground = ColorTranslator.FromHtml("#ffffff"),
            ListSelectedBackground = ColorTranslator.FromHtml("#e0e0e0"),
            ListBorder = ColorTranslator.FromHtml("#3f51b5"),
        };

        /// <summary>
        /// Dark gray background with a blue accent in the same three places as in the light
        /// palette.
        /// </summary>
        public static readonly ThemePalette Dark = new ThemePalette
        {
            TitleText = ColorTranslator.FromHtml("#1c92f6"),
            Background = ColorTranslator.FromHtml("#272727"),
            Foreground = ColorTranslator.FromHtml("#f3f2f1"),
            ButtonText = ColorTranslator.FromHtml("#f3f2f1"),
            ButtonBackground = ColorTranslator.FromHtml("#272727"),
            ButtonBorder = ColorTranslator.FromHtml("#a19f9d"),
            FooterBackground = ColorTranslator.FromHtml("#202020"),
            LinkText = ColorTranslator.FromHtml("#66B2FF"),
            LabelText = ColorTranslator.FromHtml("#f3f2f1"),
            BorderColor = ColorTranslator.FromHtml("#1c92f6"),
            ListText = ColorTranslator.FromHtml("#f3f2f1"),
            ListValidationText = ColorTranslator.FromHtml("#ffcccc"),
            ListBackground = ColorTranslator.FromHtml("#272727"),
            ListSelectedBackground = ColorTranslator.FromHtml("#4b4b4b"),
            ListBorder = ColorTranslator.FromHtml("#1c92f6"),
        };
    }

    /// <summary>
    /// A plain mutable holder for colors; any property left unset stays Color.Empty.
    /// </summary>
    public class ThemePalette
    {
        public Color TitleText { get; set; }
        public Color Background { get; set; }
        public Color Foreground { get; set; }
        public Color ButtonText { get; set; }
        public Color ButtonBackground { get; set; }
        public Color ButtonBorder { get; set; }
        public Color FooterBackground { get; set; }
        public Color LinkText { get; set; }
        public Color LabelText { get; set; }
        public Color BorderColor { get; set; }
        public Color ListText { get; set; }
        public Color ListValidationText { get; set; }
        public Color ListBackground { get; set; }
        public Color ListSelectedBackground { get; set; }
        public Color ListBorder { get; set; }
    }
}
