/*
 * Renders a searchable Syncfusion dropdown of the business entity lists for BusinessEntityName and
 * two-way binds the chosen list's Name as a string. The lists are reloaded from the edit service
 * on every parameter set. A pick flows through the Value setter, which raises ValueChanged and
 * OnEditModelSelect with the matching edit model. Items in DisableItemList are blocked by
 * cancelling the select event before the value changes. A cascaded EditContext with validation
 * messages switches the CSS class to an error class while nothing is selected.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using Silver.Blazor.Editor.Components.General;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
    public class BusinessEntityListDropDownComponent : SilverSolutionComponentBase
    {
        #region Inject
        [Inject]
        private IBusinessEntityListEditService belListEditService { get; set; }
        #endregion

        #region Parametrs
        [Parameter]
        public bool ShowClearButton { get; set; }

        public List<BusinessEntityListEditModel> belList { get; set; }
        [Parameter]
        public string CssString { get; set; }

        [Parameter]
        public string BusinessEntityName { get; set; }

        [Parameter]
        public string ControllerName { get; set; }
        #endregion

        /// <summary>
        /// Builds the dropdown fragment used by both branches of BuildRenderTree; Text and Value
        /// both map to Name, so the bound string is the list's Name.
        /// </summary>
        private RenderFragment RenderDropdown() =>
            (__builder2) =>
            {
                __builder2.OpenComponent<SfDropDownList<string, BusinessEntityListEditModel>>(5);
                __builder2.AddComponentParameter(6, "CssClass", cssClass);
                __builder2.AddComponentParameter(7, "ShowClearButton", ShowClearButton);
                __builder2.AddComponentParameter(8, "Enabled", Enabled);
                __builder2.AddComponentParameter(9, "Placeholder", PlaceHolder);
                __builder2.AddComponentParameter(10, "AllowFiltering", true);
                __builder2.AddComponentParameter(11, "FilterType", FilterType.Contains);
                __builder2.AddComponentParameter(12, "DataSource", belList);
                __builder2.AddComponentParameter(13, "Width", Width);
                __builder2.AddComponentParameter(14, "Value", Value);
                // Writing through the Value property, not the field, makes a user pick also fire
                // ValueChanged and OnEditModelSelect.
                __builder2.AddComponentParameter(15, "ValueChanged", EventCallback.Factory.Create<string>(this, (string __value) => Value = __value));
                __builder2.AddComponentParameter(16, "ValueExpression", (Expression<Func<string>>)(() => Value));
                __builder2.AddAttribute(17, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<DropDownListFieldSettings>(18);
                    __builder3.AddComponentParameter(19, "Text", "Name");
                    __builder3.AddComponentParameter(20, "Value", "Name");
                    __builder3.CloseComponent();
                    __builder3.OpenComponent<DropDownListEvents<string, BusinessEntityListEditModel>>(22);
                    // SelectBusinessEntity runs before the value is committed, so it can veto
                    // picks of disabled items.
                    __builder3.AddComponentParameter(23, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<BusinessEntityListEditModel>>(this, SelectBusinessEntity));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            };
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // A non-empty placeholder also becomes tooltip text wrapped around the dropdown;
            // without one the dropdown renders bare.
            if (!string.IsNullOrEmpty(PlaceHolder) && PlaceHolder.Length > 0)
            {
                __builder.OpenComponent<TooltipComponent>(0);
                __builder.AddComponentParameter(1, "Text", PlaceHolder);
                __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
                {
                    __builder2.AddContent(3, RenderDropdown());
                }));
                __builder.CloseComponent();
            }
            else
            {
                __builder.AddContent(4, RenderDropdown());
            }
        }
        #region LifeCycle
        /// <summary>
        /// When a value is set but SelectedBeList doesn't carry that Name, the match is looked up
        /// again and OnEditModelSelect is raised only if one exists; for example value "Orders"
        /// with SelectedBeList null selects the list named "Orders", or stays null and raises
        /// nothing.
        /// </summary>
        protected override void OnParametersSet()
        {
            belList = belListEditService.GetByBusinessEntityName(Solution, BusinessEntityName);

            if (!string.IsNullOrEmpty(value) && value.Length > 0)
            {
                if (SelectedBeList == null || SelectedBeList.Name != value)
                {
                    SelectedBeList = belList.FirstOrDefault(x => x.Name == value);
                    if (SelectedBeList != null)
                    {
                        OnEditModelSelect.InvokeAsync(SelectedBeList);
                    }
                }
            }

            // cssClass is seeded from CssString only while empty, so a class already set by
            // UpdateUIOnValidation is kept.
            if (string.IsNullOrEmpty(cssClass))
            {
                cssClass = CssString;
            }
        }
        #endregion

        /// <summary>
        /// Cached match for the current Value; OnParametersSet compares its Name to avoid
        /// re-raising OnEditModelSelect while the name is unchanged.
        /// </summary>
        public BusinessEntityListEditModel SelectedBeList { get; set; }
        #region BuilderProperties
        [Parameter]
        public string PlaceHolder { get; set; }
        [Parameter]
        public string Width { get; set; } = "100%";
        #endregion

        #region Properties
        [Parameter]
        public bool Enabled { get; set; } = true;

        private string cssClass;
        private string value;

        [Parameter]
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // Notifications fire only for a non-null value that differs from the stored one,
                // so assigning null is stored silently. OnEditModelSelect receives null when no
                // list has that Name, and is skipped entirely before belList is loaded.
                if (value != null && this.value != value)
                {
                    ValueChanged.InvokeAsync(value);

                    if (belList != null)
                    {
                        var selected = belList.FirstOrDefault(x => x.Name == value);
                        OnEditModelSelect.InvokeAsync(selected);
                    }
                }

                // The value is stored after the callbacks, and validation styling is recomputed on
                // every assignment, repeats included.
                this.value = value;
                UpdateUIOnValidation();
            }
        }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        #endregion
        #region Events

        [Parameter]
        public EventCallback<BusinessEntityListEditModel> OnEditModelSelect { get; set; }
        #endregion
        #region backgroundprocesses
        [CascadingParameter(Name = "EditContext")]
        public EditContext EditContext { get; set; }

        /// <summary>
        /// Replaces the class with "e-error" only when the form has any validation message and no
        /// value is selected; otherwise CssString is restored, which also clears a previous error
        /// state.
        /// </summary>
        private void UpdateUIOnValidation()
        {
            if (EditContext != null && EditContext.GetValidationMessages().Any() && string.IsNullOrEmpty(Value))
            {
                cssClass = "e-error";
            }
            else
            {
                cssClass = CssString;
            }
        }

        /// <summary>
        /// Items are matched against the data items with the == operator.
        /// </summary>
        [Parameter]
        public List<BusinessEntityListEditModel> DisableItemList { get; set; }

        private bool IsItemDisable(BusinessEntityListEditModel item)
        {
            if (DisableItemList != null && DisableItemList.Count > 0)
            {
                if (DisableItemList.Any(x => x == item))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Cancelling the event keeps a disabled item from becoming the value; a null or empty
        /// DisableItemList lets every pick through.
        /// </summary>
        private void  SelectBusinessEntity(SelectEventArgs<BusinessEntityListEditModel> args)
        {
            if (DisableItemList != null && DisableItemList.Count > 0)
            {
                if (DisableItemList.Any(x => x == args.ItemData))
                {
                    args.Cancel=true;
                }
            }
        }
        #endregion
    }
}
