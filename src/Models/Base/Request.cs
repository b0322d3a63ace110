/*
 * Names a remote function, its key and a body; all three carry Required, which applies only where
 * data annotations are validated.
 */
using System.ComponentModel.DataAnnotations;

namespace EmailArchive.Models.Base
{
    public class Request
    {
        [Required]
        public string FunctionName { get; set; }

        [Required]
        public string APIKey { get; set; }

        [Required]
        public virtual Body Body { get; set; }
    }
}
