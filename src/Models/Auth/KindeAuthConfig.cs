/*
 * Holds the redirect URI, auth domain, client ID and audience used to configure sign-in.
 */
namespace EmailArchive.Models.Auth
{
    public class KindeAuthConfig
    {
        public string RedirectUri { get; set; }
        public string AuthDomain { get; set; }
        public string ClientId { get; set; }
        public string Audience { get; set; }
    }
}
