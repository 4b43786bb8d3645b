/*
 * Shows a Blazor modal for adding, editing and deleting one exception entry of a business entity.
 * Whether the modal shows is held in IsVisible; each method that opens or closes it sets that flag
 * and then rerenders. Saving or deleting hides the modal, passes the current Exception to the
 * parent through a callback, and then clears it. Deleting first asks the user to confirm in a
 * script dialog.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.ViewModels;
using Silver.Services.EditorServices;
using static Silver.Configuration.StaticConfigurator;
using Exception = Silver.Models.EditModel.BusinessEntity.Exception;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab.Modals;

public partial class ExceptionModalComponent : SilverSolutionComponentBase
{
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BusinessEntity { get; set; }
    [Parameter]  public Exception Exception { get; set; }
    [Parameter]  public bool NewException { get; set; } = false;
    [Parameter]  public EventCallback<Exception> OnUpdateOrAdd { get; set; }
    [Parameter]  public EventCallback<Exception> OnDelete { get; set; }
    [Inject] private IEditorService editorService { get; set; }
    [Inject] private ISilverJsHandler jsHandler { get; set; }
    private bool enableLookup = false;
    public bool IsVisible { get; set; } = false;
    private Exception origin;
    private List<SilverComboBoxModel> searchOperators;

    protected override void OnInitialized()
    {
        // Search operators are fetched from the editor service only when the list is still unset.
        if (searchOperators == null) searchOperators = editorService.GetExtendedSearchOperators();
    }
    
    protected override void OnParametersSet()
    {

    }


    private async Task UpdateOrAddException()
    {
        IsVisible = false;
        // The parent gets the edited object before it is set to null below.
        await OnUpdateOrAdd.InvokeAsync(Exception);
        await InvokeAsync(StateHasChanged);
        Exception = null;
    }


    private void OnModalClose()
    {
        IsVisible = false;
        StateHasChanged();
    }

    private void EditException()
    {
        IsVisible = true;
        StateHasChanged();
    }

    private void AddNewException()
    {
        // A blank entry is created only in new-exception mode and only when none was passed in, so
        // an existing one is kept.
        if (NewException && Exception == null)
        {
            Exception = new Exception();
        }

        IsVisible = true;
        StateHasChanged();
    }

    public void ShowModal()
    {
        IsVisible = true;
        StateHasChanged();

    }

    private async Task DeleteException()
    {
        bool confirmed = await jsHandler.Confirm($"This change is irreversible, do you want to continue?");
        // If the user cancels, nothing changes and the modal stays open.
        if (confirmed)
        {
            IsVisible = false;
            await OnDelete.InvokeAsync(Exception);
            Exception = null;
            await InvokeAsync(StateHasChanged);
        }
    }


}
