/*
 * Code-behind for a Blazor component that takes a Search model and a property name as parameters
 * and gets an editor service by injection. It derives no values from them here.
 */
using Silver.Blazor.Editor.Components.General.BasementCalls;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Silver.Blazor.Editor.Components.General.StateMethodButtons;
using Silver.Models.Actions;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.ViewModels;
using Silver.Services.EditorServices;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Services;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Silver.Blazor.Editor.Components.General;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

public partial class PropSearchComponent
{
    [Parameter]
    public Silver.Models.EditModel.BusinessEntity.Search Search { get; set; }
    [Parameter]
    public string PropertyName { get; set; }

    /// <summary>
    /// Only calls the base implementation, so a parameter change triggers no lookups or recomputed
    /// fields.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
    }

    [Inject]
    private IEditorService editorService { get; set; }
}
