/*
 * Renders the controls for one security pre-check of a business entity: a row of icon buttons and
 * a Syncfusion modal dialog holding an edit form. When NewPreCheck is false it shows edit and
 * delete buttons for an existing PreCheck. When it is true it shows an add button, which creates a
 * PreCheck with the next free priority. Every form field writes straight into the PreCheck object,
 * so the object changes while the user types, before the parent is told anything. Submitting hides
 * the dialog, passes the object to OnUpdateOrAdd and then clears PreCheck; delete asks for
 * confirmation through the JS handler before calling OnDelete. The dialog is only in the render
 * tree while PreCheck is non-null, and IsVisible decides whether it is shown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.General.BasementCalls;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Silver.Blazor.ExtendedServices;

using Silver.Models.EditModel.BusinessEntity;

using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab.Modals;

/// <summary>
/// Builds its markup by hand in BuildRenderTree, with no Razor template, so every element,
/// attribute and sequence number below is written out explicitly.
/// </summary>
public class PreCheckModalComponent : SilverSolutionComponentBase
{
        /// <summary>
        /// Supplied by an ancestor cascading a value named "BusinessEntity". Its Name feeds the
        /// breadcrumb, its Security exception and filter lists feed the dropdowns, and its existing
        /// pre-checks set the priority of a new one.
        /// </summary>
        [CascadingParameter(Name="BusinessEntity")]public BusinessEntityEditModel BusinessEntity { get; set; }
        /// <summary>
        /// The object being edited. In new mode it stays null until AddNewPreCheck creates one. It
        /// is set back to null after a submit or a delete, which drops the dialog from the render
        /// tree. As a parameter, it can be reassigned whenever the parent re-renders.
        /// </summary>
        [Parameter] public PreCheck PreCheck { get; set; }
        /// <summary>
        /// Chooses between the edit/delete buttons and the add button, and labels the dialog's
        /// submit button "Update" or "Add".
        /// </summary>
        [Parameter] public bool NewPreCheck { get; set; } = false;

        /// <summary>
        /// Receives the edited or newly created PreCheck when the submit button is pressed; this
        /// component does not add it to any list itself.
        /// </summary>
        [Parameter] public EventCallback<PreCheck> OnUpdateOrAdd { get; set; }
        /// <summary>
        /// Receives the PreCheck only after the user confirms the delete prompt.
        /// </summary>
        [Parameter] public EventCallback<PreCheck> OnDelete { get; set; }

        /// <summary>
        /// Sequence numbers are fixed per source position, and Blazor's diffing uses them to match
        /// old and new output. Each branch therefore uses its own range: 0–8 for edit/delete and
        /// 9–12 for add. New elements need new, unused numbers.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Existing pre-check: an edit button that only reveals the dialog and a delete button
            // that asks for confirmation first.
            if (!NewPreCheck)
            {
                builder.OpenElement(0, "button");
                builder.AddAttribute(1, "class", "btn btn-sm text-primary");
                builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EditPreCheck));
                builder.AddMarkupContent(3, "<i class=\"fa fa-edit text-primary\"></i>");
                builder.CloseElement();
                builder.AddMarkupContent(4, "\n    ");
                builder.OpenElement(5, "button");
                builder.AddAttribute(6, "class", "btn btn-sm text-danger");
                builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeletePreCheck));
                builder.AddMarkupContent(8, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                builder.CloseElement();
            }
            else
            {
                // New pre-check: a single add button that creates the object on first click and
                // then opens the dialog.
                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "class", "btn btn-sm text-success");
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewPreCheck));
                builder.AddMarkupContent(12, "<i class=\"fa fa-plus\"></i>");
                builder.CloseElement();
            }

            // The header and content dereference PreCheck, so the dialog is built only when there
            // is an object to show. In new mode that means after the add button has been clicked.
            if (PreCheck != null)
            {
                builder.OpenComponent<SfDialog>(13);
                builder.AddComponentParameter(14, "AllowDragging", true);
                builder.AddComponentParameter(15, "IsModal", true);
                builder.AddComponentParameter(16, "ShowCloseIcon", true);
                builder.AddComponentParameter(17, "Width", "50%");
                // Visible and VisibleChanged together form a two-way binding on IsVisible, so
                // closing the dialog with its own icon keeps the field in sync.
                builder.AddComponentParameter(18, "Visible", IsVisible);
                builder.AddComponentParameter(19, "VisibleChanged", EventCallback.Factory.Create<bool>(this, value => IsVisible = value));
                builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(dialogBuilder =>
                {
                    dialogBuilder.OpenComponent<DialogEvents>(21);
                    dialogBuilder.AddComponentParameter(22, "OnClose", EventCallback.Factory.Create<BeforeCloseEventArgs>(this, OnModalClose));
                    // Clicking the dark overlay outside the modal closes it. Field values typed so
                    // far remain on the PreCheck object.
                    dialogBuilder.AddComponentParameter(23, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => IsVisible = false));
                    dialogBuilder.CloseComponent();
                    dialogBuilder.AddMarkupContent(24, "\n        ");
                    dialogBuilder.OpenComponent<DialogTemplates>(25);
                    dialogBuilder.AddComponentParameter(26, "Header", (RenderFragment)BuildHeader);
                    // Numbering continues after the header's range (27–42), so the content
                    // fragment starts at 44.
                    dialogBuilder.AddComponentParameter(43, "Content", (RenderFragment)BuildContent);
                    dialogBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Breadcrumb path: entity name, Security, Prechecks, then the pre-check's name. A null or
        /// empty name shows as "New Precheck", which is what a freshly added object shows until a
        /// name is typed.
        /// </summary>
        private void BuildHeader(RenderTreeBuilder builder)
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
            builder.AddMarkupContent(36, "\n                            ");
            builder.AddMarkupContent(37, "<li class=\"breadcrumb-item\">Security</li>\n                            ");
            builder.AddMarkupContent(38, "<li class=\"breadcrumb-item\">Prechecks</li>\n                            ");
            builder.OpenElement(39, "li");
            builder.AddAttribute(40, "class", "breadcrumb-item active");
            builder.AddAttribute(41, "aria-current", "page");
            builder.AddContent(42, string.IsNullOrEmpty(PreCheck.Name) ? "New Precheck" : PreCheck.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Lays the form out as a fixed-layout table. Each row holds five cells: label, field,
        /// empty spacer, label, field. Rows whose fields are hidden fill their slots with empty
        /// cells so the columns stay aligned.
        /// </summary>
        private void BuildContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(44, "div");
            builder.OpenElement(45, "table");
            builder.AddAttribute(46, "class", "table table-sm table-valign-center");
            builder.AddAttribute(47, "style", "table-layout:fixed");
            builder.OpenElement(48, "tbody");

            builder.OpenElement(49, "tr");
            builder.AddMarkupContent(50, "<td width=\"10%\">Name</td>\n                                ");
            builder.OpenElement(51, "td");
            builder.AddAttribute(52, "width", "40%");
            builder.OpenComponent<SfTextBox>(53);
            // The Value / ValueChanged / ValueExpression trio is what @bind-Value expands to in
            // Razor. The callback writes the typed text into the PreCheck property.
            builder.AddComponentParameter(54, "Value", PreCheck.Name);
            builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PreCheck.Name = value));
            builder.AddComponentParameter(56, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => PreCheck.Name));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(57, "\n                                <td width=\"%\"></td>\n                                ");
            builder.AddMarkupContent(58, "<td width=\"10%\">Block Message</td>\n                                ");
            builder.OpenElement(59, "td");
            builder.AddAttribute(60, "width", "40%");
            builder.OpenComponent<SfTextBox>(61);
            builder.AddComponentParameter(62, "Value", PreCheck.BlockMessage);
            builder.AddComponentParameter(63, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PreCheck.BlockMessage = value));
            builder.AddComponentParameter(64, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => PreCheck.BlockMessage));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(65, "\n                            ");

            builder.OpenElement(66, "tr");
            builder.AddMarkupContent(67, "<td>CRUD Method</td>\n                                ");
            builder.OpenElement(68, "td");
            builder.OpenComponent<SfDropDownList<string, string>>(69);
            // CRUD Method is chosen from a fixed list of four strings, and the chosen string
            // itself is stored in CrudMethod.
            builder.AddComponentParameter(70, "DataSource", new List<string> { "Create", "Retrieve", "Update", "Delete" });
            builder.AddComponentParameter(71, "Value", PreCheck.CrudMethod);
            builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PreCheck.CrudMethod = value));
            builder.AddComponentParameter(73, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => PreCheck.CrudMethod));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(74, "\n                                <td></td>\n                                ");
            builder.AddMarkupContent(75, "<td>Priority</td>\n                                ");
            builder.OpenElement(76, "td");
            // Integer-only input with the spin buttons hidden. AddNewPreCheck pre-fills it for a
            // new pre-check, and the user can overwrite it freely.
            builder.OpenComponent<SfNumericTextBox<int>>(77);
            builder.AddComponentParameter(78, "ShowSpinButton", false);
            builder.AddComponentParameter(79, "Value", PreCheck.Priority);
            builder.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<int>(this, value => PreCheck.Priority = value));
            builder.AddComponentParameter(81, "ValueExpression", (System.Linq.Expressions.Expression<Func<int>>)(() => PreCheck.Priority));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(82, "\n                            ");

            builder.OpenElement(83, "tr");
            builder.AddMarkupContent(84, "<td>Action</td>\n                                ");
            builder.OpenElement(85, "td");
            builder.OpenElement(86, "div");
            builder.AddAttribute(87, "class", "btn-group btn-group p-0 m-0 w-100");
            builder.AddAttribute(88, "role", "group");
            builder.OpenElement(89, "button");
            builder.AddAttribute(90, "type", "button");
            // Action is stored as one of the strings "Allow", "Block" or "Filter", and the
            // matching button gets the "active" class. Each click goes through an EventCallback on
            // this component, so the form re-renders and the Filter-only rows appear or disappear
            // immediately.
            builder.AddAttribute(91, "class", "btn btn-outline-secondary px-1 py-0 " + (PreCheck.Action == "Allow" ? "active" : ""));
            builder.AddAttribute(92, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PreCheck.Action = "Allow"));
            builder.AddMarkupContent(93, "\n                                            Allow\n                                        ");
            builder.CloseElement();
            builder.AddMarkupContent(94, "\n                                        ");
            builder.OpenElement(95, "button");
            builder.AddAttribute(96, "type", "button");
            builder.AddAttribute(97, "class", "btn btn-outline-secondary px-1 py-0 " + (PreCheck.Action == "Block" ? "active" : ""));
            builder.AddAttribute(98, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PreCheck.Action = "Block"));
            builder.AddMarkupContent(99, "\n                                            Block\n                                        ");
            builder.CloseElement();
            builder.AddMarkupContent(100, "\n                                        ");
            builder.OpenElement(101, "button");
            builder.AddAttribute(102, "type", "button");
            builder.AddAttribute(103, "class", "btn btn-outline-secondary px-1 py-0 " + (PreCheck.Action == "Filter" ? "active" : ""));
            builder.AddAttribute(104, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PreCheck.Action = "Filter"));
            builder.AddMarkupContent(105, "\n                                            Filter\n                                        ");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(106, "\n                                <td></td>\n                                ");
            builder.AddMarkupContent(107, "<td>Function</td>\n                                ");
            builder.OpenElement(108, "td");
            builder.OpenComponent<BasementCallSelector>(109);
            builder.AddComponentParameter(110, "Value", PreCheck.Function);
            // Unlike the other fields, the setter is passed as a plain Action<string> delegate,
            // not as an EventCallback created against this component.
            builder.AddComponentParameter(111, "ValueChanged", new Action<string>(value => PreCheck.Function = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(112, "\n                            ");

            builder.OpenElement(113, "tr");
            // The exception group picker only appears when Action is "Filter". Otherwise two empty
            // cells take its place; a value chosen earlier stays on the object.
            if (PreCheck.Action == "Filter")
            {
                builder.AddMarkupContent(114, "<td>Exception Group</td>\n                                    ");
                builder.OpenElement(115, "td");
                // A null Exceptions section or an empty list shows a text note instead of an empty
                // dropdown. Security itself is dereferenced without a check.
                if (BusinessEntity.Security.Exceptions == null || BusinessEntity.Security.Exceptions.Exception.Count == 0)
                {
                    builder.AddMarkupContent(116, "<div>No Exception</div>");
                }
                else
                {
                    builder.OpenComponent<SfDropDownList<string, string>>(117);
                    // The choices are the exception names, and the single selected name is stored
                    // as a string in ExceptionGroups.
                    builder.AddComponentParameter(118, "DataSource", BusinessEntity.Security.Exceptions.Exception.Select(x => x.Name).ToList());
                    builder.AddComponentParameter(119, "Value", PreCheck.ExceptionGroups);
                    builder.AddComponentParameter(120, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PreCheck.ExceptionGroups = value));
                    builder.AddComponentParameter(121, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => PreCheck.ExceptionGroups));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(122, "<td></td>\n                                    <td></td>");
            }
            builder.AddMarkupContent(123, "<td></td>");
            // Domain fields appear only when the solution configuration (from the base class) is
            // multi-domain. Otherwise the row is padded with two empty cells.
            if (Solution.Configuration.Domains.IsMultiDomain)
            {
                builder.AddMarkupContent(124, "<td>Domain</td>\n                                    ");
                builder.OpenElement(125, "td");
                builder.OpenComponent<DomainDropDownComponent>(126);
                builder.AddComponentParameter(127, "Value", PreCheck.BasementDomain);
                builder.AddComponentParameter(128, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PreCheck.BasementDomain = value));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(129, "<td></td>\n                                    <td></td>");
            }
            builder.CloseElement();
            builder.AddMarkupContent(130, "\n                            ");

            builder.OpenElement(131, "tr");
            if (PreCheck.Action == "Filter")
            {
                builder.AddMarkupContent(132, "<td>Filter Groups</td>\n                                    ");
                builder.OpenElement(133, "td");
                // Same pattern as the exception row: a null or empty filter list shows "No
                // Filter", otherwise the filter names are listed and one name is stored in
                // FilterGroups.
                if (BusinessEntity.Security.Filters == null || BusinessEntity.Security.Filters.Filter.Count == 0)
                {
                    builder.AddMarkupContent(134, "<div>No Filter</div>");
                }
                else
                {
                    builder.OpenComponent<SfDropDownList<string, string>>(135);
                    builder.AddComponentParameter(136, "DataSource", BusinessEntity.Security.Filters.Filter?.Select(x => x.Name).ToList());
                    builder.AddComponentParameter(137, "Value", PreCheck.FilterGroups);
                    builder.AddComponentParameter(138, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PreCheck.FilterGroups = value));
                    builder.AddComponentParameter(139, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => PreCheck.FilterGroups));
                    builder.CloseComponent();
                }
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(140, "<td></td>\n                                    <td></td>");
            }
            builder.AddMarkupContent(141, "<td></td>");
            if (Solution.Configuration.Domains.IsMultiDomain)
            {
                builder.AddMarkupContent(142, "<td>Identifier</td>\n                                    ");
                builder.OpenElement(143, "td");
                builder.OpenComponent<DomainIdentifierDropDownComponent>(144);
                // The identifier dropdown receives the currently selected BasementDomain, so
                // picking a domain in the row above feeds into this control.
                builder.AddComponentParameter(145, "Domain", PreCheck.BasementDomain);
                builder.AddComponentParameter(146, "Value", PreCheck.BasementDomainIdentifier);
                builder.AddComponentParameter(147, "ValueChanged", EventCallback.Factory.Create<string>(this, value => PreCheck.BasementDomainIdentifier = value));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(148, "<td></td>\n                                    <td></td>");
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(149, "\n                    ");
            builder.OpenElement(150, "div");
            builder.AddAttribute(151, "class", "d-flex justify-content-end");
            // Both branches call the same UpdateOrAddPreCheck handler; only the button label
            // differs.
            if (!NewPreCheck)
            {
                builder.OpenElement(152, "button");
                builder.AddAttribute(153, "class", "btn btn-primary");
                builder.AddAttribute(154, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateOrAddPreCheck));
                builder.AddContent(155, "Update");
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(156, "button");
                builder.AddAttribute(157, "class", "btn btn-primary");
                builder.AddAttribute(158, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, UpdateOrAddPreCheck));
                builder.AddContent(159, "Add");
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
    {
        }
        /// <summary>
        /// Order matters. The dialog is hidden first, then the parent gets the same mutated object,
        /// then the component re-renders. Only after that is PreCheck cleared, so the next add
        /// click in new mode builds a fresh object instead of reusing the submitted one.
        /// </summary>
        private async Task UpdateOrAddPreCheck()
        {
            IsVisible = false;

            await OnUpdateOrAdd.InvokeAsync(PreCheck);
            await InvokeAsync(StateHasChanged);
            PreCheck = null;
        }
        /// <summary>
        /// Runs on the dialog's OnClose event and mirrors the close in IsVisible. Unsaved edits
        /// stay on the object, since the fields were bound directly.
        /// </summary>
        private void OnModalClose()
        {
            IsVisible = false;
            StateHasChanged();
        }
        /// <summary>
        /// Only reveals the dialog. The PreCheck already supplied by the parent is edited in place.
        /// </summary>
        private void EditPreCheck()
        {
            IsVisible = true;
            StateHasChanged();
        }
        /// <summary>
        /// A new object is created only when none exists yet, so closing the dialog and clicking
        /// add again reopens the same unsaved draft. Priority is one more than the highest existing
        /// one, e.g. existing priorities 1, 3, 2 give 4; an empty list gives 1. This reads
        /// Security.PreChecks.PreCheck without null checks, so both must be non-null.
        /// </summary>
        private void AddNewPreCheck()
        {
            if (NewPreCheck && PreCheck == null)
            {
                PreCheck = new PreCheck();

                if (BusinessEntity.Security.PreChecks.PreCheck.Count == 0)
                {
                    PreCheck.Priority = 1;
                }
                else
                {
                    PreCheck.Priority = BusinessEntity.Security.PreChecks.PreCheck.Max(x => x.Priority) + 1;
                }
            }
            IsVisible = true;
            StateHasChanged();
        }
        /// <summary>
        /// Public entry point that lets a parent holding a reference to this component open the
        /// dialog directly. It does not create a PreCheck, so it has no visible effect while
        /// PreCheck is null.
        /// </summary>
        public void ShowModal()
        {
            IsVisible = true;
            StateHasChanged();
        }
        /// <summary>
        /// Supplies the browser confirmation prompt used before deleting.
        /// </summary>
        [Inject] ISilverJsHandler jsHandler { get; set; }
        /// <summary>
        /// If the user cancels the prompt, nothing changes and the dialog state is left as it was.
        /// On confirm, the dialog is hidden, the parent is notified, and PreCheck is cleared before
        /// re-rendering.
        /// </summary>
        private async Task DeletePreCheck()
        {
            if (await jsHandler.Confirm("This change is irreversible, do you want to continue?"))
            {
                IsVisible = false;
                await OnDelete.InvokeAsync(PreCheck);
                this.PreCheck = null;
                await InvokeAsync(StateHasChanged);
            }
            
        }

        /// <summary>
        /// Bound to the dialog's Visible parameter; every open and close path in this component
        /// sets it and then re-renders.
        /// </summary>
        public bool IsVisible { get; set; } = false;
}
