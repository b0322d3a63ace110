/*
 * Keeps access and refresh tokens together with the organisation name and the user's email and
 * display name.
 */
namespace EmailArchive.Models.Auth
{
    public class StoredTokenBundle
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public string OrgName { get; set; }
        public string UserEmail { get; set; }
        public string UserDisplayName { get; set; }
    }
}
