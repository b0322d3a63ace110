/*
 * Holds a numeric code, a message and a Body-typed payload.
 */
namespace EmailArchive.Models.Base
{
    public class Response
    {
        public int Code { get; set; }

        public string Message { get; set; }

        public Body Body { get; set; }
    }
}
