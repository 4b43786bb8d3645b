/*
 * Identifies a lookup of the solution by its name alone.
 */
namespace Silver.Models.EditModel.Lookup
{
    public class LookUpEditModel
    {
        public string Name { get; set; }
    }
}
