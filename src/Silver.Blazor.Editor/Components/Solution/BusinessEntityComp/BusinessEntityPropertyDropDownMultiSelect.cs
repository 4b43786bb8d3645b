/*
 * Renders a grouped Syncfusion multi-select of a business entity's properties, binding a list of
 * chosen value strings. OnParametersSet rebuilds the options from each base entity of
 * BusinessEntity, filtered by searchability and an exclusion list. A base entity whose Behaviour
 * is "Main" contributes bare property names as values, while the others prefix the entity name.
 * Each Value assignment calls the ValueChanged action and restyles the control from the cascaded
 * EditContext's validation state.
 */
using System.Linq.Expressions;
using Silver.Models.ViewModels;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
    public class BusinessEntityPropertyDropDownMultiSelect : SilverSolutionComponentBase
    {
        private SfDropDownList<string, SilverComboBoxModel> comp;
        private List<SilverComboBoxModel> source;
        private string cssString;
        [Inject]
        private Services.IUserService userService { get; set; }
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<SfMultiSelect<List<string>, SilverComboBoxModel>>(0);
            __builder.AddComponentParameter(1, "Enabled", Enabled);
            __builder.AddComponentParameter(2, "CssClass", cssString);
            __builder.AddComponentParameter(3, "DataSource", source);
            __builder.AddComponentParameter(4, "Value", Value);
            // Selection changes go through the Value setter, so the ValueChanged action sees each
            // new list.
            __builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<List<string>>(this, (List<string> __value) => Value = __value));
            __builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<List<string>>>)(() => Value));
            __builder.AddAttribute(7, "ChildContent", (RenderFragment)((__builder2) =>
            {
                // Text, Value and GroupBy map to the same-named SilverComboBoxModel members, so
                // options are grouped under their base entity's name.
                __builder2.OpenComponent<MultiSelectFieldSettings>(8);
                __builder2.AddComponentParameter(9, "Text", "Text");
                __builder2.AddComponentParameter(10, "Value", "Value");
                __builder2.AddComponentParameter(11, "GroupBy", "GroupBy");
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }

        #region Events
        [Parameter]
        public EventCallback<List<string>> ValueHasChanged { get; set; }
        #endregion
        #region Properties
        [Parameter]
        public Models.EditModel.BusinessEntity.BusinessEntityEditModel BusinessEntity { get; set; }
        [Parameter]
        public List<string> ExcludedProperties { get; set; }
        [Parameter]
        public string CssClass { get; set; }
        [Parameter]
        public bool OnlySearchableFields { get; set; }
        [Parameter]
        public bool IncludeBeName { get; set; } = false;
        [Parameter]
        public string Width { get; set; } = "100%";

        [Parameter]
        public bool Enabled { get; set; } = true;
        #endregion
        #region LifeCycle

        /// <summary>
        /// source is rebuilt from scratch on each parameter set; with a null BusinessEntity the
        /// previous options remain.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (BusinessEntity != null)
            {
                // Seeded once; afterwards UpdateUIOnValidation owns cssString.
                if (string.IsNullOrEmpty(cssString))
                {
                    cssString = CssClass;
                }
                source = new List<SilverComboBoxModel>();
                foreach (var be in BusinessEntity.BaseEntity)
                {
                    foreach (var property in be.Property.Where(x => propertyIsAvailable(x)))
                    {
                        SilverComboBoxModel combobox = new SilverComboBoxModel();
                        // Example: base entity "Customer" with property "City" shows "Customer:
                        // City" when IncludeBeName is set, else "City"; its value is "City" if
                        // Behaviour is "Main", otherwise "Customer.City".
                        if (IncludeBeName)
                        {
                            combobox.Text = be.Name + ": " + property.BaseEntityPropertyName;
                        }
                        else
                        {
                            combobox.Text = property.BaseEntityPropertyName;
                        }
                        if (be.Behaviour == "Main")
                        {
                            combobox.Value = property.BaseEntityPropertyName;
                        }
                        else
                        {
                            combobox.Value = be.Name + "." + property.BaseEntityPropertyName;
                        }
                        combobox.GroupBy = be.Name;
                        // The owning base entity's name is kept under the "BaseEntityName" key for
                        // consumers of the option.
                        combobox.AdditionalData = new Dictionary<string, object>();
                        combobox.AdditionalData.Add("BaseEntityName", be.Name);
                        source.Add(combobox);
                    }
                }

                StateHasChanged();
            }
        }

        /// <summary>
        /// A property is dropped when OnlySearchableFields is on and Search.SearchField is null or
        /// the string "false", or when its name is in ExcludedProperties; property.Search is
        /// dereferenced in that first case, so it must be non-null then.
        /// </summary>
        private bool propertyIsAvailable(Models.EditModel.BusinessEntity.Property property)
        {
            if (OnlySearchableFields && (property.Search.SearchField == null || property.Search.SearchField == "false"))
            {
                return false;
            }
            if (ExcludedProperties != null && ExcludedProperties.Count > 0 && ExcludedProperties.Contains(property.BaseEntityPropertyName))
            {
                return false;
            }
            return true;
        }

        #endregion

        #region BackgroundProcesses


        [Parameter]
        public List<string> Value
        {
            get
            {
                return value;
            }
            set
            {
                // Invoked on every assignment, even an unchanged list, before the new value is
                // stored; a null action is skipped.
                ValueChanged?.Invoke(value);
                this.value = value;
                UpdateUIOnValidation();
            }
        }

        [Parameter]
        public Action<List<string>> ValueChanged { get; set; }

        private List<string> value;

        private async Task ValueUpdated(ChangeEventArgs<List<string>, SilverComboBoxModel> args)
        {
            if (args.Value != null)
            {
                await ValueHasChanged.InvokeAsync(args.Value);
            }
        }

        [CascadingParameter(Name = "EditContext")]
        public EditContext EditContext { get; set; }

        /// <summary>
        /// Unlike the list dropdown, "e-error" is appended to CssClass and doesn't depend on
        /// whether anything is selected: any validation message in the form marks this control.
        /// </summary>
        private void UpdateUIOnValidation()
        {
            if (EditContext != null && EditContext.GetValidationMessages().Any())
            {
                cssString = CssClass + " e-error";
            }
            else
            {
                cssString = CssClass;
            }
        }
        #endregion
    }
}
