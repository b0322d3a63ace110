/*
 * Adds no fields; it gives the user-validation call a typed, empty body.
 */
using EmailArchive.Models.Base;

namespace EmailArchive.Models.RequestBodies
{
    internal class GetValidUserRequestBody : Body
    {
    }
}
