/*
 * Empty base type; each request body derives from it, so Request.Body can hold any of them.
 */
namespace EmailArchive.Models.Base
{
    public class Body
    {
    }
}
