/*
 * Renders the row buttons for one security filter of a business entity, plus a modal dialog to
 * edit it. The render tree is built by hand with RenderTreeBuilder instead of markup. In edit mode
 * it shows edit and delete buttons; in new mode it shows an add button that creates an empty
 * Filter on first use. The dialog exists only while Filter is non-null, and IsVisible, set by the
 * buttons, dialog events and ShowModal before each re-render, decides whether it shows. The inputs
 * write straight into the Filter instance; Update/Add passes that same instance to OnUpdateOrAdd,
 * confirmed delete passes it to OnDelete, and both then drop the local reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Silver.Blazor.ExtendedServices;
using Silver.Configuration;
using Silver.Extensions;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.ViewModels;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.Schedule;
using System.Linq.Expressions;
using System.Text.Json;
using static Silver.Services.EditorServices.EditorService;
using EditContext = Microsoft.AspNetCore.Components.Forms.EditContext;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab.Modals
{
    /// <summary>
    /// Must receive a cascaded BusinessEntity before the dialog renders, because the header, the
    /// property dropdown and the filter group list all read from it.
    /// </summary>
    public class FilterModalComponent : SilverSolutionComponentBase
    {
        [CascadingParameter(Name = "BusinessEntity")]
        public BusinessEntityEditModel BusinessEntity { get; set; }
        [Inject]
        IEditorService editorService { get; set; }
        [Inject]
        ISilverJsHandler jsHandler { get; set; }

        /// <summary>
        /// The instance being edited. The dialog's inputs assign its properties directly, so edits
        /// reach the caller's object as the user types, even if the dialog is then closed without
        /// pressing Update.
        /// </summary>
        [Parameter]
        public Filter Filter { get; set; }
        /// <summary>
        /// Chooses the button set on the row (edit/delete versus add) and the label of the dialog's
        /// confirm button.
        /// </summary>
        [Parameter]
        public bool NewFilter { get; set; } = false;
        [Parameter]
        public EventCallback<Filter> OnUpdateOrAdd { get; set; }
        [Parameter]
        public EventCallback<Filter> OnDelete { get; set; }

        Filter origin;
        /// <summary>
        /// Loaded once in OnInitialized; feeds the Operator dropdown, which shows each item's Text
        /// and stores its Value.
        /// </summary>
        List<SilverComboBoxModel> searchOperators;
        /// <summary>
        /// Bound to the dialog's Visible parameter and written back through VisibleChanged, so it
        /// stays in sync when the dialog closes itself.
        /// </summary>
        public bool IsVisible { get; set; } = false;

        /// <summary>
        /// Sequence numbers are fixed per source position so the diff can match elements across
        /// renders; each branch uses its own range, so switching NewFilter replaces the buttons
        /// instead of patching them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!NewFilter)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "class", "btn btn-sm text-primary");
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditFilter));
                builder.AddMarkupContent(3, "<i class=\"fa fa-edit text-primary\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(4, " ");
                builder.OpenElement(5, "button");
                builder.AddAttribute(6, "class", "btn btn-sm text-danger");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeleteFilter));
                builder.AddMarkupContent(8, "<i class=\"fas fa-trash-alt\"></i>");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "class", "btn btn-sm text-success");
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewFilter));
                builder.AddMarkupContent(12, "<i class=\"fa fa-plus\"></i>");
                builder.CloseElement();
            }

            // With no Filter the dialog is left out of the tree entirely, so an add flow must
            // create a Filter (AddNewFilter) before setting IsVisible has any visible effect.
            if (Filter != null)
            {
                builder.OpenComponent<SfDialog>(13);
                builder.AddAttribute(14, "AllowDragging", true);
                builder.AddAttribute(15, "IsModal", true);
                builder.AddAttribute(16, "ShowCloseIcon", true);
                builder.AddAttribute(17, "Width", "40%");
                builder.AddAttribute(18, "Visible", IsVisible);
                // Runs when the dialog hides itself through the close icon, keeping IsVisible
                // false so the next render does not reopen it.
                builder.AddAttribute(19, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
                builder.AddAttribute(20, "ChildContent", (RenderFragment)BuildDialogContent);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Wires both ways of dismissing the dialog (close event and clicking the modal overlay) to
        /// clear IsVisible, then supplies header and body templates.
        /// </summary>
        private void BuildDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DialogEvents>(21);
            builder.AddAttribute(22, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, OnModalClose));
            builder.AddAttribute(23, "OnOverlayModalClick", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.OverlayModalClickEventArgs>(this, () => IsVisible = false));
            builder.CloseComponent();

            builder.OpenComponent<DialogTemplates>(25);
            builder.AddAttribute(26, "Header", (RenderFragment)BuildDialogHeader);
            builder.AddAttribute(43, "Content", (RenderFragment)BuildDialogBody);
            builder.CloseComponent();
        }

        /// <summary>
        /// Breadcrumb of entity name, "Security", "Filters" and the filter name, which falls back
        /// to "New Filter" when the name is null or empty.
        /// </summary>
        private void BuildDialogHeader(RenderTreeBuilder builder)
        {
            builder.OpenElement(27, "div");
            builder.OpenElement(28, "nav");
            builder.AddAttribute(29, "aria-label", "breadcrumb");
            builder.OpenElement(30, "ol");
            builder.AddAttribute(31, "class", "breadcrumb bg-white");

            builder.OpenElement(32, "li");
            builder.AddAttribute(33, "class", "breadcrumb-item");
            builder.AddContent(34, "BusinessEntity: ");
            builder.AddContent(35, BusinessEntity.Name);
            builder.CloseElement();

            builder.AddMarkupContent(37, "<li class=\"breadcrumb-item\">Security</li>");
            builder.AddMarkupContent(38, "<li class=\"breadcrumb-item\">Filters</li>");

            builder.OpenElement(39, "li");
            builder.AddAttribute(40, "class", "breadcrumb-item active");
            builder.AddAttribute(41, "aria-current", "page");
            builder.AddContent(42, string.IsNullOrEmpty(Filter.Name) ? "New Filter" : Filter.Name);
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Each row has a label cell spanning 10 columns and an editor cell spanning 20, so with
        /// the fixed table layout labels take about a third of the width.
        /// </summary>
        private void BuildDialogBody(RenderTreeBuilder builder)
        {
            builder.OpenElement(44, "div");
            builder.OpenElement(45, "table");
            builder.AddAttribute(46, "class", "table table-sm table-valign-center");
            builder.AddAttribute(47, "style", "table-layout:fixed;");
            builder.OpenElement(48, "tbody");

            // Name
            builder.OpenElement(49, "tr");
            builder.AddMarkupContent(50, "<td colspan=\"10\">Name</td>");
            builder.OpenElement(51, "td");
            builder.AddAttribute(52, "colspan", "20");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(53);
            builder.AddAttribute(54, "Value", Filter.Name);
            builder.AddAttribute(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Filter.Name = value));
            // Gives the text box the bound property's identity, which Blazor input components use
            // for field-level tracking alongside Value and ValueChanged.
            builder.AddAttribute(56, "ValueExpression", (Expression<Func<string>>)(() => Filter.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Business entity property
            builder.OpenElement(58, "tr");
            builder.AddMarkupContent(59, "<td colspan=\"10\">Business Entity Property</td>");
            builder.OpenElement(60, "td");
            builder.AddAttribute(61, "colspan", "20");
            builder.OpenComponent<BusinessEntityPropertyDropDown>(62);
            builder.AddAttribute(63, "BusinessEntity", BusinessEntity);
            builder.AddAttribute(64, "Value", Filter.BusinessEntityProperty);
            // Passed as a plain Action rather than an EventCallback, so unlike the other rows a
            // change here updates Filter without by itself re-rendering this component.
            builder.AddAttribute(65, "ValueChanged", (Action<string>)(value => Filter.BusinessEntityProperty = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // CRUD method
            builder.OpenElement(67, "tr");
            builder.AddMarkupContent(68, "<td colspan=\"10\">CRUD Method</td>");
            builder.OpenElement(69, "td");
            builder.AddAttribute(70, "colspan", "20");
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, string>>(71);
            // The CRUD method is stored as one of these four literal strings.
            builder.AddAttribute(72, "DataSource", new List<string> { "Create", "Retrieve", "Update", "Delete" });
            builder.AddAttribute(73, "Value", Filter.CrudMethod);
            builder.AddAttribute(74, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Filter.CrudMethod = value));
            builder.AddAttribute(75, "ValueExpression", (Expression<Func<string>>)(() => Filter.CrudMethod));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Operator
            builder.OpenElement(77, "tr");
            builder.AddMarkupContent(78, "<td colspan=\"10\">Operator</td>");
            builder.OpenElement(79, "td");
            builder.AddAttribute(80, "colspan", "20");
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfDropDownList<string, SilverComboBoxModel>>(81);
            builder.AddAttribute(82, "DataSource", searchOperators);
            builder.AddAttribute(83, "Value", Filter.Operator);
            // Because this goes through an EventCallback, choosing an operator re-renders the
            // body, which swaps the In-Lookup and Values rows below.
            builder.AddAttribute(84, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Filter.Operator = value));
            builder.AddAttribute(85, "ValueExpression", (Expression<Func<string>>)(() => Filter.Operator));
            builder.AddAttribute(86, "ChildContent", (RenderFragment)(operatorBuilder =>
            {
                operatorBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListEvents<string, SilverComboBoxModel>>(87);
                operatorBuilder.CloseComponent();
                operatorBuilder.OpenComponent<Syncfusion.Blazor.DropDowns.DropDownListFieldSettings>(89);
                operatorBuilder.AddAttribute(90, "Value", "Value");
                operatorBuilder.AddAttribute(91, "Text", "Text");
                operatorBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Only the operator "In" selects the lookup editor. Any other value, including
            // null, shows the Values selector instead.
            if (Filter.Operator == "In")
            {
                // Switching away from "In" hides this row but leaves Filter.InLookUp as it was;
                // likewise Filter.Values survives a switch to "In".
                builder.OpenElement(92, "tr");
                builder.AddMarkupContent(93, "<td colspan=\"10\">In-Lookup</td>");
                builder.OpenElement(94, "td");
                builder.AddAttribute(95, "colspan", "20");
                builder.OpenComponent<Silver.Blazor.Editor.Components.General.Dropdowns.LookupDropDownComponent>(96);
                builder.AddAttribute(97, "Value", Filter.InLookUp);
                builder.AddAttribute(98, "ValueChanged", (Action<string>)(value => Filter.InLookUp = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(99, "tr");
                builder.AddMarkupContent(100, "<td colspan=\"10\">Values</td>");
                builder.OpenElement(101, "td");
                builder.AddAttribute(102, "colspan", "20");
                builder.OpenComponent<Silver.Blazor.Editor.Components.General.BasementCalls.BasementCallSelector>(103);
                builder.AddAttribute(104, "Value", Filter.Values);
                builder.AddAttribute(105, "ValueChanged", (Action<string>)(value => Filter.Values = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Overrule exceptions
            builder.OpenElement(106, "tr");
            builder.AddMarkupContent(107, "<td colspan=\"10\">Overrule Exceptions</td>");
            builder.OpenElement(108, "td");
            builder.AddAttribute(109, "colspan", "20");
            builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(110);
            builder.AddAttribute(111, "Checked", Filter.OverruleExceptions);
            builder.AddAttribute(112, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Filter.OverruleExceptions = value));
            builder.AddAttribute(113, "CheckedExpression", (Expression<Func<bool>>)(() => Filter.OverruleExceptions));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Filter group
            builder.OpenElement(115, "tr");
            builder.AddMarkupContent(116, "<td colspan=\"10\">Filter Group</td>");
            builder.OpenElement(117, "td");
            builder.AddAttribute(118, "colspan", "20");
            builder.OpenComponent<Syncfusion.Blazor.DropDowns.SfComboBox<string, string>>(119);
            // Suggestions come from every existing filter of the entity, with null groups turned
            // into empty strings and duplicates kept; groups "A", null, "A" give the list "A", "",
            // "A".
            builder.AddAttribute(120, "DataSource", BusinessEntity.Security.Filters.Filter.Select(x => x.FilterGroup ?? string.Empty).ToList());
            builder.AddAttribute(121, "Value", Filter.FilterGroup);
            builder.AddAttribute(122, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Filter.FilterGroup = value));
            builder.AddAttribute(123, "ValueExpression", (Expression<Func<string>>)(() => Filter.FilterGroup));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(125, "div");
            builder.AddAttribute(126, "class", "d-flex justify-content-end");
            // Both branches call the same handler; only the button label differs.
            if (!NewFilter)
            {
                builder.OpenElement(127, "button");
                builder.AddAttribute(128, "class", "btn btn-primary");
                builder.AddAttribute(129, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateOrAddFilter));
                builder.AddContent(130, "Update");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(131, "button");
                builder.AddAttribute(132, "class", "btn btn-primary");
                builder.AddAttribute(133, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateOrAddFilter));
                builder.AddContent(134, "Add");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// The null check keeps an operator list that is already present instead of asking the
        /// service again.
        /// </summary>
        protected override void OnInitialized()
        {
            if (searchOperators == null)
                searchOperators = editorService.GetExtendedSearchOperators();
        }


        protected override void OnParametersSet()
        {


        }

        /// <summary>
        /// Hides the dialog, lets the parent store or replace the filter, re-renders, and only then
        /// clears Filter. That render still contains the hidden dialog; the next one drops it, and
        /// a later add starts from a fresh Filter because AddNewFilter sees null.
        /// </summary>
        private async Task UpdateOrAddFilter()
        {
            IsVisible = false;
            await OnUpdateOrAdd.InvokeAsync(Filter);
            await this.InvokeAsync(StateHasChanged);
            Filter = null;
        }

        /// <summary>
        /// Handles the dialog's own close event; clearing IsVisible here matches what
        /// VisibleChanged does so both paths leave the same state.
        /// </summary>
        private void OnModalClose()
        {
            IsVisible = false;
            StateHasChanged();
        }

        /// <summary>
        /// Opens the dialog on the Filter supplied by the parent; if that is null, nothing is
        /// rendered to open.
        /// </summary>
        private void EditFilter()
        {
            IsVisible = true;
            StateHasChanged();
        }

        private void AddNewFilter()
        {
            // A Filter is created only when none is held, so reopening after closing without
            // adding keeps the unsaved entries of the earlier attempt.
            if (NewFilter && Filter == null)
            {
                Filter = new Filter();
            }
            IsVisible = true;
            StateHasChanged();
        }

        /// <summary>
        /// Lets a parent holding a reference open the dialog; it creates no Filter, so it only
        /// shows something when Filter is already set.
        /// </summary>
        public void ShowModal()
        {
            IsVisible = true;
            StateHasChanged();
        }

        private async Task DeleteFilter()
        {
            // Only an explicit true from the browser confirmation proceeds; any other result
            // leaves the filter and dialog untouched.
            if (await jsHandler.Confirm("This change is irreversible, do you want to continue?") == true)
            {
                IsVisible = false;
                // Filter is cleared before the re-render, so that render already removes the
                // dialog, unlike the update path.
                await OnDelete.InvokeAsync(Filter);
                Filter = null;
                await this.InvokeAsync(StateHasChanged);
            }
        }
    }
}
