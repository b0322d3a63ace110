/*
 * Carries the project numbers and email strings that ArchiveHelper.PostEmail sends; both arrays
 * are marked Required.
 */
using EmailArchive.Models.Base;
using System.ComponentModel.DataAnnotations;

namespace EmailArchive.Models.RequestBodies
{
    internal class PostEmailRequestBody : Body
    {
        [Required]
        public string[] ProjectNumbers { get; set; }

        [Required]
        public string[] Emails { get; set; }
    }
}
