/*
 * Removes one property from a base entity and its embedded copies from the business entities built
 * on that base entity, once the user confirms. OpenDeleteDialog scans the solution's business
 * entities and caches the ones that use the base entity, plus the first embedded copy of the
 * property. ConfirmDelete reads that cache, so it relies on OpenDeleteDialog having run first.
 */
using Microsoft.AspNetCore.Components;
using System.Collections.Generic;
using Silver.Models.EditModel.BusinessEntity;
using System;
using System.Linq;
using Syncfusion.Blazor.Popups;
using System.Threading.Tasks;
using Silver.Models.EditModel;
using Silver.Services.EditorServices;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
{
    public partial class DeletePropertyDialog:SilverSolutionComponentBase
    {
        #region Parameter

        [Parameter]
        public BaseEntityEditModel BaseEntity { get; set; }

        [Parameter]
        public Silver.Models.EditModel.Property Property { get; set; }

        [Parameter]
        public EventCallback PropertyListUpdated { get; set; }

        [Parameter]
        public string CssString { get; set; }

        #endregion

        #region Life cycle 

        protected override async Task OnParametersSetAsync()
        {
            // Properties at the "System" level get a disabled delete action, and the flag is
            // recomputed whenever the parent passes new parameters.
            deletePropertyDisabled = Property.Level == "System";
        }

        #endregion


        #region EventCall

        private async Task OpenDeleteDialog()
        {
            isVisible = true;

            // State from an earlier opening is cleared so the cache reflects the solution as it is
            // now.
            relatedBEList.Clear();
            referencingProperty = null;

            var businessEntities = businessEES.GetList(Solution);

            if (businessEntities != null)
            {
                foreach (var be in businessEntities)
                {
                    // Base entity names are compared without regard to case by lowering both
                    // sides, so "Customer" matches "customer"; property names are compared
                    // exactly.
                    if (be.BaseEntity.Any(x => x.Name.ToLower() == BaseEntity.Name.ToLower()))
                    { 
                        relatedBEList.Add(be);

                        var baseModeltarget = be.BaseEntity.FirstOrDefault(x => x.Name.ToLower() == BaseEntity.Name.ToLower());

                        if (baseModeltarget != null ) 
                        {
                            // Kept once any business entity that uses the base entity holds it.
                            referencingProperty ??= baseModeltarget.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);
                        }
                    }
                }
            }

        }

        private async Task ConfirmDelete()
        {
            // The cascade runs only if at least one related business entity holds the property.
            // Example: A and B both embed "Customer" but only B holds "Code"; referencingProperty
            // comes from B, both are visited, and only B loses its copy because A's lookup returns
            // null.
            if (referencingProperty != null)
            {
                if (relatedBEList != null && relatedBEList.Count() > 0)
                {
                    foreach (var rbe in relatedBEList)
                    {
                        var entityModel = rbe.BaseEntity.FirstOrDefault(x => x.Name.ToLower() == BaseEntity.Name.ToLower());

                        if (entityModel != null)
                        {
                            var item = entityModel.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);

                            if (item != null)
                            {
                                entityModel.Property.Remove(item);
                            }

                        }
                    }
                }
            }

            // The base entity's own property is removed even when no business entity held a copy.
            BaseEntity.Properties.Property.Remove(Property);
            // The caller is notified once the change is applied.
            editorService.ApplyChange(Solution, BaseEntity);
            await PropertyListUpdated.InvokeAsync();

            isVisible = false;
        }

        #endregion

        #region DI

        [Inject]
        private IBusinessEntityEditService businessEES { get; set; }

        [Inject]
        private IEditorService editorService { get; set; }

        [Inject]
        private Silver.Blazor.ExtendedServices.ISilverJsHandler jsHandler { get; set; }

        #endregion

        #region Property

        private List<BusinessEntityEditModel> relatedBEList = new();

        private bool isVisible = false;

        private bool deletePropertyDisabled = false;

        /// <summary>
        /// First embedded copy of the property found during the scan; null means no business entity
        /// references it.
        /// </summary>
        private Silver.Models.EditModel.BusinessEntity.Property referencingProperty;

        #endregion
    }
}
