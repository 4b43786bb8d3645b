/*
 * Renders the attribute editor for one business-entity property as a fixed-layout table whose
 * inputs write their edits onto the Property object passed in by the parent. Each input is two-way
 * bound: the current value goes down as Value, and a ValueChanged callback assigns the edited
 * value onto Property, after which this component re-renders with the stored value. The domain row
 * is emitted only when the solution configuration is multi-domain, and its identifier dropdown is
 * fed the currently chosen basement domain. The last row shows the property's sort order and
 * passes clicks to the property's own toggle method.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents
{
    /// <summary>
    /// Keeps no edited values in fields of its own; every input reads from and assigns to members
    /// of Property, so the parent that passed that object sees the changes on it.
    /// </summary>
    public class AttributesComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Builds the whole table top to bottom in a single pass. The integer given with each call
        /// is a sequence number that Blazor uses to match elements between renders, so each one
        /// must stay tied to its place in the code and must not be computed or reused at runtime.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "p-2 table-responsive");
            __builder.OpenElement(2, "table");
            __builder.AddAttribute(3, "class", "w-100 table table-valign-center ");
            // With a fixed table layout the browser sizes columns from the cell width attributes
            // instead of their content, which is why the rows below set explicit percentage widths
            // and pad themselves with empty cells.
            __builder.AddAttribute(4, "style", "table-layout:fixed;");
            __builder.OpenElement(5, "tr");
            __builder.AddMarkupContent(6, "<td width=\"10%\">Name</td>\n            ");
            __builder.OpenElement(7, "td");
            __builder.AddAttribute(8, "width", "40%");
            __builder.OpenElement(9, "div");
            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(10);
            // Value alone only displays the name; the next two parameters are what make the box
            // write edits back.
            __builder.AddComponentParameter(11, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Property.BusinessEntityPropertyName));
            // The callback is created with this component as receiver, so after the lambda stores
            // the new name on Property the component re-renders and the box receives the stored
            // value as its next Value.
            __builder.AddComponentParameter(12, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (Action<string>)(__value => this.Property.BusinessEntityPropertyName = __value), this.Property.BusinessEntityPropertyName))));
            // ValueExpression points the input at the bound member,
            // Property.BusinessEntityPropertyName, so it can identify which field it edits, for
            // example for validation inside an edit form; the data itself flows only through Value
            // and ValueChanged.
            __builder.AddComponentParameter(13, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<string>>>((System.Linq.Expressions.Expression<System.Func<string>>)(() => this.Property.BusinessEntityPropertyName)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            // Empty cells fill out the first row so its widths add up: 10% label + 40% input + 1%
            // gap + 10% + 39% = 100%.
            __builder.AddMarkupContent(14, "\n            <td width=\"1%\"></td>\n            <td width=\"10%\"></td>\n            <td width=\"39%\"></td>");
            __builder.CloseElement();
            __builder.AddMarkupContent(15, "\n        ");
            __builder.OpenElement(16, "tr");
            __builder.AddMarkupContent(17, "<td width=\"10%\">Hide From UI</td>\n            ");
            __builder.OpenElement(18, "td");
            // A single cell spans the remaining four columns: 10% label + 90% = 100%.
            __builder.AddAttribute(19, "colspan", "4");
            __builder.AddAttribute(20, "width", "90%");
            // The button group gets two independent two-way bindings, the string HideFromUI state
            // and the HideFromUiMethod action, each with its own changed callback, so the child
            // can update either one without touching the other.
            __builder.OpenComponent<Silver.Blazor.Editor.Components.General.StateMethodButtons.TriStateMethodActionButtons>(21);
            __builder.AddComponentParameter(22, "SourceAction", "HideFromUi");
            __builder.AddComponentParameter(23, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Property.HideFromUI));
            __builder.AddComponentParameter(24, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (Action<string>)(__value => this.Property.HideFromUI = __value), this.Property.HideFromUI))));
            __builder.AddComponentParameter(25, "MethodCallerAction", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.Actions.MethodCallerAction>(this.Property.HideFromUiMethod));
            __builder.AddComponentParameter(26, "MethodCallerActionChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<Silver.Models.Actions.MethodCallerAction>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.Actions.MethodCallerAction>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<Silver.Models.Actions.MethodCallerAction>(this, (Action<Silver.Models.Actions.MethodCallerAction>)(__value => this.Property.HideFromUiMethod = __value), this.Property.HideFromUiMethod))));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(27, "\n        ");
            __builder.OpenElement(28, "tr");
            __builder.AddMarkupContent(29, "<td width=\"10%\">\n                Ordinal Position\n            </td>\n            ");
            __builder.OpenElement(30, "td");
            __builder.AddAttribute(31, "width", "40%");
            __builder.OpenElement(32, "div");
            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<int>>(33);
            // The numeric inputs in this table are given a lower bound of 0.
            __builder.AddComponentParameter(34, "Min", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddComponentParameter(35, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(this.Property.OrdinalPosition));
            __builder.AddComponentParameter(36, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, (Action<int>)(__value => this.Property.OrdinalPosition = __value), this.Property.OrdinalPosition))));
            __builder.AddComponentParameter(37, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<int>>>((System.Linq.Expressions.Expression<System.Func<int>>)(() => this.Property.OrdinalPosition)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(38, "\n            <td width=\"1%\"></td>\n            ");
            // Label for the second numeric input in this row, which binds IdentifierPart the same
            // way OrdinalPosition is bound on the left.
            __builder.AddMarkupContent(39, "<td width=\"10%\">Identifier Part</td>\n            ");
            __builder.OpenElement(40, "td");
            __builder.AddAttribute(41, "width", "40%");
            __builder.OpenElement(42, "div");
            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<int>>(43);
            __builder.AddComponentParameter(44, "Min", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder.AddComponentParameter(45, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(this.Property.IdentifierPart));
            __builder.AddComponentParameter(46, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, (Action<int>)(__value => this.Property.IdentifierPart = __value), this.Property.IdentifierPart))));
            __builder.AddComponentParameter(47, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<int>>>((System.Linq.Expressions.Expression<System.Func<int>>)(() => this.Property.IdentifierPart)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            // When the solution is not multi-domain this row is not rendered at all;
            // BasementDomain and BasementDomainIdentifier on Property are then neither shown nor
            // changed. Sequence numbers 48 to 62 stay reserved for this block whether or not it
            // renders.
            if (Solution.Configuration.Domains.IsMultiDomain)
            {
                __builder.OpenElement(48, "tr");
                __builder.AddMarkupContent(49, "<td width=\"10%\">Basement Domain</td>\n                ");
                __builder.OpenElement(50, "td");
                __builder.AddAttribute(51, "width", "40%");
                __builder.OpenComponent<Silver.Blazor.Editor.Components.General.Dropdowns.DomainDropDownComponent>(52);
                // Only Value and ValueChanged are passed here, with no ValueExpression.
                __builder.AddComponentParameter(53, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Property.BasementDomain));
                __builder.AddComponentParameter(54, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (Action<string>)(__value => this.Property.BasementDomain = __value), this.Property.BasementDomain))));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(55, "\n                <td width=\"1%\"></td>\n                ");
                __builder.AddMarkupContent(56, "<td width=\"10%\">Domain Identifier</td>\n                ");
                __builder.OpenElement(57, "td");
                __builder.AddAttribute(58, "width", "39%");
                __builder.OpenComponent<Silver.Blazor.Editor.Components.General.Dropdowns.DomainIdentifierDropDownComponent>(59);
                // Domain receives the current BasementDomain, so after a new basement domain is
                // picked and this component re-renders, the identifier dropdown gets the new
                // domain along with the current BasementDomainIdentifier.
                __builder.AddComponentParameter(60, "Domain", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Property.BasementDomain));
                __builder.AddComponentParameter(61, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Property.BasementDomainIdentifier));
                __builder.AddComponentParameter(62, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (Action<string>)(__value => this.Property.BasementDomainIdentifier = __value), this.Property.BasementDomainIdentifier))));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            // The UI priority row always renders, directly after the optional domain row.
            __builder.OpenElement(63, "tr");
            __builder.AddMarkupContent(64, "<td width=\"10%\">UI Priority</td>\n            ");
            __builder.OpenElement(65, "td");
            __builder.AddAttribute(66, "width", "40%");
            __builder.OpenElement(67, "div");
            __builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<int>>(68);
            __builder.AddComponentParameter(69, "Min", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            // UiPriority is bound with the same Value, ValueChanged and ValueExpression trio and
            // the same minimum of 0 as the ordinal and identifier inputs.
            __builder.AddComponentParameter(70, "Value", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(this.Property.UiPriority));
            __builder.AddComponentParameter(71, "ValueChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>(this, (Action<int>)(__value => this.Property.UiPriority = __value), this.Property.UiPriority))));
            __builder.AddComponentParameter(72, "ValueExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<System.Func<int>>>((System.Linq.Expressions.Expression<System.Func<int>>)(() => this.Property.UiPriority)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(73, "\n            <td width=\"1%\"></td>\n            ");
            __builder.AddMarkupContent(74, "<td width=\"10%\">Order</td>\n            ");
            __builder.OpenElement(75, "td");
            __builder.AddAttribute(76, "width", "39%");
            __builder.OpenElement(77, "button");
            __builder.AddAttribute(78, "class", "btn btn-outline-secondary order-btn");
            // Clicking calls Property.ToggleOrderMode; because the callback's receiver is this
            // component, the label below is rebuilt after the call from whatever Order then holds.
            __builder.AddAttribute<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(79, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, this.Property.ToggleOrderMode));
            // The label has three states: a null Order shows None, Ascending shows the mode name
            // with a downward-sorting icon, and any other mode shows its name with an
            // upward-sorting icon.
            if (this.Property.Order == null)
            {
                __builder.AddMarkupContent(80, "<span>None</span>");
            }
            else if (this.Property.Order.OrderMode == Silver.Models.Enums.OrderModes.Ascending)
            {
                __builder.OpenElement(81, "span");
                // Order is already known to be non-null in this branch, so the null-conditional
                // does not yield null here; ToString gives the enum member name, for example
                // Ascending.
                __builder.AddContent(82, this.Property.Order?.OrderMode.ToString());
                __builder.CloseElement();
                __builder.AddMarkupContent(83, "<i class=\"fas fa-sort-alpha-down\"></i>");
            }
            else
            {
                __builder.OpenElement(84, "span");
                // Reached for every non-null Order whose mode is not Ascending, so any mode other
                // than Ascending gets the upward icon.
                __builder.AddContent(85, this.Property.Order?.OrderMode.ToString());
                __builder.CloseElement();
                __builder.AddMarkupContent(86, "\n                        <i class=\"fas fa-sort-alpha-up\"></i>");
            }
            // Closes the button, its cell, the last row, the table and the outer div, in that
            // order; every OpenElement above must be matched by a CloseElement or the render tree
            // will not be built correctly.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
        }


        /// <summary>
        /// Must be set by the parent before the first render: BuildRenderTree reads and writes
        /// members of Property without a null check, so a null value throws a
        /// NullReferenceException while rendering.
        /// </summary>
        [Parameter] public Silver.Models.EditModel.BusinessEntity.Property Property { get; set; }
    }
}
