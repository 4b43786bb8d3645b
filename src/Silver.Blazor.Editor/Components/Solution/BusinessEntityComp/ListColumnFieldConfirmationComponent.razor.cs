/*
 * Confirmation dialog that receives a business entity, a visibility flag and `Continue`/`OnClose`
 * callbacks from its parent. Navigating reports a URI update pointing at the entity's QuickEditor
 * list path and then asks the parent to close the dialog.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Blazor.Editor.Data;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
  public partial class ListColumnFieldConfirmationComponent: SilverSolutionComponentBase
    {
        [Parameter]
        public bool IsVisible { get; set; }
        [Parameter]
        public BusinessEntityEditModel BSE { get; set; }
        [Parameter]
        public EventCallback<BusinessEntityEditModel> Continue { get; set; }
        [Parameter]
        public EventCallback OnClose { get; set; }
        [Inject]
        IAppUriUpdate uriUpdate { get; set; }
        [Parameter]
        public bool InclusiveNavigation { get; set; } = true;
        private void HandleNavigation(BusinessEntityEditModel bse)
        {
            // The path has two parts, "QuickEditor" then "List", and the entity name comes from
            // the passed model.
            uriUpdate.InvokeBSEUriUpdate(new UriInfo(false, true, UriInfo.UriEntityType.BusinessEntity, bse.Name, new List<string>() { "QuickEditor", "List" }));
            OnClose.InvokeAsync();
        }
    }
}
