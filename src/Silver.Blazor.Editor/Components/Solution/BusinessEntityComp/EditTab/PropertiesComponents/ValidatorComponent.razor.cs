/*
 * Receives a Validators object and the data type of the property it belongs to as parameters from
 * the parent component.
 */
using Microsoft.AspNetCore.Components;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents
{
    public partial class ValidatorComponent
    {
        [Parameter]
        public Validators Validators { get; set; }
        [Parameter]
        public string PropertyDataType { get; set; }
        private void ParseParameterValues()
        {

        }
    }
}
