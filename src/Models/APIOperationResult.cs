using EmailArchive.Models.Base;

namespace EmailArchive.Models
{
    /// <summary>
    /// Operation result that also carries the parsed API payload; callers expect a JObject in
    /// Response.
    /// </summary>
    public class APIOperationResult : OperationResult
    {
        public object Response { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="APIOperationResult"/> class.
        /// </summary>
        public APIOperationResult() : base()
        {
        }
    }
}
