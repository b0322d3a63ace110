/*
 * Wraps one status, which ArchiveHelper.GetUserAccessStatus sets to Valid, Invalid, Unauthorised
 * or Error.
 */
namespace EmailArchive.Models.Auth
{
    public class UserAccessValidationResult
    {
        public UserAccessValidationStatus Status { get; set; }
    }
}
