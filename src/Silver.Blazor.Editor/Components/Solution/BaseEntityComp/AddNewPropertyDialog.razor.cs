/*
 * Adds a new property to a base entity once its name is confirmed unused. Validation strips spaces
 * from the typed name and checks it against the entity's existing property names. On a clash it
 * sets the error text and stops. Otherwise AddProperty passes the solution, entity, name, data
 * type and Index to the edit service. It then clears the inputs, notifies the parent through
 * PropertyListUpdated and closes the dialog through DialogClose.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Silver.Application;
using Silver.Models.EditModel;
using Silver.Services.EditorServices;
using System;
using System.Linq;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
{
    public partial class AddNewPropertyDialog
    {
        [Parameter]
        public BaseEntityEditModel BaseEntity { get; set; }

        [CascadingParameter(Name = "Solution")]
        public SilverSolution Solution { get; set; }

        [Inject]
        private IBaseEntityEditService baseEntityEditService { get; set; }

        [Parameter]
        public EventCallback PropertyListUpdated { get; set; }
        [Parameter]
        public EventCallback DialogClose { get; set; }
        [Parameter]
        public bool DialogPopup { get; set; }
        [Parameter]
        public int Index { get; set; }
        private string newPropertyName = "";
        private string newPropertyDataType = "";

        private string error = "";
        private void Validation()
        {
            // All spaces are removed, not only the ends, so "Order Date" is both checked and saved
            // as "OrderDate".
            newPropertyName = newPropertyName.Replace(" ", "");
            // Both sides are trimmed and lowercased, so "orderdate" is rejected when "OrderDate"
            // already exists.
            if (BaseEntity.Properties.Property.Any(x => x.BaseEntityPropertyName.Trim().ToLower() == newPropertyName.Trim().ToLower()))
            {
                error = "Name does existed!";
            }
            else
            {
                error = "";
                AddProperty();
            }
        }

        private void AddProperty()
        {
            baseEntityEditService.AddNewProperty(Solution, BaseEntity, newPropertyName, newPropertyDataType, Index);
            // The fields are cleared only after a successful add, so a rejected name stays in the
            // input for correction.
            newPropertyName = "";
            newPropertyDataType = "";
            PropertyListUpdated.InvokeAsync();
            CloseDialog();
        }

        private void CloseDialog()
        {
            // The local flag is reset before the parent is notified through DialogClose.
            DialogPopup = false;
            DialogClose.InvokeAsync();
        }
    }
}
