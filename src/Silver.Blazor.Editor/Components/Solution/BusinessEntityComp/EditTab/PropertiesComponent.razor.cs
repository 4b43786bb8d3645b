/*
 * Renders the property list of the cascaded business entity and the editor for whichever property
 * is selected. For each base entity it draws a header row with an add button, then that entity's
 * properties grouped and sorted by label header text, with one row component per property.
 * Clicking a row stores the selection, pushes a URI update and shows an edit component beside the
 * table. When parameters arrive, the Uri is parsed to select a property by name, unless the user
 * deselected or the entity changed. After the first render, the selected property is scrolled into
 * view.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services.EditorServices;
using Property = Silver.Models.EditModel.BusinessEntity.Property;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab
{
    public class PropertiesComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute to every element built here, and also written literally
        /// inside the two markup strings below, so all of them must stay in step.
        /// </summary>
        private const string CssScope = "b-s2r0dq7rxg";

        [Inject]
        ISilverJsHandler jsHandler { get; set; }

        [Inject] 
        IBusinessEntityEditService businessEES { get; set; }
        [Inject]
        IBaseEntityEditService baseEES { get; set; }
        [Inject]
        IAppUriUpdate uriUpdate { get; set; }

        [Inject] IEditorService editorService { get; set; }

        public Property CandidateForDelete { get; set; }

        public bool ShowDeleteConfirm { get; set; }

        /// <summary>
        /// Passed to AvailablePropertiesComponent as IsVisible; ShowPropertyAddDialog sets it and
        /// CloseDialog clears it.
        /// </summary>
        public bool ShowAvailableProp { get; set; } = false;

        private string deleteTarget = "";

        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BSE { get;  set; }

        public Property SelectedProperty { get; set; }

        private BaseEntityEditModel baseEntity;
        private BaseEntity businessBaseEntity;
        /// <summary>
        /// Holds the base entity whose header add button was clicked last, and is handed to the add
        /// dialog on the next render.
        /// </summary>
        private BaseEntity businessEntitybaseEntity;

        /// <summary>
        /// Sequence numbers are fixed per source position so the render diff stays stable: the
        /// header helper uses 12–27, the group helper 28–44, and this method the numbers around
        /// them, so new frames need numbers that collide with none of these ranges.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex");
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "p-1 mx-2 my-1");
            builder.AddAttribute(5, "style", "overflow: overlay; max-height: 825px; width: 300px;");
            builder.AddAttribute(6, CssScope);

            builder.OpenElement(7, "table");
            builder.AddAttribute(8, "class", "table table-sm table-hover table-valign-center custom-hoverable-table bse-be-property-table");
            builder.AddAttribute(9, CssScope);

            builder.OpenElement(10, "tbody");
            builder.AddAttribute(11, CssScope);
            // With no business entity, only the empty table and the add dialog render.
            if (BSE != null)
            {
                foreach (var be in BSE.BaseEntity)
                {
                    RenderBaseEntityHeader(builder, be);
                    // Properties are bucketed by label header text and the groups are sorted by
                    // key, so header texts "B", "" and "A" render as groups "", "A", "B", with the
                    // empty one titled "All".
                    var groups = be.Property
                        .GroupBy(p => p.Label.HeaderText)
                        .OrderBy(g => g.Key)
                        .ToList();
                    foreach (var group in groups)
                    {
                        RenderPropertyGroup(builder, be, group);
                    }
                }
            }

            // The add dialog is emitted inside tbody after all rows, and is always present; its
            // visibility comes only from ShowAvailableProp.
            builder.OpenComponent<AvailablePropertiesComponent>(45);
            builder.AddComponentParameter(46, "BusinessEntitybaseEntity", businessEntitybaseEntity);
            builder.AddComponentParameter(47, "IsVisible", ShowAvailableProp);
            builder.AddComponentParameter(48, "CloseDialog", EventCallback.Factory.Create<bool>(this, CloseDialog));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // The edit panel needs both a property and the name of its base entity.
            // ExpandedItemChanged writes back into expandedItem, so the next row selection carries
            // it into the URI.
            if (SelectedProperty != null && selectedBaseEntityName != null)
            {
                builder.OpenComponent<PropertyEditComponent>(49);
                builder.AddComponentParameter(50, "SelectedProperty", SelectedProperty);
                builder.AddComponentParameter(51, "BaseEntityName", selectedBaseEntityName);
                builder.AddComponentParameter(52, "ExpandedItem", expandedItem);
                builder.AddComponentParameter(53, "ExpandedItemChanged", EventCallback.Factory.Create<string>(this, value => expandedItem = value));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        private void RenderBaseEntityHeader(RenderTreeBuilder builder, BaseEntity be)
        {
            builder.OpenElement(12, "tr");
            builder.AddAttribute(13, CssScope);

            builder.OpenElement(14, "th");
            builder.AddAttribute(15, CssScope);

            builder.OpenElement(16, "button");
            builder.AddAttribute(17, "type", "button");
            // The lambda captures this header's base entity, so each add button opens the dialog
            // for its own entity.
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ShowPropertyAddDialog(be)));
            builder.AddAttribute(19, "title", "Add more properties of " + be.Name);
            builder.AddAttribute(20, "class", "btn btn-primary btn-add p-0");
            builder.AddAttribute(21, CssScope);
            builder.AddMarkupContent(22, "<i class=\"fas fa-plus\" b-s2r0dq7rxg></i>");
            builder.CloseElement();

            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "ml-2");
            builder.AddAttribute(25, CssScope);
            builder.AddContent(26, be.Name);
            builder.CloseElement();

            builder.CloseElement();

            builder.AddMarkupContent(27, "<th colspan=\"2\" b-s2r0dq7rxg></th>");
            builder.CloseElement();
        }

        private void RenderPropertyGroup(RenderTreeBuilder builder, BaseEntity be, IGrouping<string, Property> group)
        {
            builder.OpenElement(28, "tr");
            builder.AddAttribute(29, CssScope);

            builder.OpenElement(30, "td");
            builder.AddAttribute(31, "colspan", "3");
            builder.AddAttribute(32, CssScope);

            builder.OpenElement(33, "span");
            builder.AddAttribute(34, "class", "bg-gray-light card px-2 py-2 ");
            builder.AddAttribute(35, "style", "font-weight:700");
            builder.AddAttribute(36, CssScope);
            // A null or empty header text is shown as "All".
            builder.AddContent(37, string.IsNullOrEmpty(group.Key) ? "All" : group.Key);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            foreach (var property in group)
            {
                builder.OpenComponent<PropertyListRowComponent>(38);
                builder.AddComponentParameter(39, "BaseEntity", be);
                builder.AddComponentParameter(40, "Property", property);
                // A row that reports a list change makes this component re-render.
                builder.AddComponentParameter(41, "PropertyListUpdated", EventCallback.Factory.Create(this, StateHasChanged));
                builder.AddComponentParameter(42, "SelectedProperty", SelectedProperty);
                // Each row's callback captures its own property and base entity, because the
                // foreach variable is fresh on each iteration.
                builder.AddComponentParameter(43, "OnPropertySelect", EventCallback.Factory.Create(this, () => SelectProperty(property, be)));
                // Every row gets the same flag, which is true while a "System" level entity is
                // shown.
                builder.AddComponentParameter(44, "IsDeleteDisable", deletePropertyDisabled);
                builder.CloseComponent();
            }
        }

        private async Task RemoveBaseReference(BaseEntity be, Property property)
        {            
            var confirm = await jsHandler.Confirm($"Do you confirm to remove refrence to property {property.BaseEntityPropertyName}");
            if (confirm)
            {
                be.Property.Remove(property);
            }
        }

        private string expandedItem = "";
        private bool deletePropertyDisabled = false;
        private bool propertyDeselected = false;
        protected override async Task OnParametersSetAsync()
        {
            // Deletion is disabled while a "System" level entity is shown.
            deletePropertyDisabled = BSE.Level == "System";

            // When the incoming business entity has another name than the previous one, this
            // instance now shows another entity. The selection is cleared and kept cleared, so the
            // address does not select a property of it.
            if (beName != null && beName != BSE.Name)
            {
                SelectedProperty = null;
                // The flag stays set until a row is clicked, so later parameter sets leave the
                // selection empty even though the Uri still names a property.
                propertyDeselected = true;
            }
            beName = BSE.Name;
            // The Uri is split on "/" and needs more than six segments: index 6 is the property
            // name and index 7, if present, becomes the lowercased expandedItem. For example,
            // "s0/s1/s2/s3/s4/s5/Name/Details" selects "Name" and sets expandedItem to "details".
            // The "Properties" test matches anywhere in the string, not only in one segment.
            if (!propertyDeselected)
            {
                if (!string.IsNullOrEmpty(Uri) && Uri.Contains("Properties"))
                {
                    var segmentCount = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;
                    if (segmentCount > 6)
                    {
                        var propertyName = Uri.Split("/")[6];
                        SelectProperty(propertyName);
                        if (segmentCount > 7)
                        {
                            expandedItem = Uri.Split("/")[7].ToLower();
                        }
                    }
                }
            }
        }
        private string beName;
        private string selectedBaseEntityName;
        /// <summary>
        /// Scans every base entity in order and takes the first property whose base entity property
        /// name matches, then loads that entity's edit model through the service. If no property
        /// matches, nothing changes and any earlier selection stays.
        /// </summary>
        private void SelectProperty(string propertyName)
        {
            foreach (var be in BSE.BaseEntity)
            {
                foreach (var p in be.Property)
                {
                    if (p.BaseEntityPropertyName == propertyName)
                    {
                        SelectedProperty = p;
                        selectedBaseEntityName = be.Name;
                        baseEntity = baseEES.GetBaseEntity(Solution, selectedBaseEntityName);
                        return;
                    }
                }
            }
        }
        /// <summary>
        /// Runs its work only on the first render, and only when a selection already exists by
        /// then, which in practice means one taken from the Uri. It asks the JS handler to scroll
        /// to the element named "delete-property-button-" plus the lowercased property name.
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                if (SelectedProperty != null)
                {
                    if (!string.IsNullOrEmpty(Uri) && Uri.Contains("Properties"))
                    {
                        var segmentCount = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;
                        if (segmentCount > 6)
                        {
                            var propertyName = Uri.Split("/")[6];
                            await jsHandler.ScrollIntoView($"delete-property-button-{propertyName.ToLower()}");
                        }
                    }
                }                
            }
        }

        private void ShowPropertyAddDialog(BaseEntity baseEntity)
        {
            ShowAvailableProp = true;
            businessEntitybaseEntity = baseEntity;
        }

        [Parameter]
        public string Uri {  get; set; }

        /// <summary>
        /// Does nothing when no property is selected. Otherwise it clears the selection, sets the
        /// flag so the Uri cannot reselect a property on later parameter sets, and re-renders.
        /// </summary>
        public void PropertyDeselect()
        {
            if (SelectedProperty != null)
            {
                SelectedProperty = null;
                propertyDeselected = true;
                StateHasChanged();
            }
        }


        /// <summary>
        /// Runs when a row is clicked. It records the property and the name of its base entity,
        /// then pushes a business entity URI whose layers are "Properties", the property name and,
        /// if set, expandedItem.
        /// </summary>
        private void SelectProperty(Property property, BaseEntity businessBe)
        {
            // Clearing the flag lets OnParametersSetAsync select from the Uri again.
            propertyDeselected = false;
            SelectedProperty = property;
            selectedBaseEntityName = businessBe.Name;

            var uri = new UriInfo(
                false,
                false,
                UriInfo.UriEntityType.BusinessEntity,
                BSE.Name,
                new List<string>()
                {
                    "Properties",
                    SelectedProperty.BaseEntityPropertyName
                });
            if ( !string.IsNullOrEmpty(expandedItem) )
            {
                uri.Layers.Add(expandedItem);
            }

            uriUpdate.InvokeBSEUriUpdate(uri);

            businessBaseEntity = businessBe;
        }

        /// <summary>
        /// Wired to the dialog's CloseDialog callback; because that callback targets this
        /// component, the re-render that follows hides the dialog.
        /// </summary>
        private void CloseDialog()
        {
            ShowAvailableProp = false;
        }
    }

}
