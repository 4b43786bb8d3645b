/*
 * Renders the source settings table for a business-entity property. The table covers how the
 * default value and the identifier are supplied, and switches for On Load, On Add New, On Update
 * and Is Signature. The default value and the identifier each use a TwoStateMethodButtons control,
 * which reports either a plain string or a MethodCallerAction. The four private handlers store
 * whichever one arrived and set the matching type string to "dynamic" or "method", so that string
 * reflects the kind edited last. The switches write their bool straight into Source. When the
 * solution is multi-domain, an extra row picks a basement domain and an identifier within it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Silver.Blazor.Editor.Components.General.StateMethodButtons;
using Silver.Models.EditModel.BusinessEntity;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

public class SourceComponent: SilverSolutionComponentBase
{
    /// <summary>
    /// Changed in place by every control and handler here. It must be non-null before the first
    /// render, because BuildRenderTree reads it with no null check.
    /// </summary>
    [Parameter]
    public Source Source { get; set; }
    [Parameter]
    public Property Property { get; set; }

    /// <summary>
    /// Wrapped as the only entry of ReturnTypes for both the default-value and identifier controls.
    /// A new one-element list is built on every render.
    /// </summary>
    [Parameter]
    public string PropertyDataType { get; set; }

    /// <summary>
    /// Besides Source, this method needs Solution from the base class to be set, because the
    /// multi-domain check dereferences Solution.Configuration.Domains. The conditional row uses its
    /// own fixed sequence range, 81 to 93, so the diff can add or remove it without disturbing the
    /// other frames.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-2 table-responsive");
        builder.OpenElement(2, "table");
        builder.AddAttribute(3, "class", "w-100 table table-valign-center ");

        builder.OpenElement(4, "tr");
        builder.AddMarkupContent(5, "<td colspan=\"1\" width=\"150px\">Default Value</td>\n            ");
        builder.OpenElement(6, "td");
        builder.AddAttribute(7, "colspan", "2");
        // Changes go through DynamicDefaultChange and DefaultMethodChange instead of plain
        // assignment, because each change must also update DefaultValueType. That type is passed
        // back in as IdentifierType, so the next render gives the control the mode just chosen.
        builder.OpenComponent<TwoStateMethodButtons>(8);
        builder.AddComponentParameter(9, "Value", Source.DefaultValue);
        builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, DynamicDefaultChange));
        builder.AddComponentParameter(11, "MethodCallerAction", Source.DefaultValueMethod);
        builder.AddComponentParameter(12, "MethodCallerActionChanged", EventCallback.Factory.Create<Silver.Models.Actions.MethodCallerAction>(this, DefaultMethodChange));
        builder.AddComponentParameter(13, "SourceAction", "SourceDefaultId");
        builder.AddComponentParameter(14, "ReturnTypes", new List<string> { PropertyDataType });
        builder.AddComponentParameter(15, "IdentifierType", Source.DefaultValueType);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(16, "\n            ");
        builder.AddMarkupContent(17, "<td>\n                On Load\n            </td>\n            ");
        builder.OpenElement(18, "td");
        builder.OpenComponent<SfSwitch<bool>>(19);
        builder.AddComponentParameter(20, "Checked", Source.DefaultOnLoad);
        builder.AddComponentParameter(21, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Source.DefaultOnLoad = value));
        builder.AddComponentParameter(22, "CheckedExpression", (Expression<Func<bool>>)(() => Source.DefaultOnLoad));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(23, "\n        ");

        builder.OpenElement(24, "tr");
        builder.AddMarkupContent(25, "<td colspan=\"1\" width=\"150px\">Identifier</td>\n            ");
        builder.OpenElement(26, "td");
        builder.AddAttribute(27, "colspan", "4");
        // Same pattern as the default-value row, but it uses DynamicIdentifier, IdentifierMethod
        // and IdentifierType through their own two handlers. Colspan 4 plus the label cell gives 5
        // columns, matching the first row's 1 + 2 + 1 + 1.
        builder.OpenComponent<TwoStateMethodButtons>(28);
        builder.AddComponentParameter(29, "Value", Source.DynamicIdentifier);
        builder.AddComponentParameter(30, "ValueChanged", EventCallback.Factory.Create<string>(this, DynamicIdendifierChange));
        builder.AddComponentParameter(31, "MethodCallerAction", Source.IdentifierMethod);
        builder.AddComponentParameter(32, "MethodCallerActionChanged", EventCallback.Factory.Create<Silver.Models.Actions.MethodCallerAction>(this, IdentifierMethodChange));
        builder.AddComponentParameter(33, "SourceAction", "SourceId");
        builder.AddComponentParameter(34, "ReturnTypes", new List<string> { PropertyDataType });
        builder.AddComponentParameter(35, "IdentifierType", Source.IdentifierType);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(36, "\n\n        ");

        builder.OpenElement(37, "tr");
        builder.OpenElement(38, "td");
        builder.AddMarkupContent(39, "\n                On Add New ");
        builder.OpenComponent<SfTooltip>(40);
        builder.AddComponentParameter(41, "Content", "Value will be auto filled on add new record");
        builder.AddAttribute(42, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.AddMarkupContent(43, "<i class=\"fa-solid fa-circle-question\"></i>");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(44, "\n            ");
        builder.OpenElement(45, "td");
        builder.OpenComponent<SfSwitch<bool>>(46);
        builder.AddComponentParameter(47, "Checked", Source.OnAddNew);
        builder.AddComponentParameter(48, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Source.OnAddNew = value));
        builder.AddComponentParameter(49, "CheckedExpression", (Expression<Func<bool>>)(() => Source.OnAddNew));
        builder.CloseComponent();
        builder.CloseElement();
        // The empty cell spanning three columns pads this row to the table's five columns: label 1
        // + switch 1 + 3. The On Update and Is Signature rows repeat the same padding.
        builder.AddMarkupContent(50, "\n            <td colspan=\"3\"></td>");
        builder.CloseElement();
        builder.AddMarkupContent(51, "\n        ");

        builder.OpenElement(52, "tr");
        builder.OpenElement(53, "td");
        builder.AddMarkupContent(54, "\n                On Update ");
        builder.OpenComponent<SfTooltip>(55);
        builder.AddComponentParameter(56, "Content", "Value will be auto filled on updating a existing record");
        builder.AddAttribute(57, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.AddMarkupContent(58, "<i class=\"fa-solid fa-circle-question\"></i>");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(59, "\n            ");
        builder.OpenElement(60, "td");
        builder.OpenComponent<SfSwitch<bool>>(61);
        builder.AddComponentParameter(62, "Checked", Source.OnUpdate);
        builder.AddComponentParameter(63, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Source.OnUpdate = value));
        builder.AddComponentParameter(64, "CheckedExpression", (Expression<Func<bool>>)(() => Source.OnUpdate));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(65, "\n            <td colspan=\"3\"></td>");
        builder.CloseElement();
        builder.AddMarkupContent(66, "\n        ");

        builder.OpenElement(67, "tr");
        builder.OpenElement(68, "td");
        builder.AddMarkupContent(69, "\n                Is Signature ");
        builder.OpenComponent<SfTooltip>(70);
        builder.AddComponentParameter(71, "Content", "I dont know what it does");
        builder.AddAttribute(72, "ChildContent", (RenderFragment)(tooltip =>
        {
            tooltip.AddMarkupContent(73, "<i class=\"fa-solid fa-circle-question\"></i>");
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(74, "\n            ");
        builder.OpenElement(75, "td");
        builder.OpenComponent<SfSwitch<bool>>(76);
        builder.AddComponentParameter(77, "Checked", Source.IsSignature);
        builder.AddComponentParameter(78, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Source.IsSignature = value));
        builder.AddComponentParameter(79, "CheckedExpression", (Expression<Func<bool>>)(() => Source.IsSignature));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(80, "\n            <td colspan=\"3\"></td>");
        builder.CloseElement();

        // This row is rendered only for multi-domain solutions. In single-domain solutions,
        // BasementDomain and BasementDomainIdentifier are neither shown nor cleared and keep
        // whatever values they already hold.
        if (Solution.Configuration.Domains.IsMultiDomain)
        {
            builder.OpenElement(81, "tr");
            builder.AddMarkupContent(82, "<td>Basement Domain</td>\n                ");
            builder.OpenElement(83, "td");
            builder.OpenComponent<DomainDropDownComponent>(84);
            builder.AddComponentParameter(85, "Value", Source.BasementDomain);
            builder.AddComponentParameter(86, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Source.BasementDomain = value));
            builder.CloseComponent();
            builder.CloseElement();
            // The empty cell keeps this row at five columns: domain label, dropdown, spacer,
            // identifier label and identifier dropdown.
            builder.AddMarkupContent(87, "\n                <td></td>\n                ");
            builder.AddMarkupContent(88, "<td>Domain Identifier</td>\n                ");
            builder.OpenElement(89, "td");
            builder.OpenComponent<DomainIdentifierDropDownComponent>(90);
            // The identifier dropdown receives the currently chosen BasementDomain, so picking
            // another domain re-renders it for that domain. Nothing here resets the
            // BasementDomainIdentifier chosen earlier.
            builder.AddComponentParameter(91, "Domain", Source.BasementDomain);
            builder.AddComponentParameter(92, "Value", Source.BasementDomainIdentifier);
            builder.AddComponentParameter(93, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Source.BasementDomainIdentifier = value));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Stores the plain value and marks the default as "dynamic". DefaultValueMethod is left
    /// untouched, so both values stay stored and only DefaultValueType shows which kind was edited
    /// last.
    /// </summary>
    private void DynamicDefaultChange(string value)
    {
        Source.DefaultValue = value;
        Source.DefaultValueType = "dynamic";
    }
    /// <summary>
    /// Mirror of DynamicDefaultChange: it stores the method action and sets DefaultValueType to
    /// "method" without clearing DefaultValue.
    /// </summary>
    private void DefaultMethodChange(Silver.Models.Actions.MethodCallerAction methodCallerAction)
    {

        Source.DefaultValueMethod = methodCallerAction;
        Source.DefaultValueType = "method";

    }
    /// <summary>
    /// Identifier counterpart of DynamicDefaultChange. It sets DynamicIdentifier and marks
    /// IdentifierType "dynamic", and it keeps any stored IdentifierMethod.
    /// </summary>
    private void DynamicIdendifierChange(string value)
    {
        Source.DynamicIdentifier = value;
        Source.IdentifierType = "dynamic";
    }
    /// <summary>
    /// Stores the identifier's method action and sets IdentifierType to "method", and it leaves
    /// DynamicIdentifier as it was.
    /// </summary>
    private void IdentifierMethodChange(Silver.Models.Actions.MethodCallerAction methodCallerAction)
    {

        Source.IdentifierMethod = methodCallerAction;
        Source.IdentifierType = "method";

    }
}
