/*
 * Two-valued result of checking a user: VALID or INVALID.
 */
namespace EmailArchive.Constants
{
    public enum UserValidationResult
    {
        VALID,
        INVALID
    }
}
