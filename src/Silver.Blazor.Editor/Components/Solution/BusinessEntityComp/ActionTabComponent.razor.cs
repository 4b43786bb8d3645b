/*
 * Code-behind for a tab component that takes a Uri parameter and the business entity edit model
 * cascaded under the name "BusinessEntity".
 */
using Microsoft.AspNetCore.Components;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;

public partial class ActionTabComponent
{
    [Parameter] public string Uri { get; set; } = default!;

    [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BSE { get; set; } = default!;
}
