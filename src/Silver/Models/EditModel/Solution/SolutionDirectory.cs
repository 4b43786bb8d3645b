/*
 * Names one directory of a solution by its name alone.
 */
namespace Silver.Models.EditModel.Solution
{
    public class SolutionDirectory
    {
        public string DirectoryName { get; set; }
    }
}
