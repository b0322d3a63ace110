/*
 * Success defaults to true, so code reporting failure must set it to false.
 */
namespace EmailArchive.Models.Base
{
    public class OperationResult
    {
        public bool Success { get; set; } = true;

        public string Message { get; set; }

        public object Result { get; set; }
    }
}
