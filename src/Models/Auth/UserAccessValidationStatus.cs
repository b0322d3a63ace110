/*
 * Four outcomes of checking a user's access: valid, invalid, unauthorised or error.
 */
namespace EmailArchive.Models.Auth
{
    public enum UserAccessValidationStatus
    {
        Valid,
        Invalid,
        Unauthorised,
        Error
    }
}
