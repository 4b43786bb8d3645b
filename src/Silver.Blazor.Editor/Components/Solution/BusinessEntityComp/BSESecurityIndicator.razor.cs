/*
 * Shows a colour-coded security indicator for a business entity and re-renders whenever the app
 * state raises BSESecurityUpdated. OnParametersSet moves the event subscription when the injected
 * app state instance changes, and Dispose removes it so the handler does not stay attached to an
 * old state object. OpenSecurity collapses the list accordion and asks the URI updater to navigate
 * to the entity's Security section.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Constants;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;

public partial class BSESecurityIndicator : IDisposable
{
    [Inject] private IAppUriUpdate uriUpdate { get; set; } = default!;
    [Inject] private IEditorAppState appState { get; set; } = default!;

    [Parameter] public BusinessEntityEditModel BSE { get; set; } = default!;
    [Parameter] public bool BreadCrumbStyle { get; set; } = false;
    [Parameter] public bool Link { get; set; } = true;
    [Parameter] public bool OpenFromRight { get; set; } = false;
    [Parameter] public bool OpenFromButtom { get; set; } = false;
    [Parameter] public bool OpenFromList { get; set; } = false;
    [Parameter] public bool BreadCrumblist { get; set; } = false;
    [Parameter] public int ScrollHeight { get; set; }
    [Parameter] public bool DirectApplyChange { get; set; } = false;

    private IEditorAppState? subscribedAppState;

    protected override void OnParametersSet()
    {
        // Blazor calls this on every parameter update, so comparing with the stored instance keeps
        // exactly one handler attached instead of adding a duplicate each time.
        if (subscribedAppState != appState)
        {
            if (subscribedAppState is not null)
            {
                subscribedAppState.BSESecurityUpdated -= OnBSESecurityUpdated;
            }

            subscribedAppState = appState;

            if (subscribedAppState is not null)
            {
                subscribedAppState.BSESecurityUpdated += OnBSESecurityUpdated;
            }
        }
    }

    private void OnBSESecurityUpdated()
    {
        // The event may be raised outside the renderer's synchronization context, so the re-render
        // goes through InvokeAsync; the returned task is not awaited.
        _ = InvokeAsync(StateHasChanged);
    }

    public void Dispose()
    {
        if (subscribedAppState is not null)
        {
            subscribedAppState.BSESecurityUpdated -= OnBSESecurityUpdated;
            subscribedAppState = null;
        }
    }

    public void OpenSecurity()
    {
        appState.InvokeListAccordionSelected(false);
        uriUpdate.InvokeBSEUriUpdate(new UriInfo(false, true, UriInfo.UriEntityType.BusinessEntity, BSE.Name, new List<string> { "Security" }));
    }

    private string GetSecurityStatusColor()
    {
        if (BSE != null && BSE.Security != null)
        {
            // Checked first, so a default security setting always shows muted, whatever its
            // individual values are.
            if (BSE.Security.IsDefault())
                return "text-dark opacity-2";
            if (BSE.Security.Create == "Allow" && BSE.Security.Update == "Allow" && BSE.Security.Retrieve == "Allow" && BSE.Security.Delete == "Allow")
            {
                return "text-green";
            }
            else if (BSE.Security.Create == "Block" && BSE.Security.Update == "Block" && BSE.Security.Retrieve == "Block" && BSE.Security.Delete == "Block")
            {
                return "text-danger";
            }
            else if (BSE.Security.Create == "Block" || BSE.Security.Update == "Block" || BSE.Security.Retrieve == "Block" || BSE.Security.Delete == "Block")
            {
                return "text-orange";
            }
            else
            {
                return "text-orange";
            }
        }
        // A null entity or null Security gives an empty class, so no colour is applied.
        return "";
    }
}
