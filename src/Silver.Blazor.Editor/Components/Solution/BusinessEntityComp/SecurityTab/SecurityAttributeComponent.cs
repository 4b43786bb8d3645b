/*
 * Edits the security settings of a business entity that cascades in from a parent component. The
 * component keeps one handler on the injected app state's BSESecurityUpdated event, rerenders
 * whenever that event is raised, and removes the handler on Dispose. Changing a CRUD value raises
 * the event. When DirectApplyChange is set, the change is also applied to the solution and marked
 * pending. Selecting a tab reports it to the URI updater, and CheckUri can pick the tab from the
 * last segment of Uri.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab
{
    public partial class SecurityAttributeComponent : SilverSolutionComponentBase, IDisposable
    {
        [Inject]
        private IAppUriUpdate uriUpdate { get; set; }

        [Inject] private IEditorService editorService { get; set; }
        [Inject]
        private IEditorAppState appState { get; set; }

        private string tabName;

        [Parameter]
        public bool Indicator { get; set; } = false;

        [Parameter]
        public bool DirectApplyChange { get; set; } = false;

        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BusinessEntity { get; set; }

        [Parameter]
        public string Uri { get; set; }

        /// <summary>
        /// Holds the instance that currently has the handler attached, so a later switch or Dispose
        /// detaches it from that same instance.
        /// </summary>
        private IEditorAppState subscribedAppState;

        protected override void OnInitialized()
        {
            SubscribeToAppState(appState);
        }

        protected override void OnParametersSet()
        {
            SubscribeToAppState(appState);
        }

        private void SubscribeToAppState(IEditorAppState source)
        {
            // Without this early return, the repeated calls from OnInitialized and OnParametersSet
            // would attach the handler again. Each event would then trigger several rerenders, and
            // Dispose would remove only one copy.
            if (ReferenceEquals(subscribedAppState, source))
            {
                return;
            }

            if (subscribedAppState is not null)
            {
                subscribedAppState.BSESecurityUpdated -= HandleBSESecurityUpdated;
            }

            subscribedAppState = source;

            if (subscribedAppState is not null)
            {
                subscribedAppState.BSESecurityUpdated += HandleBSESecurityUpdated;
            }
        }

        private void HandleBSESecurityUpdated()
        {
            // InvokeAsync moves the rerender onto the renderer's context, because the event may be
            // raised elsewhere; the returned task is discarded.
            _ = InvokeAsync(StateHasChanged);
        }

        public void Dispose()
        {
            if (subscribedAppState is not null)
            {
                subscribedAppState.BSESecurityUpdated -= HandleBSESecurityUpdated;
                subscribedAppState = null;
            }
        }

        private void AddSecurity()
        {
            // Overwrites any existing Security object; neither the update event nor ApplyChange is
            // triggered here.
            BusinessEntity.Security = new Silver.Models.EditModel.BusinessEntity.Security()
            {
                Create = "Allow",
                Retrieve = "Allow",
                Update = "Allow",
                Delete = "Block",
                PreChecks = new PreChecks(),
                Exceptions = new Exceptions(),
                Filters = new Models.EditModel.BusinessEntity.Filters()

            };
            StateHasChanged();
        }

        private void CheckUri()
        {
            if (Uri != null && Uri.Contains("Security"))
            {
                // Example: "a/b/c/d/e/Security/Filters" splits into 7 parts, which is more than 6,
                // and its last part "Filters" is in the list, so SetTab("Filters") runs.
                if (Uri.Split("/").Count() > 6)
                {
                    var tabs = new string[] { "Attribute", "Prechecks", "Filters", "Exceptions" };
                    var lastSegment = Uri.Split("/").LastOrDefault();
                    if (lastSegment != null && tabs.Contains(lastSegment))
                    {
                        SetTab(lastSegment);
                    }
                }
            }
        }

        private void SetTab(string value)
        {
            tabName = value;
            // The tab is stored even without an entity, but the URI needs the entity's name, so
            // the URI update is skipped.
            if (BusinessEntity != null)
            {
                UriInfo uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.Security, BusinessEntity.Name, new List<string>() { "Security", value });
                uriUpdate.InvokeBSEUriUpdate(uriInfo);
            }
        }

        private void UpdateSecurity(string value, string crud)
        {
            // An unrecognised crud string changes nothing, yet the event is still raised and the
            // change is still applied below.
            switch (crud)
            {
                case "Create":
                    BusinessEntity.Security.Create = value;
                    break;
                case "Retrieve":
                    BusinessEntity.Security.Retrieve = value;
                    break;
                case "Update":
                    BusinessEntity.Security.Update = value;
                    break;
                case "Delete":
                    BusinessEntity.Security.Delete = value;
                    break;

            }

            appState.InvokeBSESecurityUpdated();

            if (DirectApplyChange)
            {
                editorService.ApplyChange(Solution, BusinessEntity);

                appState.AddPendingSolution(Solution);

                appState.InvokeSuccessNotification("Property Changes applied!");
            }

        }


    }
}
