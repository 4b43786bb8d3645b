/*
 * Tracks which accordion section of a business entity's edit tab is open and keeps that choice in
 * step with the page URI and with a shared editor state. Expanding or collapsing a section reports
 * the section path to the URI update service. When the "list" section opens or closes, it also
 * raises the list-selected signal on the editor state. The component listens to that same signal,
 * so a list selection made elsewhere marks "list" as expanded. Each parameter update re-derives
 * the open section from `Uri`, and `Dispose` removes the listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.BusinessEntity;
using Syncfusion.Blazor;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Navigations;
using Syncfusion.Blazor.Navigations.Internal;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
  public partial class EditTabComponent : SilverSolutionComponentBase, IDisposable
    {
        SfAccordion sfAccordion;

        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BSE { get; set; }
        [Parameter]
        public string Uri { get; set; }

        private string expandedItem = "";
        PropertiesComponent propComp;

        /// <summary>
        /// handle expand of acordion
        /// </summary>
        /// <param name="args"></param>
        public void HandleExpanded(ExpandedEventArgs args)
        {
            // The header is stored without spaces, so a header "Quick Editor" is kept as
            // "QuickEditor", the same form sent in the URI path below.
            expandedItem = args.Item.Header.Replace(" ", "") ?? "";
     
            UriInfo info = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntity, BSE.Name, new List<string>() { args.Item.Header.Replace(" ", "") });
            uriUpdate.InvokeBSEUriUpdate(info);

            // The header is lower-cased first, so "List" or "LIST" both count as the list section.
            if (args.Item.Header.ToLower()=="list")
            {
                editorAppState.InvokeListAccordionSelected(true);
            }
        }

        /// <summary>
        /// handle collapse of acordion
        /// </summary>
        /// <param name="args"></param>
        public void HandleCollapse(ExpandedEventArgs args)
        {
            // `expandedItem` still holds the section that is closing, so a selected property is
            // cleared only when the properties section closes.
            if (expandedItem.ToLower() == "properties")
            {
                DeselectProperty();
           
            }
            expandedItem = "";
            // An empty path list reports the entity URI with no section open.
            UriInfo info = new UriInfo(false, false, UriInfo.UriEntityType.BusinessEntity, BSE.Name, new List<string>() );
            uriUpdate.InvokeBSEUriUpdate(info);

            if (args.Item.Header.ToLower() == "list")
            {
                editorAppState.InvokeListAccordionSelected(false);
            }

        }

        /// <summary>
        /// deselect property
        /// </summary>
        public void DeselectProperty()
        {
            // `propComp` stays null until the properties component reference is set, and then the
            // call is skipped.
            propComp?.PropertyDeselect();
        }
        [Inject]
        IAppUriUpdate uriUpdate { get; set; }

        [Inject]
        IEditorAppState editorAppState { get; set; }

        /// <summary>
        /// Holds the editor-state instance that currently carries our handler, so exactly that
        /// instance can be detached later.
        /// </summary>
        private IEditorAppState subscribedEditorAppState;
        protected override void OnInitialized()
        {
            SubscribeToEditorAppState();
        }

        private void SubscribeToEditorAppState()
        {
            // `OnParametersSet` calls this repeatedly, and the check stops the handler being added
            // twice to the same instance.
            if (subscribedEditorAppState == editorAppState)
            {
                return;
            }

            // If the injected instance has changed, the handler is first removed from the old one.
            UnsubscribeFromEditorAppState();
            subscribedEditorAppState = editorAppState;
            subscribedEditorAppState.BListAccordionSelected += HandleListAccordionSelected;
        }

        private void UnsubscribeFromEditorAppState()
        {
            if (subscribedEditorAppState == null)
            {
                return;
            }

            subscribedEditorAppState.BListAccordionSelected -= HandleListAccordionSelected;
            subscribedEditorAppState = null;
        }

        private void HandleListAccordionSelected(bool selected)
        {
            // A false signal leaves `expandedItem` as it is.
            if (selected)
            {
                expandedItem = "list";
                // The event may be raised outside the renderer's context, so the re-render is
                // queued through `InvokeAsync`.
                InvokeAsync(StateHasChanged);
            }
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            UnsubscribeFromEditorAppState();
        }

        protected override void OnParametersSet()
        {
            SubscribeToEditorAppState();
            // If nothing is open and there is a Uri, the section comes from the Uri. If a section
            // is open, a short Uri such as "/List" splits to ["", "List"], giving "List". With
            // neither, the list signal is cleared.
            if (string.IsNullOrEmpty(expandedItem) && !string.IsNullOrEmpty(Uri))
            {
                CheckUri();
            }
            else if (!string.IsNullOrEmpty(expandedItem))
            {
                if (Uri == "/Security" || Uri == "/Methods" || Uri=="/List")
                {
                    expandedItem = Uri.Split("/")[1];
                }
                else
                {
                    CheckUri();
                }
            }
            else
            {
                editorAppState.InvokeListAccordionSelected(false);
                expandedItem = "";
            }
        }

        private void CheckUri()
        {
            if (!string.IsNullOrEmpty(Uri))
            {
                string[] uriParts = Uri.Split("/");
                // More than five parts are needed. For example, "/a/b/c/d/List" splits into six
                // parts, and the part at index 5 is "List". A shorter Uri leaves `expandedItem`
                // unchanged.
                if (uriParts.Count() > 5)
                {
                    expandedItem = Uri.Split("/")[5];
                    if (expandedItem.ToLower () == "list")
                    {
                        editorAppState.InvokeListAccordionSelected(true);
                    }
                    else
                    {
                        editorAppState.InvokeListAccordionSelected(false);
                    }
                }
            }
        }

       
    }
}
