/*
 * Empty component class deriving from SilverSolutionComponentBase in this namespace.
 */
namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab;

public class _Imports : SilverSolutionComponentBase
{
}
