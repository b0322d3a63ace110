/*
 * Property names follow the OAuth 2.0 token response fields, so JSON maps onto them by name.
 */
namespace EmailArchive.Models.Auth
{
    public class KindeTokenResponse
    {
        public string access_token { get; set; }
        public string refresh_token { get; set; }
        public string id_token { get; set; }
        public int expires_in { get; set; }
        public string token_type { get; set; }
    }
}
