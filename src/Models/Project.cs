/*
 * ToString returns Description, so a Project shown as text displays its description.
 */
namespace EmailArchive.Models
{
    public class Project
    {
        public string Number { get; set; }

        public string Description { get; set; }

        public override string ToString() => this.Description;
    }
}
