/*
 * Sort direction that OrderBy.Mode applies to a domain's list query.
 */
namespace Silver.Models.Enums
{
    public enum OrderModes
    {
        Ascending,
        Descending
    }
}
