/*
 * Renders the HTML page that the browser shows after the sign-in redirect. A template embedded in
 * the assembly is read once and cached. Build fills the template's {{HEADING}}, {{DETAIL}} and
 * {{ICON}} placeholders: it HTML-encodes the two caller texts and inserts one of two inline SVG
 * icons as raw markup.
 */
using EmailArchive.Properties;
using System.IO;
using System.Reflection;
using System.Web;

namespace EmailArchive.Helpers.Auth
{
    internal static class AuthCallbackPage
    {
        /// <summary>
        /// Null until the first GetTemplate call, which stores the template for every later Build.
        /// </summary>
        static string _template;

        /// <summary>
        /// Inserted into the page without encoding, so this string must stay well-formed SVG
        /// markup.
        /// </summary>
        const string SuccessSvg = @"<svg class=""icon success"" width=""64"" height=""64"" viewBox=""0 0 24 24"" role=""img"" aria-label=""Success"">
                <!-- Circle is static from the start -->
                <circle cx=""12"" cy=""12"" r=""10"" fill=""none"" stroke=""#16a34a"" stroke-width=""2""/>
                <!-- Checkmark animates along the path -->
                <path class=""check"" d=""M7 12l3 3 7-7"" pathLength=""100""
                      fill=""none"" stroke=""#16a34a"" stroke-width=""2""
                      stroke-linecap=""round"" stroke-linejoin=""round""/>
             </svg>";

        /// <summary>
        /// Chosen whenever isSuccess is false: an exclamation mark drawn inside an amber circle.
        /// </summary>
        const string WarnSvg = @"<svg class=""icon warn"" width=""64"" height=""64"" viewBox=""0 0 24 24"" role=""img"" aria-label=""Warning"">
                <circle cx=""12"" cy=""12"" r=""10"" fill=""none"" stroke=""#b45309"" stroke-width=""2""/>
                <path d=""M12 7v6M12 17.5h.01"" fill=""none"" stroke=""#b45309"" stroke-width=""2"" stroke-linecap=""round""/>
            </svg>";

        /// <summary>
        /// Must match the embedded file's manifest name exactly. Otherwise
        /// GetManifestResourceStream returns null and the StreamReader constructor throws.
        /// </summary>
        const string ResourceName = "EmailArchive.Resources.HTML.CallbackPage.html";

        private static string GetTemplate()
        {
            if (_template != null) return _template;

            var asm = Assembly.GetExecutingAssembly();
            using (var s = asm.GetManifestResourceStream(ResourceName))
            using (var sr = new StreamReader(s))
            {
                _template = sr.ReadToEnd();
                return _template;
            }
        }

        /// <summary>
        ///  Build custom HTML response page for auth callback.
        /// </summary>
        public static string Build(bool isSuccess, string heading, string detail)
        {
            // Load template and replace placeholders with escaped content.
            var template = GetTemplate();
            // Encoding the texts means a detail containing, for example, "<b>" shows up as literal
            // text and not as markup.
            var safeHeading = HttpUtility.HtmlEncode(heading);
            var safeDetail = HttpUtility.HtmlEncode(detail);
            var iconSvg = isSuccess ? SuccessSvg : WarnSvg;

            // Every occurrence of each placeholder is replaced, and a placeholder missing from the
            // template is silently skipped.
            return template
                .Replace("{{HEADING}}", safeHeading)
                .Replace("{{DETAIL}}", safeDetail)
                .Replace("{{ICON}}", iconSvg);
        }
    }
}
