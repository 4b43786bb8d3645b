/*
 * Code-behind for a Blazor component that takes a List model and a property name, and gets the
 * business entity edit model from a cascading value named "BusinessEntity". It looks up that
 * entity's base property for the given name and keeps it for the markup, with domain and
 * base-model storage services injected.
 */
using Silver.Blazor.Editor.Components.General.BasementCalls;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Silver.Blazor.Editor.Components.General.StateMethodButtons;
using Silver.Models.Actions;
using Silver.Models.EditModel.BusinessEntity;
using System.Collections.Generic;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Services;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;


namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

public partial class PropListComponent
{
    [Parameter]
    public Silver.Models.EditModel.BusinessEntity.List List { get; set; }
    [Parameter]
    public string PropertyName { get; set; }
    [CascadingParameter(Name = "BusinessEntity")]  
    public Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel BSE { get; set; }

    Silver.Models.EditModel.Property BaseEntityProperty;

    /// <summary>
    /// Runs on every parameter update, so the cached base property follows changes to PropertyName
    /// or to the cascaded entity. BSE must be set by then, so an ancestor has to cascade
    /// "BusinessEntity".
    /// </summary>
    protected override void OnParametersSet()
    {
        BaseEntityProperty = BSE.GetBaseProperty(PropertyName);
    }

    [Inject]
    private IDomainService domainService { get; set; }

    [Inject]
    private IBaseModelDataStorageService baseModelService { get; set; }

}
