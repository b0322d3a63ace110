using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using EmailArchive.Constants;
using EmailArchive.Models.Auth;
using EmailArchive.Properties;
using EmailArchive.Utils;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EmailArchive.Helpers.Auth
{
    /// <summary>
    /// Signs the user in through the Kinde authorization code flow with PKCE, and keeps the stored
    /// session usable by refreshing its access token.
    /// </summary>
    internal static class AuthHelper
    {
        private static readonly TimeSpan SignInTimeout = TimeSpan.FromMinutes(5);

        /// <summary>
        /// Set when the archive service rejected the stored token, so the session is not resumed
        /// until the user signs in again.
        /// </summary>
        public static bool TokenInvalidatedAsUnauthorised { get; set; }

        /// <summary>
        /// True when stored tokens can be used now or refreshed, and were not rejected.
        /// </summary>
        public static bool CanResumeSession
        {
            get
            {
                var tokens = CredentialStore.GetStoredTokens();
                return !TokenInvalidatedAsUnauthorised && tokens != null
                    && (!IsExpired(tokens.AccessToken) || !string.IsNullOrEmpty(tokens.RefreshToken));
            }
        }

        /// <summary>
        /// Asks the user first; No ends it. Returns whether the user is signed in afterwards.
        /// </summary>
        public static async Task<bool> ShowSignInPromptAndLoginAsync()
        {
            if (MessageBoxHelper.ShowSignInPrompt() != DialogResult.Yes)
                return false;

            return await LoginAsync();
        }

        /// <summary>
        /// Opens the browser at the sign-in service and waits for its redirect on the local
        /// listener, then exchanges the code for tokens and stores them.
        /// </summary>
        public static async Task<bool> LoginAsync()
        {
            var config = GetAuthConfig();
            if (config == null)
            {
                MessageBoxHelper.ShowMissingAuthenticationSettings();
                return false;
            }

            try
            {
                using (var listener = new AuthCallbackListener(config.RedirectUri))
                using (var cancellation = new CancellationTokenSource(SignInTimeout))
                {
                    string state = RandomUrlSafeString();
                    string codeVerifier = RandomUrlSafeString();
                    string codeChallenge;
                    using (var sha256 = SHA256.Create())
                    {
                        codeChallenge = Base64UrlEncode(sha256.ComputeHash(Encoding.ASCII.GetBytes(codeVerifier)));
                    }

                    OpenBrowser($"{config.AuthDomain.TrimEnd('/')}/oauth2/auth?response_type=code" +
                        $"&client_id={Uri.EscapeDataString(config.ClientId)}" +
                        $"&redirect_uri={Uri.EscapeDataString(config.RedirectUri)}" +
                        $"&audience={Uri.EscapeDataString(config.Audience)}" +
                        $"&scope={Uri.EscapeDataString("openid profile email offline")}" +
                        $"&state={state}&code_challenge={codeChallenge}&code_challenge_method=S256");

                    // A closed browser never calls back; the wait then ends quietly as a cancel.
                    var context = await listener.WaitForCallbackAsync(cancellation.Token);
                    if (context == null)
                        return false;

                    string code = context.Request.QueryString["code"];
                    bool isCallbackValid = context.Request.QueryString["state"] == state && !string.IsNullOrEmpty(code);
                    WriteCallbackPage(context.Response, isCallbackValid);
                    if (!isCallbackValid)
                        throw new InvalidOperationException($"Sign-in callback rejected: {context.Request.QueryString["error"] ?? "state mismatch"}");

                    var tokenResponse = await RequestTokensAsync(config, new Dictionary<string, string>
                    {
                        { "grant_type", "authorization_code" },
                        { "code", code },
                        { "code_verifier", codeVerifier },
                        { "redirect_uri", config.RedirectUri },
                        { "client_id", config.ClientId }
                    });
                    CredentialStore.SaveTokens(ToBundle(tokenResponse));
                    TokenInvalidatedAsUnauthorised = false;
                    return true;
                }
            }
            catch (ListenerUnavailableException ex)
            {
                Debug.WriteLine("[AuthHelper] " + ex.Message);
                MessageBoxHelper.ShowHttpPortInUse(ErrorMessages.HttpPortInUse, $"{Settings.Default.ApplicationName} - Sign-in");
            }
            catch (Exception ex)
            {
                Debug.WriteLine("[AuthHelper] Sign-in failed: " + ex);
                MessageBoxHelper.ShowUnexpectedErrorDuringSigninMessage(ErrorMessages.UnexpectedErrorDuringSigninMessage, $"{Settings.Default.ApplicationName} - Sign-in");
            }
            return false;
        }

        /// <summary>
        /// Returns the stored access token while it has not expired, else refreshes it with the
        /// refresh token and stores the new tokens. Null when there is none or the refresh fails.
        /// </summary>
        public static async Task<string> GetAccessTokenIfValidOrRefreshAsync()
        {
            var tokens = CredentialStore.GetStoredTokens();
            if (tokens == null)
                return null;
            if (!IsExpired(tokens.AccessToken))
                return tokens.AccessToken;

            var config = GetAuthConfig();
            if (config == null || string.IsNullOrEmpty(tokens.RefreshToken))
                return null;

            try
            {
                var tokenResponse = await RequestTokensAsync(config, new Dictionary<string, string>
                {
                    { "grant_type", "refresh_token" },
                    { "refresh_token", tokens.RefreshToken },
                    { "client_id", config.ClientId }
                });
                var refreshed = ToBundle(tokenResponse);
                CredentialStore.SaveTokens(refreshed);
                return refreshed.AccessToken;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("[AuthHelper] Token refresh failed: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Opens a web page in the user's browser.
        /// </summary>
        internal static void OpenBrowser(string url)
        {
            try
            {
                Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
            }
            catch (System.ComponentModel.Win32Exception)
            {
                // Platforms without a shell handler for URLs open them through xdg-open.
                Process.Start("xdg-open", url);
            }
        }

        private static KindeAuthConfig GetAuthConfig()
        {
            var config = new KindeAuthConfig
            {
                RedirectUri = Settings.Default.KindeRedirectUri,
                AuthDomain = Settings.Default.KindeDomain,
                ClientId = Settings.Default.KindeClientId,
                Audience = Settings.Default.KindeAudience
            };

            return string.IsNullOrWhiteSpace(config.RedirectUri) || string.IsNullOrWhiteSpace(config.AuthDomain)
                || string.IsNullOrWhiteSpace(config.ClientId) || string.IsNullOrWhiteSpace(config.Audience)
                ? null
                : config;
        }

        private static async Task<KindeTokenResponse> RequestTokensAsync(KindeAuthConfig config, Dictionary<string, string> form)
        {
            using (var client = new HttpClient())
            using (var response = await client.PostAsync($"{config.AuthDomain.TrimEnd('/')}/oauth2/token", new FormUrlEncodedContent(form)))
            {
                string body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException($"Token request failed ({(int)response.StatusCode}): {body}");

                return JsonConvert.DeserializeObject<KindeTokenResponse>(body);
            }
        }

        /// <summary>
        /// The user's email and name come from the ID token, the organisation from the access token.
        /// </summary>
        private static StoredTokenBundle ToBundle(KindeTokenResponse tokenResponse)
        {
            var idClaims = ReadClaims(tokenResponse.id_token);
            var accessClaims = ReadClaims(tokenResponse.access_token);
            return new StoredTokenBundle
            {
                AccessToken = tokenResponse.access_token,
                RefreshToken = tokenResponse.refresh_token,
                UserEmail = idClaims?["email"]?.ToString(),
                UserDisplayName = idClaims?["name"]?.ToString(),
                OrgName = accessClaims?["org_name"]?.ToString()
            };
        }

        private static void WriteCallbackPage(HttpListenerResponse response, bool isSuccess)
        {
            string page = isSuccess
                ? AuthCallbackPage.Build(true, "You're signed in", $"You can close this window and return to {Settings.Default.ApplicationName} in Outlook.")
                : AuthCallbackPage.Build(false, "Sign-in was not completed", "Please close this window and try again from Outlook.");
            byte[] buffer = Encoding.UTF8.GetBytes(page);
            response.ContentType = "text/html; charset=utf-8";
            response.ContentLength64 = buffer.Length;
            response.OutputStream.Write(buffer, 0, buffer.Length);
            response.OutputStream.Close();
        }

        /// <summary>
        /// A token whose expiry cannot be read counts as expired.
        /// </summary>
        private static bool IsExpired(string jwt)
        {
            long? exp = ReadClaims(jwt)?["exp"]?.Value<long>();
            return exp == null || DateTimeOffset.FromUnixTimeSeconds(exp.Value) <= DateTimeOffset.UtcNow;
        }

        /// <summary>
        /// Reads the payload of a JWT without checking its signature; the service checks it.
        /// </summary>
        private static JObject ReadClaims(string jwt)
        {
            try
            {
                string payload = jwt.Split('.')[1].Replace('-', '+').Replace('_', '/');
                payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
                return JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string RandomUrlSafeString()
        {
            byte[] bytes = new byte[32];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return Base64UrlEncode(bytes);
        }

        private static string Base64UrlEncode(byte[] bytes)
        {
            return Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');
        }
    }
}
