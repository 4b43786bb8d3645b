/*
 * Drives the editor panel for one business-entity property shown as accordion items, with the
 * parent owning which item is open. On every parameter change it resolves the property's data type
 * and loads the base entity model that IsInputVisible later reads. The expand and collapse
 * handlers store the item that is now open and hand it to the parent through ExpandedItemChanged.
 * Outside list mode they also push a URI naming the property and that item. The visibility helpers
 * hide search or inputs based on the data type, data-storage status and file-uploader links.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Services;
using Silver.Configuration;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Navigations;
using Label = Silver.Models.EditModel.BusinessEntity.Label;
using Property = Silver.Models.EditModel.BusinessEntity.Property;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents
{
    public partial class PropertyEditComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// BaseEs and baseEntityEditService share one service type; OnParametersSet calls the first
        /// and AccordionSearchVisibility the second.
        /// </summary>
        [Inject] private IBaseEntityEditService BaseEs { get; set; }

        [Inject] private IAppUriUpdate uriUpdate { get; set; }

        [Inject] private IBaseModelDataStorageService baseModelService { get; set; }
        /// <summary>
        /// An empty string means no accordion item is open; the value is passed back to the parent
        /// through ExpandedItemChanged.
        /// </summary>
        [Parameter] public string ExpandedItem { get; set; } = "";
        [Inject] private IBaseEntityEditService baseEntityEditService { get; set; }

        private string   selectedPropertyDataType;
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BSE  { get; set; }
        [CascadingParameter(Name = "IsList")]         public bool                    IsList { get; set; }

        [Parameter] public Property                      SelectedProperty    { get; set; }
        [Parameter] public EventCallback<string>         ExpandedItemChanged { get; set; }
        [Parameter] public string                        BaseEntityName      { get; set; }
        /// <summary>
        /// Overwritten on every call to AccordionSearchVisibility with the base entity property
        /// matching SelectedProperty's name.
        /// </summary>
        private            Silver.Models.EditModel.Property BaseEntityProperty;
        private            BaseEntity                   businessBaseEntity;
        /// <summary>
        /// Set in OnParametersSet and read by IsInputVisible; while it is null every input stays
        /// visible.
        /// </summary>
        private            Silver.Models.EditModel.BaseEntityEditModel baseEntity;

        protected override void OnParametersSet()
        {
            // Recomputed on each parameter update so the cached values follow the current
            // SelectedProperty and BaseEntityName.
            selectedPropertyDataType = GetPropertyDataType(SelectedProperty.BaseEntityPropertyName, BaseEntityName);
            businessBaseEntity       = BSE.BaseEntity.FirstOrDefault(x => x.Name == BaseEntityName);
            baseEntity               = BaseEs.GetBaseEntity(Solution,businessBaseEntity.Name);
        }

        private void HandleCollapsed(CollapsedEventArgs args)
        {
            ExpandedItem = "";
            // The collapsed URI stops at the property name, with no item segment.
            var uri = new UriInfo(false, false, UriInfo.UriEntityType.BseProperty, BSE.Name
                , ["Properties", SelectedProperty.BaseEntityPropertyName]);
            ExpandedItemChanged.InvokeAsync(ExpandedItem);
            // In list mode only the parent is told; the URI is left unchanged.
            if (!IsList) uriUpdate.InvokeBSEUriUpdate(uri);
        }


        private void HandleExpanded(ExpandedEventArgs args)
        {
            // Spaces are stripped from the item id, so an id like "Data Type" is stored and sent
            // in the URI as "DataType".
            ExpandedItem = args.Item.Id.Replace(" ", "");
            var uri = new UriInfo(false, false, UriInfo.UriEntityType.BseProperty, BSE.Name
                , ["Properties", SelectedProperty.BaseEntityPropertyName, ExpandedItem]);
            ExpandedItemChanged.InvokeAsync(ExpandedItem);
            if (!IsList) uriUpdate.InvokeBSEUriUpdate(uri);
        }


        /// <summary>
        /// Search is hidden when the property is backed by data storage or its data type is
        /// "oledbimage" in any case; with no property or entity it stays visible.
        /// </summary>
        private bool AccordionSearchVisibility()
        {
            if (SelectedProperty != null && BSE != null)
            {
                // The owning entity is found by searching for the property name rather than by
                // BaseEntityName, so the first entity holding that name wins.
                var businessBaseEntity = BSE.BaseEntity.FirstOrDefault(x =>
                    x.Property.Any(b => b.BaseEntityPropertyName == SelectedProperty.BaseEntityPropertyName));

                var baseEntity = baseEntityEditService.GetBaseEntity(Solution, businessBaseEntity.Name);

                BaseEntityProperty = baseEntity.Properties.Property.FirstOrDefault(p =>
                    p.BaseEntityPropertyName == SelectedProperty.BaseEntityPropertyName);

                // Data-storage status is checked before the data type and ends the method early.
                if (baseModelService.IsDataStorage(Solution, BSE, BaseEntityProperty)) return false;
                
                var baseEntityDataType = GetPropertyDataType(SelectedProperty.BaseEntityPropertyName, businessBaseEntity.Name);


                // GetPropertyDataType returns message text on a failed lookup, and that text never
                // equals "oledbimage", so a missing entity or property leaves search visible.
                if (baseEntityDataType?.ToLower() == "oledbimage")
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the property's DataType, or a descriptive message instead of null when the
        /// entity or property is not found.
        /// </summary>
        private string GetPropertyDataType(string propertyName, string baseEntityName)
        {
            var baseEntity = BSE.BaseEntities.FirstOrDefault(x => x.Name == baseEntityName);

            if (baseEntity == null)
                return "baseEntity reference is null";


            var prop = baseEntity.Properties.Property.FirstOrDefault(prop => prop.BaseEntityPropertyName == propertyName);

            if (prop == null)
                return "Property is null";


            return prop.DataType;
        }

        private bool IsInputVisible(Property beProperty)
        {
            if (baseEntity != null)
            {
                var property = baseEntity.Properties.Property
                    .FirstOrDefault(p => p.BaseEntityPropertyName == beProperty.BaseEntityPropertyName);

                if (property != null)
                {
                    // An image-typed property keeps its input only when its control is a
                    // Thumbnail.
                    if (property.DataType.ToLower() == "oledbimage" &&
                        property.Input.ControlType    != "Thumbnail")
                        return false;

                    // A string or guid property is hidden when a SilverFileUploader property names
                    // it in DataStorage. For example, an uploader with DataStorage "FilePath"
                    // hides the input of the "FilePath" property.
                    if (property.DataType.ToLower() == "string" || property.DataType.ToLower() == "guid")
                    {
                        var thumbnailProps =
                            baseEntity.Properties.Property.Where(p => p.Input.ControlType == "SilverFileUploader");
                        foreach (var thumbnailProp in thumbnailProps)
                            if (thumbnailProp.DataStorage == property.BaseEntityPropertyName)
                                return false;
                    }
                }
            }

            // Reached when no base entity is loaded, the property is not found, or no rule above
            // matched.
            return true;
        }
    }
}
