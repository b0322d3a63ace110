// Stand-in for the archive service and the sign-in service (Kinde-style OAuth),
// used only on development/test machines. Never deploy this.
//
// One loopback HTTP program: /api/... is the archive service, /oauth2/... the sign-in service.
// Everything is computed from the data files, the command line and the requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Services
{
    class Project { public string Number, Description, Enquiry; }
    class User { public string Email, Name, Org; }
    class Grant { public string Email, Audience, Challenge, RedirectUri; }

    static class Program
    {
        static int port = 7071, lifetime = 3600;
        static string dataDir, storeDir = "archive-store", signInUser, clientId = "email-archive-addin";
        static string minVersion = "1.0.0.0", message = "A newer version of the add-in is required. Please download and install it.", downloadUrl;
        static List<Project> projects = new List<Project>();
        static Dictionary<string, User> users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// A fresh random key is made on each start, so access tokens issued before a restart no
        /// longer verify here, unlike a real sign-in service, whose keys outlive a restart.
        /// </summary>
        static readonly byte[] signingKey = RandomBytes(32);
        /// <summary>
        /// Codes and refresh tokens live only in memory and carry no expiry. OAuth 2.0 expects
        /// authorization codes to be short-lived. All of them are lost when the process stops.
        /// </summary>
        static readonly Dictionary<string, Grant> codes = new Dictionary<string, Grant>();
        static readonly Dictionary<string, Grant> refreshTokens = new Dictionary<string, Grant>();
        static readonly object gate = new object();

        static int Main(string[] args)
        {
            try { ParseArgs(args); }
            catch (Exception e) { Console.Error.WriteLine("bad arguments: " + e.Message); return 2; }

            foreach (var f in ReadData("projects.txt"))
                projects.Add(new Project { Number = f[0], Description = f.ElementAtOrDefault(1) ?? "", Enquiry = f.ElementAtOrDefault(2) ?? "" });
            foreach (var f in ReadData("users.txt"))
                users[f[0]] = new User { Email = f[0], Name = f.ElementAtOrDefault(1) ?? "", Org = f.ElementAtOrDefault(2) ?? "" };
            signInUser = signInUser ?? ReadData("users.txt").Select(f => f[0]).FirstOrDefault() ?? "user@example.com";
            downloadUrl = downloadUrl ?? $"http://127.0.0.1:{port}/download";
            storeDir = Path.GetFullPath(storeDir);

            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Log($"listening on http://127.0.0.1:{port}/ (data {dataDir}, store {storeDir}, user {signInUser})");
            while (true)
            {
                var ctx = listener.GetContext();
                Task.Run(() => Handle(ctx));
            }
        }

        static void ParseArgs(string[] args)
        {
            for (int i = 0; i < args.Length; i++)
            {
                string value = i + 1 < args.Length ? args[i + 1] : throw new ArgumentException("missing value for " + args[i]);
                switch (args[i++])
                {
                    case "--port": port = int.Parse(value); break;
                    case "--data": dataDir = value; break;
                    case "--store": storeDir = value; break;
                    case "--user": signInUser = value; break;
                    case "--token-lifetime": lifetime = int.Parse(value); break;
                    case "--min-version": minVersion = value; break;
                    case "--client-id": clientId = value; break;
                    case "--message": message = value; break;
                    case "--download-url": downloadUrl = value; break;
                    default: throw new ArgumentException("unknown option " + args[i - 1]);
                }
            }
            // Default: the data folder of the project, three levels above bin/<config>/net48/.
            dataDir = Path.GetFullPath(dataDir ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "..", "data"));
        }

        // Pipe-separated lines, '#' comments and blank lines skipped.
        static IEnumerable<string[]> ReadData(string name) =>
            File.ReadAllLines(Path.Combine(dataDir, name))
                .Select(l => l.Trim())
                .Where(l => l.Length > 0 && !l.StartsWith("#"))
                .Select(l => l.Split('|').Select(p => p.Trim()).ToArray());

        static void Handle(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            string path = req.Url.AbsolutePath, note = "";
            try
            {
                if (path == "/api/GetMinRequiredVersion" && req.HttpMethod == "GET")
                    Json(ctx, 200, new JObject { ["minVersion"] = minVersion, ["message"] = message, ["downloadUrl"] = downloadUrl });
                else if (path.StartsWith("/api/") && IsApiRoute(path, req.HttpMethod))
                    Api(ctx, path);
                else if (path == "/oauth2/auth" && req.HttpMethod == "GET")
                    Authorize(ctx);
                else if (path == "/oauth2/token" && req.HttpMethod == "POST")
                    note = Token(ctx);
                else
                    Json(ctx, 404, new JObject { ["error"] = "not found" });
            }
            catch (Exception e)
            {
                note = "error: " + e.Message;
                try { Json(ctx, 500, new JObject { ["error"] = "server_error" }); } catch { }
            }
            Log($"{req.HttpMethod} {path}{(note == "" ? "" : " " + note)}");
        }

        static bool IsApiRoute(string path, string method) =>
            (method == "GET" && (path == "/api/GetValidUser" || path == "/api/GetProjectNumber"))
            || (method == "POST" && path == "/api/PostEmail");

        // ---------------- archive service ----------------

        static void Api(HttpListenerContext ctx, string path)
        {
            var claims = VerifyToken(BearerToken(ctx.Request));
            if (claims == null)
            {
                Wrapped(ctx, new JObject { ["isAccepted"] = "Unauthorized", ["error"] = "User verification failed." });
                return;
            }
            var query = ParseForm(ctx.Request.Url.Query.TrimStart('?'));
            if (path == "/api/GetValidUser")
                Wrapped(ctx, new JObject { ["isAccepted"] = users.ContainsKey((string)claims["email"] ?? "") ? "Accept" : "Deny" });
            else if (path == "/api/GetProjectNumber")
                Wrapped(ctx, new JObject { ["result"] = SearchProjects(query) });
            else
                Wrapped(ctx, PostEmail(ReadBody(ctx.Request)));
        }

        // Upper case, no spaces, leading zeros of each digit run dropped ("E05012" -> "E5012").
        static string Normalize(string s) =>
            Regex.Replace((s ?? "").Replace(" ", "").ToUpperInvariant(), @"(?<!\d)0+(?=\d)", "");

        static JArray SearchProjects(Dictionary<string, string> query)
        {
            query.TryGetValue("projectNumber", out var text);
            if (!query.TryGetValue("limit", out var l) || !int.TryParse(l, out var limit) || limit < 0) limit = 3;
            string wanted = Normalize(text);
            bool isEnquiry = Regex.IsMatch(wanted, @"^E\d+$");
            var hits = projects.Where(p => Normalize(p.Number).Contains(wanted)
                                           || (isEnquiry && Normalize(p.Enquiry) == wanted));
            return new JArray(hits.Take(limit).Select(p =>
                new JObject { ["projectNumber"] = p.Number, ["projectDescription"] = p.Description }));
        }

        static JToken PostEmail(string body)
        {
            var fail = new JObject { ["result"] = "Fail" };
            JObject json;
            try { json = JObject.Parse(body); } catch (JsonException) { return fail; }
            var numbers = (json["projectNumbers"] as JArray)?.Select(t => (string)t).ToList() ?? new List<string>();
            var emails = (json["emails"] as JArray)?.Select(t => (string)t).ToList() ?? new List<string>();

            // Map each requested number onto the number as written in projects.txt.
            var filed = numbers.Select(n => projects.FirstOrDefault(p => Normalize(p.Number) == Normalize(n))?.Number).ToList();
            var missing = numbers.Where((n, i) => filed[i] == null).ToList();
            if (missing.Count > 0)
                return new JObject { ["result"] = "Invalid", ["message"] = $"Project number(s) {string.Join(", ", missing)} could not be found." };
            if (numbers.Count == 0 || emails.Count == 0) return fail;

            var decoded = new List<byte[]>();
            foreach (var e in emails)
            {
                try { decoded.Add(Convert.FromBase64String(e ?? "")); }
                catch (FormatException) { return fail; }
            }
            foreach (var number in filed.Distinct())
            {
                string dir = Path.Combine(storeDir, number);
                Directory.CreateDirectory(dir);
                foreach (var bytes in decoded)
                    File.WriteAllBytes(Path.Combine(dir, Guid.NewGuid() + ".msg"), bytes);
            }
            return new JObject { ["result"] = new JArray(filed.Distinct()) };
        }

        // ---------------- sign-in service ----------------

        static void Authorize(HttpListenerContext ctx)
        {
            var q = ParseForm(ctx.Request.Url.Query.TrimStart('?'));
            string Get(string k) => q.TryGetValue(k, out var v) ? v : "";
            string redirectUri = Get("redirect_uri"), state = Get("state"), challenge = Get("code_challenge");
            if (redirectUri == "")
            {
                Json(ctx, 400, new JObject { ["error"] = "invalid_request", ["error_description"] = "redirect_uri is required" });
                return;
            }
            // An absent code_challenge_method is taken as S256, because Token always hashes the
            // verifier with SHA-256. PKCE itself treats an absent method as plain.
            bool ok = Get("client_id") == clientId && challenge != "" && Get("response_type") == "code"
                      && (Get("code_challenge_method") == "" || Get("code_challenge_method") == "S256");
            var reply = new Dictionary<string, string>();
            if (ok)
            {
                // The code is issued at once for the user given by --user or the first line of
                // users.txt. No sign-in or consent page is shown, whereas a real authorization
                // endpoint first authenticates the user.
                string code = RandomString();
                lock (gate) codes[code] = new Grant { Email = signInUser, Audience = Get("audience"), Challenge = challenge, RedirectUri = redirectUri };
                reply["code"] = code;
            }
            else reply["error"] = "invalid_request";
            reply["state"] = state;
            string sep = redirectUri.Contains("?") ? "&" : "?";
            ctx.Response.Redirect(redirectUri + sep + string.Join("&", reply.Select(kv => kv.Key + "=" + Uri.EscapeDataString(kv.Value))));
            ctx.Response.Close();
        }

        // Returns the note for the log line.
        static string Token(HttpListenerContext ctx)
        {
            var form = ParseForm(ReadBody(ctx.Request));
            string Get(string k) => form.TryGetValue(k, out var v) ? v : "";
            string grantType = Get("grant_type");
            Grant grant = null;
            lock (gate)
            {
                // client_id is not read at the token endpoint, though OAuth 2.0 requires a public
                // client to send it with an authorization_code grant.
                if (grantType == "authorization_code" && codes.TryGetValue(Get("code"), out var g))
                {
                    codes.Remove(Get("code")); // one attempt per code, successful or not
                    if (g.RedirectUri == Get("redirect_uri") && Base64Url(Sha256(Encoding.ASCII.GetBytes(Get("code_verifier")))) == g.Challenge)
                        grant = g;
                }
                else if (grantType == "refresh_token" && refreshTokens.TryGetValue(Get("refresh_token"), out var r))
                {
                    refreshTokens.Remove(Get("refresh_token")); // rotation: old token consumed
                    grant = r;
                }
            }
            string note = "grant_type=" + grantType;
            if (grant == null)
            {
                Json(ctx, 400, new JObject { ["error"] = "invalid_grant" });
                return note + " -> invalid_grant";
            }
            string refresh = RandomString();
            lock (gate) refreshTokens[refresh] = new Grant { Email = grant.Email, Audience = grant.Audience };
            string jwt = MakeJwt(grant.Email, grant.Audience);
            // The same JWT serves as both access token and ID token. It has no iss claim, which
            // OpenID Connect requires in an ID token.
            Json(ctx, 200, new JObject
            {
                ["access_token"] = jwt, ["refresh_token"] = refresh, ["id_token"] = jwt,
                ["expires_in"] = lifetime, ["token_type"] = "bearer"
            });
            return note + " -> " + grant.Email;
        }

        static string MakeJwt(string email, string audience)
        {
            users.TryGetValue(email, out var u);
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            var payload = new JObject
            {
                ["sub"] = email, ["email"] = email,
                ["name"] = u?.Name ?? email.Split('@')[0], ["org_name"] = u?.Org ?? "",
                ["iat"] = now, ["exp"] = now + lifetime, ["aud"] = audience ?? ""
            };
            string head = Base64Url(Encoding.UTF8.GetBytes("{\"alg\":\"HS256\",\"typ\":\"JWT\"}"));
            string body = Base64Url(Encoding.UTF8.GetBytes(payload.ToString(Formatting.None)));
            return head + "." + body + "." + Sign(head + "." + body);
        }

        // Claims of a token this process signed and that has not expired; null otherwise.
        static JObject VerifyToken(string token)
        {
            var parts = (token ?? "").Split('.');
            if (parts.Length != 3) return null;
            byte[] expected = Encoding.ASCII.GetBytes(Sign(parts[0] + "." + parts[1]));
            byte[] actual = Encoding.ASCII.GetBytes(parts[2]);
            if (expected.Length != actual.Length) return null;
            int diff = 0;
            for (int i = 0; i < expected.Length; i++) diff |= expected[i] ^ actual[i];
            if (diff != 0) return null;
            try
            {
                var claims = JObject.Parse(Encoding.UTF8.GetString(FromBase64Url(parts[1])));
                return (long?)claims["exp"] > DateTimeOffset.UtcNow.ToUnixTimeSeconds() ? claims : null;
            }
            catch (Exception) { return null; }
        }

        static string Sign(string data)
        {
            using (var h = new HMACSHA256(signingKey)) return Base64Url(h.ComputeHash(Encoding.ASCII.GetBytes(data)));
        }

        // ---------------- helpers ----------------

        static string BearerToken(HttpListenerRequest req)
        {
            string h = req.Headers["Authorization"] ?? "";
            return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? h.Substring(7).Trim() : null;
        }

        // Parses "a=1&b=2" (query string or form body); empty pieces such as a leading '&' are skipped.
        static Dictionary<string, string> ParseForm(string s)
        {
            var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var piece in (s ?? "").Split('&').Where(p => p.Length > 0))
            {
                int eq = piece.IndexOf('=');
                string key = WebUtility.UrlDecode(eq < 0 ? piece : piece.Substring(0, eq));
                result[key] = eq < 0 ? "" : WebUtility.UrlDecode(piece.Substring(eq + 1));
            }
            return result;
        }

        static string ReadBody(HttpListenerRequest req)
        {
            using (var r = new StreamReader(req.InputStream, req.ContentEncoding ?? Encoding.UTF8)) return r.ReadToEnd();
        }

        static void Wrapped(HttpListenerContext ctx, JToken response) => Json(ctx, 200, new JObject { ["response"] = response });

        static void Json(HttpListenerContext ctx, int status, JToken body)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(body.ToString(Formatting.None));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        static void Log(string line)
        {
            lock (gate) { Console.Out.WriteLine(line); Console.Out.Flush(); }
        }

        static byte[] RandomBytes(int n)
        {
            var b = new byte[n];
            using (var rng = RandomNumberGenerator.Create()) rng.GetBytes(b);
            return b;
        }

        static string RandomString() => Base64Url(RandomBytes(32));

        static byte[] Sha256(byte[] data) { using (var s = SHA256.Create()) return s.ComputeHash(data); }

        static string Base64Url(byte[] b) => Convert.ToBase64String(b).TrimEnd('=').Replace('+', '-').Replace('/', '_');

        static byte[] FromBase64Url(string s)
        {
            s = s.Replace('-', '+').Replace('_', '/');
            return Convert.FromBase64String(s + new string('=', (4 - s.Length % 4) % 4));
        }
    }
}
