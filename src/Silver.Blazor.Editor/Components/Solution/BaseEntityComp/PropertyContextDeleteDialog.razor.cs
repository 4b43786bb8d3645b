/*
 * Shows a delete confirmation for one base-entity property, with its visibility driven by the
 * parent. Each time parameters arrive, OnParametersSet rebuilds the list of business entities that
 * embed the base entity and finds the first embedded copy of the property. ConfirmDelete uses that
 * list to strip the copy from each of them, removes the property from the base entity, applies the
 * change through the editor service and then closes.
 */
using Microsoft.AspNetCore.Components;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel;
using Silver.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
{
    public partial class PropertyContextDeleteDialog : SilverSolutionComponentBase
    {
        #region Parameter

        [Parameter]
        public bool IsVisible { get; set; }

        [Parameter]
        public BaseEntityEditModel BaseEntity { get; set; }

        [Parameter]
        public Silver.Models.EditModel.Property Property { get; set; }

        [Parameter]
        public EventCallback PropertyListUpdated { get; set; }

        [Parameter]
        public EventCallback OnDialogClose { get; set; }

        #endregion

        #region Life cycle 

        protected override void OnParametersSet()
        {
            // The scan is repeated on every parameter update, so the cached list matches the
            // current BaseEntity and Property rather than those of an earlier render.
            relatedBEList.Clear();
            referencingProperty = null;

            var businessEntities = businessEES.GetList(Solution);

            if (businessEntities != null)
            {
                foreach (var be in businessEntities)
                {
                    // Base entity names match without regard to case through ToLower, while the
                    // property name below must match exactly.
                    if (be.BaseEntity.Any(x => x.Name.ToLower() == BaseEntity.Name.ToLower()))
                    {
                        relatedBEList.Add(be);

                        var baseModeltarget = be.BaseEntity.FirstOrDefault(x => x.Name.ToLower() == BaseEntity.Name.ToLower());

                        if (baseModeltarget != null)
                        {
                            // Kept once any business entity that uses the base entity holds it.
                            referencingProperty ??= baseModeltarget.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);
                        }
                    }
                }
            }

        }

        #endregion


        #region EventCall

        private async Task ConfirmDelete()
        {
            // If no business entity held the property, no business entity is changed and only the
            // base entity's own list changes.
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

            BaseEntity.Properties.Property.Remove(Property);
            // The caller is notified once the change is applied.
            editorService.ApplyChange(Solution, BaseEntity);
            await PropertyListUpdated.InvokeAsync();

            // The dialog closes only after the parent has been told the property list changed.
            CloseDialog();
        }

        private void CloseDialog()
        {
            // IsVisible is reset here and OnDialogClose is raised so the parent can update the
            // value it binds to this parameter.
            IsVisible = false;
            OnDialogClose.InvokeAsync();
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

        /// <summary>
        /// Business entities whose base entity list includes this base entity by name, filled in
        /// OnParametersSet.
        /// </summary>
        private List<BusinessEntityEditModel> relatedBEList = new();

        private Silver.Models.EditModel.BusinessEntity.Property referencingProperty;

        #endregion

    }
}
