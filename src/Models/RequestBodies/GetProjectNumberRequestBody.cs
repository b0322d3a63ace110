/*
 * Carries the search substring and the count of existing inputs for GetProjectNumbers; only the
 * substring is Required.
 */
using EmailArchive.Models.Base;
using System.ComponentModel.DataAnnotations;

namespace EmailArchive.Models.RequestBodies
{
    internal class GetProjectNumberRequestBody : Body
    {
        [Required]
        public string ProjectNumber { get; set; }

        public int ExistingInputs { get; set; }
    }
}
