/*
 * Renders a fixed-layout table form for one business entity list, so that a user can edit its
 * names, switches, export option and optional scheduler field mappings. BuildRenderTree writes
 * each input's changes straight back into the bound BusinessEntityListEditModel through
 * ValueChanged or CheckedChanged callbacks. OnParametersSet builds the two drop-down sources
 * beforehand: property names drawn from the cascaded BusinessEntity, and scheduler view options
 * from constants. CheckUri and SetTab read the last segment of the Uri parameter and, when it
 * names a known tab, pass a new route to the injected IAppUriUpdate service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Components.General;
using Silver.Blazor.Editor.Components.General.SilverVariable;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.ViewModels;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.ListTab;

/// <summary>
/// Builds its markup by hand through RenderTreeBuilder rather than from a Razor template, so each
/// sequence number below must stay unique and fixed at its call site for Blazor's diffing to match
/// elements between renders.
/// </summary>
public class ListTabAttributeComponent : SilverSolutionComponentBase
{
    [Parameter]
    public BusinessEntityListEditModel BusinessEntityListEditModel { get; set; }

    /// <summary>
    /// Cascaded by name from an ancestor; when absent, OnParametersSet leaves both drop-down
    /// sources unset and SetTab sends no route update.
    /// </summary>
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel? BusinessEntity { get; set; }

    /// <summary>
    /// Filled in OnParametersSet with one entry per property of every base entity, and used as the
    /// data source for all three scheduler field drop-downs.
    /// </summary>
    private List<SilverComboBoxModel> dropDownPropertyNames { get; set; }

    private List<SilverComboBoxModel> dropDownDefaultViews { get; set; }

    [Parameter]
    public string Uri { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Without a model nothing is emitted at all, not even the outer div, so the component
        // renders empty until the parameter arrives.
        if (BusinessEntityListEditModel == null)
        {
            return;
        }

        // Every callback lambda below captures this local, so edits go into the model instance
        // that was current when this render ran.
        var model = BusinessEntityListEditModel;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-2 table-responsive");
        builder.OpenElement(2, "table");
        builder.AddAttribute(3, "class", "table table-valign-center");
        builder.AddAttribute(4, "style", "table-layout:fixed;");

        builder.OpenElement(5, "tr");
        // This first row sets the five column widths (15%, 40%, 1%, 10%, 34%); with table-layout
        // fixed, every later row follows these widths, and the empty 1% cell acts as a spacer
        // between the two label and value pairs.
        builder.AddMarkupContent(6, "<td width=\"15%\">Bussiness Entity</td>\n                ");
        builder.OpenElement(7, "td");
        builder.AddAttribute(8, "width", "40%");
        builder.AddContent(9, model.BusinessEntityName);
        builder.CloseElement();
        builder.AddMarkupContent(10, "\n                <td width=\"1%\"></td>\n                <td width=\"10%\"></td>\n                <td width=\"34%\"></td>");
        builder.CloseElement();
        builder.AddMarkupContent(11, "\n            ");

        builder.OpenElement(12, "tr");
        builder.AddMarkupContent(13, "<td>Version</td>\n                ");
        builder.OpenElement(14, "td");
        builder.OpenComponent<SfTextBox>(15);
        // The version is shown read-only, but the Value, ValueChanged and ValueExpression triple
        // matches the other bound textboxes.
        builder.AddComponentParameter(16, "Enabled", false);
        builder.AddComponentParameter(17, "Value", model.Version);
        // Value, ValueChanged and ValueExpression together reproduce what @bind-Value would
        // generate: the callback stores the new text on the model, and the expression identifies
        // the bound member.
        builder.AddComponentParameter(18, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.Version = value));
        builder.AddComponentParameter(19, "ValueExpression", (Expression<Func<string>>)(() => model.Version));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(20, "\n                <td></td>\n                ");
        builder.AddMarkupContent(21, "<td>Navigation Url</td>\n                ");
        builder.OpenElement(22, "td");
        // The navigation URL uses the project's variable-aware textbox, which binds through a Text
        // and TextChanged pair and takes no expression.
        builder.OpenComponent<SilverDynamicVariableTextbox>(23);
        builder.AddComponentParameter(24, "Text", model.NavigationUrl);
        builder.AddComponentParameter(25, "TextChanged", EventCallback.Factory.Create<string>(this, value => model.NavigationUrl = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(26, "\n            ");

        builder.OpenElement(27, "tr");
        builder.AddMarkupContent(28, "<td>List Name</td>\n                ");
        builder.OpenElement(29, "td");
        builder.OpenComponent<SfTextBox>(30);
        builder.AddComponentParameter(31, "Value", model.EditedName);
        builder.AddComponentParameter(32, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.EditedName = value));
        builder.AddComponentParameter(33, "ValueExpression", (Expression<Func<string>>)(() => model.EditedName));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(34, "\n                <td></td>\n                ");
        builder.AddMarkupContent(35, "<td>UI Name</td>\n                ");
        builder.OpenElement(36, "td");
        builder.OpenComponent<SfTextBox>(37);
        // The entity list's own Name is shown as a hint while UiName is empty.
        builder.AddComponentParameter(38, "Placeholder", model.Name);
        builder.AddComponentParameter(39, "Value", model.UiName);
        builder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.UiName = value));
        builder.AddComponentParameter(41, "ValueExpression", (Expression<Func<string>>)(() => model.UiName));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(42, "\n            ");

        builder.OpenElement(43, "tr");
        builder.AddMarkupContent(44, "<td>Editable List</td>\n                ");
        builder.OpenElement(45, "td");
        // The switch's type argument follows the type of the bound property, so AllowListEdit
        // binds as bool while ShowTitle and AllowSearch below bind as string.
        builder.OpenComponent<SfSwitch<bool>>(46);
        builder.AddComponentParameter(47, "Checked", model.AllowListEdit);
        builder.AddComponentParameter(48, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => model.AllowListEdit = value));
        builder.AddComponentParameter(49, "CheckedExpression", (Expression<Func<bool>>)(() => model.AllowListEdit));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(50, "\n                <td></td>\n                ");
        builder.AddMarkupContent(51, "<td>Show Title</td>\n                ");
        builder.OpenElement(52, "td");
        builder.OpenComponent<SfSwitch<string>>(53);
        builder.AddComponentParameter(54, "Checked", model.ShowTitle);
        builder.AddComponentParameter(55, "CheckedChanged", EventCallback.Factory.Create<string>(this, value => model.ShowTitle = value));
        builder.AddComponentParameter(56, "CheckedExpression", (Expression<Func<string>>)(() => model.ShowTitle));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // These scheduler rows use their own block of sequence numbers (57 to 113), so when the
        // block appears or disappears, the Excel export row after it still keeps its own numbers
        // and Blazor matches it correctly.
        if (showScheduler)
        {
            builder.OpenElement(57, "tr");
            builder.AddMarkupContent(58, "<td>Start Date</td>\n                    ");
            builder.OpenElement(59, "td");
            builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(60);
            // This list is only built in OnParametersSet when BusinessEntity is non-null;
            // otherwise the drop-down gets a null data source.
            builder.AddComponentParameter(61, "DataSource", dropDownPropertyNames);
            builder.AddComponentParameter(62, "AllowFiltering", true);
            // Contains filtering matches typed text anywhere in an item's text.
            builder.AddComponentParameter(63, "FilterType", FilterType.Contains);
            builder.AddComponentParameter(64, "Value", model.SchedulerDataStartField);
            builder.AddComponentParameter(65, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.SchedulerDataStartField = value));
            builder.AddComponentParameter(66, "ValueExpression", (Expression<Func<string>>)(() => model.SchedulerDataStartField));
            // The field settings map the drop-down onto the Value, Text and GroupBy members of
            // SilverComboBoxModel, so the options are grouped by the base entity they came from.
            builder.AddAttribute(67, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(68);
                fieldBuilder.AddComponentParameter(69, "Value", "Value");
                fieldBuilder.AddComponentParameter(70, "GroupBy", "GroupBy");
                fieldBuilder.AddComponentParameter(71, "Text", "Text");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(72, "\n                    <td></td>\n                    ");
            builder.AddMarkupContent(73, "<td> EndDate</td>\n                    ");
            builder.OpenElement(74, "td");
            builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(75);
            builder.AddComponentParameter(76, "DataSource", dropDownPropertyNames);
            builder.AddComponentParameter(77, "AllowFiltering", true);
            builder.AddComponentParameter(78, "FilterType", FilterType.Contains);
            builder.AddComponentParameter(79, "Value", model.SchedulerDataEndField);
            builder.AddComponentParameter(80, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.SchedulerDataEndField = value));
            builder.AddComponentParameter(81, "ValueExpression", (Expression<Func<string>>)(() => model.SchedulerDataEndField));
            builder.AddAttribute(82, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(83);
                fieldBuilder.AddComponentParameter(84, "Value", "Value");
                fieldBuilder.AddComponentParameter(85, "GroupBy", "GroupBy");
                fieldBuilder.AddComponentParameter(86, "Text", "Text");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(87, "tr");
            builder.AddMarkupContent(88, "<td>Description</td>\n                    ");
            builder.OpenElement(89, "td");
            builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(90);
            builder.AddComponentParameter(91, "DataSource", dropDownPropertyNames);
            builder.AddComponentParameter(92, "AllowFiltering", true);
            builder.AddComponentParameter(93, "FilterType", FilterType.Contains);
            builder.AddComponentParameter(94, "Value", model.SchedulerDataSubjectField);
            builder.AddComponentParameter(95, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.SchedulerDataSubjectField = value));
            builder.AddComponentParameter(96, "ValueExpression", (Expression<Func<string>>)(() => model.SchedulerDataSubjectField));
            builder.AddAttribute(97, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(98);
                fieldBuilder.AddComponentParameter(99, "Value", "Value");
                fieldBuilder.AddComponentParameter(100, "GroupBy", "GroupBy");
                fieldBuilder.AddComponentParameter(101, "Text", "Text");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(102, "\n                    <td></td>\n                    ");
            builder.AddMarkupContent(103, "<td>Default View</td>\n                    ");
            builder.OpenElement(104, "td");
            builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(105);
            // The default view list uses only Value and Text, with no filtering or grouping, since
            // its items carry just a key and a value.
            builder.AddComponentParameter(106, "DataSource", dropDownDefaultViews);
            builder.AddComponentParameter(107, "Value", model.SchedulerDefaultView);
            builder.AddComponentParameter(108, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.SchedulerDefaultView = value));
            builder.AddComponentParameter(109, "ValueExpression", (Expression<Func<string>>)(() => model.SchedulerDefaultView));
            builder.AddAttribute(110, "ChildContent", (RenderFragment)(fieldBuilder =>
            {
                fieldBuilder.OpenComponent<DropDownListFieldSettings>(111);
                fieldBuilder.AddComponentParameter(112, "Value", "Value");
                fieldBuilder.AddComponentParameter(113, "Text", "Text");
                fieldBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(114, "tr");
        builder.AddMarkupContent(115, "<td>Allow Excel Export</td>\n            ");
        builder.OpenElement(116, "td");
        // Excel export uses the project's tri-state button control, which binds a string through a
        // Value and ValueChanged pair instead of a switch.
        builder.OpenComponent<TriStateBasementCallButtons>(117);
        builder.AddComponentParameter(118, "Value", model.AllowExcelExportFunction);
        builder.AddComponentParameter(119, "ValueChanged", EventCallback.Factory.Create<string>(this, value => model.AllowExcelExportFunction = value));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(120, "\n\n            <td></td>\n            ");
        builder.AddMarkupContent(121, "<td>Allow Search</td>\n            ");
        builder.OpenElement(122, "td");
        builder.OpenComponent<SfSwitch<string>>(123);
        builder.AddComponentParameter(124, "Checked", model.AllowSearch);
        builder.AddComponentParameter(125, "CheckedChanged", EventCallback.Factory.Create<string>(this, value => model.AllowSearch = value));
        builder.AddComponentParameter(126, "CheckedExpression", (Expression<Func<string>>)(() => model.AllowSearch));
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Closes the table and then the outer div, in reverse of the order they were opened at the
        // top.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs before each render that follows a parameter change, so both lists are rebuilt from the
    /// current BusinessEntity every time rather than cached.
    /// </summary>
    protected override void OnParametersSet()
    {
        
        if (BusinessEntity != null)
        {
            // Flattens all base entities into one list: for example, base entity A with properties
            // X and Y plus base entity B with property Z gives three items, X and Y under A and Z
            // under B. The property name is passed as both of the first two arguments, and the
            // base entity name as the third. The same property name in two base entities produces
            // two items with equal values.
            dropDownPropertyNames = BusinessEntity.BaseEntity
                .SelectMany(b => b.Property
                    .Select(p => new SilverComboBoxModel(p.BaseEntityPropertyName, p.BaseEntityPropertyName, b.Name))).ToList();
            
            // A fresh list is created on each call, so repeated parameter sets never add duplicate
            // view options.
            dropDownDefaultViews = new();
            foreach (var item in Constants.SilverOptions.SchedulerDateViewOptions)
            {
                // Each constant option becomes one item, built from the option's key and value.
                dropDownDefaultViews.Add(new SilverComboBoxModel(item.Key, item.Value));
            }

        }
    }

    private string tabName;


    /// <summary>
    /// Acts only on a Uri that contains "List" (case-sensitive) and has more than six '/' segments.
    /// For example, "a/b/c/d/e/List/Attributes" splits into seven segments, its last segment
    /// lowercases to "attributes", which is in the list, and so SetTab receives "Attributes".
    /// </summary>
    private void CheckUri()
    {
        if (Uri != null && Uri.Contains("List"))
        {
            var segments = Uri.Split("/");
            var lastSegment = segments.LastOrDefault();

            // Count() enumerates the array; seven or more segments are needed before the last one
            // is treated as a tab name.
            if (segments.Count() > 6)
            {
                List<string> tabOption = [
                    "attributes",
                    "queryextension",
                    "optimizedqueries",
                ];

                // The check uses the lowercased segment, but SetTab is given the segment with its
                // original casing.
                if (lastSegment != null && tabOption.Contains(lastSegment.ToLower()))
                {
                    SetTab(lastSegment);
                }
            }
        }
    }
    /// <summary>
    /// Stores the chosen tab and, when an entity is known, asks the URI service to point to that
    /// entity's list tab.
    /// </summary>
    private void SetTab(string value)
    {
        tabName = value;

        if (BusinessEntity != null)
        {
            // The route is made from the entity's name and the two segments "List" and the tab
            // value, with both boolean flags set to false.
            UriInfo uriPageModel = new(false, false,UriInfo.UriEntityType.Entity, BusinessEntity.Name,
               ["List", value] );
            
            uriUpdate.InvokeBSEUriUpdate(uriPageModel);
        }
    }

    /// <summary>
    /// Supplied by dependency injection; SetTab relies on it being set before a tab is chosen.
    /// </summary>
    [Inject]
    private IAppUriUpdate uriUpdate { get; set; }
    /// <summary>
    /// Controls whether BuildRenderTree emits the four scheduler drop-downs; while it is false,
    /// those rows are not rendered.
    /// </summary>
    private bool showScheduler = false;
}
