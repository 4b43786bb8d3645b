/*
 * Renders a table editor for the properties of one business entity, split into six tabs that each
 * show a different group of settings. OnParametersSetAsync copies every base entity's properties
 * into cachedProperties. It then picks the active tab from the URI's last segment, from a cookie,
 * or falls back to "Attributes". BuildRenderTree draws one row per cached property, and the
 * per-tab helpers add cells whose ValueChanged callbacks write straight into the Property objects.
 * Dragging a row's first cell and dropping it reorders cachedProperties and renumbers
 * OrdinalPosition, so the next render sorts the rows into the new order.
 */
using Microsoft.AspNetCore.Components;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.Enums;
using Silver.Services.EditorServices;
using System.ComponentModel.DataAnnotations;
using System.Reflection.PortableExecutable;
using Silver.Models.EditModel;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Data;
using static Silver.Blazor.Editor.Data.UriInfo;
using Silver.Blazor.ExtendedServices;
using Silver.Blazor.Editor.Components.General.StateMethodButtons;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Syncfusion.Blazor.DropDowns;
using Silver.Models.ViewModels;
using Silver.Models.Actions;
using static Silver.Constants.GlobalEnums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Property = Silver.Models.EditModel.BusinessEntity.Property;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
    /// <summary>
    /// Hand-written render tree component. Each Add*Cells helper has to emit the same number of
    /// cells as ColumnHeaders lists for that tab, so that rows line up under the headers.
    /// </summary>
    public class QuickEditorTabCompnent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Current route text. OnParametersSetAsync reads the tab name from it when it contains
        /// "QuickEditor" and has more than six "/"-separated parts.
        /// </summary>
        [Parameter] public string Uri { get; set; }
        /// <summary>
        /// Entity being edited, supplied by an ancestor's CascadingValue named "BusinessEntity".
        /// While it is null, no properties are cached, Label rows get no text box, and switching
        /// tabs does not push a URI update.
        /// </summary>
        [CascadingParameter(Name = "BusinessEntity")] public BusinessEntityEditModel BSE { get; set; }

        [Inject] IEditorAppState appState { get; set; }
        [Inject] IAppUriUpdate uriUpdate { get; set; }
        [Inject] ISilverJsHandler jsHandler { get; set; }

        [Inject] IEditorService editorService { get; set; }
        [Inject] IBaseEntityEditService baseEEs { get; set; }
        /// <summary>
        /// Name of the active tab, stored with the same capitalisation as tabNames (e.g. "Search").
        /// BuildRenderTree, ColumnHeaders and the cell dispatch all compare it by exact string. A
        /// value matching none of them renders only the Property column.
        /// </summary>
        private string displayRole;


        /// <summary>
        /// Flat list of every base entity's properties, kept in the rendered order (by
        /// OrdinalPosition). Drag and drop indices (currentIndex, dragOverIndex) refer to it.
        /// </summary>
        private List<Silver.Models.EditModel.BusinessEntity.Property> cachedProperties;
        /// <summary>
        /// Distinct, non-empty HeaderText values across all cached properties. Used as the
        /// suggestion list of every Header text combo box.
        /// </summary>
        private List<string> headerTextList;
        /// <summary>
        /// Index in cachedProperties of the row the pointer is currently dragged over. AddDropZone
        /// uses it to give that row's drop zone the "over" class.
        /// </summary>
        private int dragOverIndex;
        /// <summary>
        /// Index in cachedProperties of the row being dragged. Drop removes the item at this index
        /// and afterwards sets it to the item's new position.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// True from the first ondrag event until ondragend. While it is set, drop zone rows are
        /// rendered and the dragged row gets the "dragged-row" class.
        /// </summary>
        private bool dragStarted;

        #region Rendering
        /// <summary>
        /// Builds the tab button bar, the two header rows and one body row per cached property.
        /// While a drag is active, it also places an extra drop zone row before or after each
        /// non-dragged row. Child helpers open regions, so their sequence numbers restart at 0
        /// without clashing with the ones used here.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Button captions, which are also the exact values stored in displayRole and matched
            // by the switch statements below.
            string[] tabNames = { "Attributes", "Label", "Input", "List", "Search", "Source" };

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2 table-responsive position-relative");

            // Tab selection buttons
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex position-absolute");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "btn-group p-0 m-0 d-flex py-2");
            builder.AddAttribute(6, "role", "group");
            foreach (var tabName in tabNames)
            {
                builder.OpenElement(7, "button");
                builder.AddAttribute(8, "class", "btn btn-outline-secondary px-2 py-0 " + (displayRole == tabName ? "active" : ""));
                // Each button re-renders through the EventCallback and stores its tab in the
                // cookie via SetDisplayRole(tabName, true).
                builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetDisplayRole(tabName, true)));
                builder.AddContent(10, " " + tabName);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "quick-editor-table-wrapper");
            builder.OpenElement(13, "table");
            builder.AddAttribute(14, "class", "table table-sm table-valign-center");
            // Passed as a plain attribute string, so the browser runs it as an inline handler. The
            // HTML drag-and-drop model only fires drop where dragover's default action was
            // prevented.
            builder.AddAttribute(15, "ondragover", "event.preventDefault();");

            // Header rows
            builder.OpenElement(16, "thead");
            builder.OpenElement(17, "tr");
            builder.AddMarkupContent(18, "<th></th>");
            // Column counts equal the number of headers ColumnHeaders returns for each tab. For
            // example, Input spans 9 columns, and Source spans 4 fixed plus 2 domain columns,
            // giving 6.
            int groupColumns = displayRole switch
            {
                "Attributes" => 5,
                "Label" => 3,
                "Input" => 9,
                "List" => 5,
                "Search" => 2,
                "Source" => 6,
                _ => 0
            };
            if (groupColumns > 0)
            {
                builder.OpenElement(19, "th");
                builder.AddAttribute(20, "colspan", groupColumns.ToString());
                builder.AddContent(21, displayRole);
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.OpenElement(22, "tr");
            builder.AddMarkupContent(23, "<th>Property</th>");
            builder.AddMarkupContent(24, ColumnHeaders());
            builder.CloseElement();
            builder.CloseElement();

            // Property rows
            builder.OpenElement(25, "tbody");
            if (cachedProperties != null)
            {
                // Rows follow OrdinalPosition. The list is sorted the same way first, so the
                // drag and drop indices match the rows drawn.
                cachedProperties = cachedProperties.OrderBy(x => x.OrdinalPosition).ToList();
                foreach (var fprop in cachedProperties)
                {
                    string propertyDataType = GetPropertyDataType(fprop);

                    // The row sits above the dragged one, so a drop zone goes before it. Example:
                    // with [A,B,C,D] and D (index 3) dragged, B (index 1) gets a zone above it.
                    // Dropping there moves D to index 1.
                    if (dragStarted && fprop != cachedProperties[currentIndex] && currentIndex > GetIndex(fprop))
                    {
                        AddDropZone(builder, 26, fprop);
                    }

                    builder.OpenElement(27, "tr");
                    builder.AddAttribute(28, "class", RowClass(fprop));
                    builder.AddAttribute(29, "tabindex", "1");
                    // Keys the row to its Property instance so Blazor moves existing row elements
                    // and their child components when the order changes, rather than rebinding
                    // them by position.
                    builder.SetKey(fprop);

                    builder.OpenElement(30, "td");
                    // Only the first cell is the drag handle; its drag events drive StartDrag,
                    // DragOver, Drop and the reset of dragStarted.
                    builder.AddAttribute(31, "draggable", "true");
                    builder.AddAttribute(32, "ondragover", EventCallback.Factory.Create<DragEventArgs>(this, x => DragOver(x, fprop)));
                    builder.AddAttribute(33, "ondrag", EventCallback.Factory.Create<DragEventArgs>(this, () => StartDrag(fprop)));
                    // Ending the drag hides the drop zones and the dragged-row styling on the
                    // re-render that the EventCallback triggers.
                    builder.AddAttribute(34, "ondragend", EventCallback.Factory.Create<DragEventArgs>(this, () => dragStarted = false));
                    builder.AddAttribute(35, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => Drop(fprop)));
                    builder.AddContent(36, fprop.BaseEntityPropertyName);
                    if (CheckBaseEntityPropertyRequired(fprop))
                    {
                        builder.AddMarkupContent(37, "<span class=\"dialog-icon-container\" title=\"Property is required\"><i class=\"dialog-icon fas fa-star-of-life\"></i></span>");
                    }
                    builder.OpenElement(38, "small");
                    builder.AddAttribute(39, "class", "text-gray");
                    builder.AddMarkupContent(40, "<span>&rarr;</span>");
                    builder.AddContent(41, GetBaseEntity(fprop)?.Name);
                    builder.AddContent(42, " ");
                    builder.OpenElement(43, "span");
                    builder.AddAttribute(44, "class", "font-italic");
                    builder.AddContent(45, "(" + propertyDataType + ")");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.CloseElement();

                    // Exactly one of these blocks matches a known tab. Each uses its own region
                    // number, so switching tabs replaces the whole cell region.
                    if (displayRole == "Attributes")
                    {
                        builder.OpenRegion(46);
                        AddAttributeCells(builder, fprop);
                        builder.CloseRegion();
                    }
                    if (displayRole == "Label")
                    {
                        builder.OpenRegion(47);
                        AddLabelCells(builder, fprop);
                        builder.CloseRegion();
                    }
                    if (displayRole == "Input")
                    {
                        builder.OpenRegion(48);
                        AddInputCells(builder, fprop, propertyDataType);
                        builder.CloseRegion();
                    }
                    if (displayRole == "List")
                    {
                        builder.OpenRegion(49);
                        AddListCells(builder, fprop);
                        builder.CloseRegion();
                    }
                    if (displayRole == "Search")
                    {
                        builder.OpenRegion(50);
                        AddSearchCells(builder, fprop, propertyDataType);
                        builder.CloseRegion();
                    }
                    if (displayRole == "Source")
                    {
                        builder.OpenRegion(51);
                        AddSourceCells(builder, fprop);
                        builder.CloseRegion();
                    }

                    builder.CloseElement();

                    // Mirror of the check above: rows below the dragged one get their drop zone
                    // after them. Example: in [A,B,C,D] with A dragged, a drop after C (index 2)
                    // removes A and inserts it at 2, giving [B,C,A,D].
                    if (dragStarted && fprop != cachedProperties[currentIndex] && currentIndex < GetIndex(fprop))
                    {
                        AddDropZone(builder, 52, fprop);
                    }
                }
            }
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Returns the second header row's cells for the active tab as raw markup, one th per cell
        /// that the matching Add*Cells helper emits. An unknown tab yields no extra headers.
        /// </summary>
        string ColumnHeaders()
        {
            switch (displayRole)
            {
                case "Attributes":
                    return "<th>Name</th>"
                        + "<th width=\"1%\">Hide From Ui</th>"
                        + "<th width=\"1%\">Ordinal Position</th>"
                        + "<th width=\"1%\">Ui Priority</th>"
                        + "<th width=\"1%\">Order</th>";
                case "Label":
                    return "<th>Label</th>"
                        + "<th>Header text</th>"
                        + "<th width=\"1%\">Always show header</th>";
                case "Input":
                    return "<th width=\"1%\">Show On Create</th>"
                        + "<th width=\"1%\">Show On Update</th>"
                        + "<th width=\"1%\">Read Only</th>"
                        + "<th width=\"1%\">Edit on Update</th>"
                        + "<th width=\"4%\">Min</th>"
                        + "<th width=\"4%\">Max</th>"
                        + "<th width=\"1%\">Percision</th>"
                        + "<th width=\"1%\">Is Currency</th>"
                        + "<th>EntryHelper</th>";
                case "List":
                    return "<th width=\"1%\">List</th>"
                        + "<th width=\"1%\">Sorting</th>"
                        + "<th width=\"1%\">Grouping</th>"
                        + "<th width=\"1%\">Group by default</th>"
                        + "<th>Column Width</th>";
                case "Search":
                    return "<th width=\"5%\">Search</th>"
                        + "<th>Operator</th>";
                case "Source":
                    string sourceHeaders = "<th width=\"5%\">Identifier</th>"
                        + "<th>On Add New</th>"
                        + "<th>On Update</th>"
                        + "<th>Is Signature</th>";
                    // Names two more columns only in multi-domain solutions. AddSourceCells emits
                    // two empty cells otherwise, matched by two empty headers.
                    if (Solution.Configuration.Domains.IsMultiDomain)
                    {
                        sourceHeaders += "<th>Basement Domain</th>"
                            + "<th>Basement DomainI dentifier</th>";
                    }
                    else sourceHeaders += "<th></th><th></th>";
                    return sourceHeaders;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Emits a one-pixel table row that accepts a drop for the given property. Its own region
        /// keeps the two call sites (sequences 26 and 52) from colliding.
        /// </summary>
        void AddDropZone(RenderTreeBuilder builder, int sequence, Property property)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "ondrop", EventCallback.Factory.Create<DragEventArgs>(this, () => Drop(property)));
            // Highlighted when the pointer's last dragover was on this zone's row. dragOverIndex
            // is compared by looking up the property in cachedProperties.
            builder.AddAttribute(2, "class", "drag-zone " + (property == cachedProperties[dragOverIndex] ? "over" : ""));
            // colspan 10 covers the Property column plus the widest tab (Input, with 9 columns).
            builder.AddMarkupContent(3, "<td class=\"p-0\" colspan=\"10\" height=\"1px\"></td>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Five cells: the business entity property name, the HideFromUi tri-state, ordinal
        /// position, UI priority and a sort-order toggle button.
        /// </summary>
        void AddAttributeCells(RenderTreeBuilder builder, Property fprop)
        {
            AddTextBoxCell(builder, 0, fprop.BusinessEntityPropertyName, v => fprop.BusinessEntityPropertyName = v, () => fprop.BusinessEntityPropertyName);
            AddTriStateCell(builder, 1, "HideFromUi", fprop.HideFromUI, v => fprop.HideFromUI = v, fprop.HideFromUiMethod, v => fprop.HideFromUiMethod = v);
            AddNumericCell(builder, 2, fprop.OrdinalPosition, v => fprop.OrdinalPosition = v, () => fprop.OrdinalPosition);
            AddNumericCell(builder, 3, fprop.UiPriority, v => fprop.UiPriority = v, () => fprop.UiPriority);

            builder.OpenElement(4, "td");
            builder.OpenElement(5, "button");
            // Appends the OrderMode enum's name as a CSS class, or nothing when Order is null, so
            // the button's styling follows the current mode.
            builder.AddAttribute(6, "class", "btn btn-outline-secondary order-btn " + fprop.Order?.OrderMode);
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => fprop.ToggleOrderMode()));
            // Three states: no Order shows "None", Ascending shows the alpha-down icon, and any
            // other mode shows the alpha-up icon.
            if (fprop.Order == null)
            {
                builder.AddMarkupContent(8, "<span>None</span>");
            }
            else if (fprop.Order.OrderMode == OrderModes.Ascending)
            {
                builder.AddMarkupContent(9, "<i class=\"fas fa-sort-alpha-down\"></i>");
            }
            else
            {
                builder.AddMarkupContent(10, "<i class=\"fas fa-sort-alpha-up\"></i>");
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Three cells: label text, header text and the AlwaysShowHeader tri-state. The label cell
        /// stays present but empty when BSE is null, so the column count does not change.
        /// </summary>
        void AddLabelCells(RenderTreeBuilder builder, Property fprop)
        {
            builder.OpenElement(0, "td");
            // LabelPlaceholder reads BSE.BaseEntities, so the text box is only built when BSE is
            // available.
            if (BSE != null)
            {
                builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(1);
                builder.AddComponentParameter(2, "Placeholder", LabelPlaceholder(fprop));
                builder.AddComponentParameter(3, "Value", fprop.Label.LabelText);
                builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, v => fprop.Label.LabelText = v));
                builder.AddComponentParameter(5, "ValueExpression", (Expression<Func<string>>)(() => fprop.Label.LabelText));
                builder.CloseComponent();
            }
            builder.CloseElement();

            builder.OpenElement(6, "td");
            builder.OpenComponent<SfComboBox<string, string>>(7);
            // Shared list of header texts from all rows, letting a header typed on one row be
            // picked on another.
            builder.AddComponentParameter(8, "DataSource", headerTextList);
            builder.AddComponentParameter(9, "Value", fprop.Label.HeaderText);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<string>(this, v => fprop.Label.HeaderText = v));
            builder.AddComponentParameter(11, "ValueExpression", (Expression<Func<string>>)(() => fprop.Label.HeaderText));
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)(child =>
            {
                child.OpenComponent<ComboBoxEvents<string, string>>(0);
                // After a selection or a typed value changes, the suggestion list is rebuilt so
                // new header texts show up in every row's combo box.
                child.AddComponentParameter(1, "ValueChange", EventCallback.Factory.Create<ChangeEventArgs<string, string>>(this, CheckHeaderText));
                child.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();

            AddTriStateCell(builder, 13, "AlwaysShowHeader", fprop.Label.AlwaysShowHeader, v => fprop.Label.AlwaysShowHeader = v, fprop.Label.AlwaysShowHeaderMethod, v => fprop.Label.AlwaysShowHeaderMethod = v);
        }

        /// <summary>
        /// Nine cells. The numeric ones appear only for matching data types but always keep their
        /// td, so the columns stay aligned.
        /// </summary>
        void AddInputCells(RenderTreeBuilder builder, Property fprop, string propertyDataType)
        {
            // Data types come from the base entity property. Any type other than "int" or "float"
            // hides Min and Max, and only "float" shows Precision and Is Currency.
            bool isNumber = propertyDataType == "int" || propertyDataType == "float";
            bool isFloat = propertyDataType == "float";

            AddSwitchCell(builder, 0, fprop.Input.ShowOnAddNew, v => fprop.Input.ShowOnAddNew = v, () => fprop.Input.ShowOnAddNew);
            AddSwitchCell(builder, 1, fprop.Input.ShowOnUpdate, v => fprop.Input.ShowOnUpdate = v, () => fprop.Input.ShowOnUpdate);
            AddTriStateCell(builder, 2, "ReadOnly", fprop.Input.ReadOnly, v => fprop.Input.ReadOnly = v, fprop.Input.ReadOnlyMethod, v => fprop.Input.ReadOnlyMethod = v);
            AddSwitchCell(builder, 3, fprop.Input.EditableOnUpdate, v => fprop.Input.EditableOnUpdate = v, () => fprop.Input.EditableOnUpdate);
            AddNumericCell(builder, 4, fprop.Input.MinValue, v => fprop.Input.MinValue = v, () => fprop.Input.MinValue, showClearButton: true, visible: isNumber);
            AddNumericCell(builder, 5, fprop.Input.MaxValue, v => fprop.Input.MaxValue = v, () => fprop.Input.MaxValue, showClearButton: true, visible: isNumber);
            AddNumericCell(builder, 6, fprop.Input.PrecisionValue, v => fprop.Input.PrecisionValue = v, () => fprop.Input.PrecisionValue, visible: isFloat);
            AddSwitchCell(builder, 7, fprop.Input.IsCurrency, v => fprop.Input.IsCurrency = v, () => fprop.Input.IsCurrency, isFloat);
            AddTextBoxCell(builder, 8, fprop.Input.EntryHelper, v => fprop.Input.EntryHelper = v, () => fprop.Input.EntryHelper);
        }

        void AddListCells(RenderTreeBuilder builder, Property fprop)
        {
            AddTriStateCell(builder, 0, "ListColumnField", fprop.List.ListColumnField, v => fprop.List.ListColumnField = v, fprop.List.ListColumnFieldMethod, v => fprop.List.ListColumnFieldMethod = v);
            AddSwitchCell(builder, 1, fprop.List.AllowSorting, v => fprop.List.AllowSorting = v, () => fprop.List.AllowSorting);
            AddSwitchCell(builder, 2, fprop.List.AllowGroupBy, v => fprop.List.AllowGroupBy = v, () => fprop.List.AllowGroupBy);
            AddSwitchCell(builder, 3, fprop.List.GroupBy, v => fprop.List.GroupBy = v, () => fprop.List.GroupBy);
            AddTextBoxCell(builder, 4, fprop.List.ColumnWidth, v => fprop.List.ColumnWidth = v, () => fprop.List.ColumnWidth);
        }

        /// <summary>
        /// Two cells: the SearchField tri-state and a drop-down of default search operators,
        /// disabled for data types that SearchDisable rejects.
        /// </summary>
        void AddSearchCells(RenderTreeBuilder builder, Property fprop, string propertyDataType)
        {
            AddTriStateCell(builder, 0, "SearchField", fprop.Search.SearchField, v => fprop.Search.SearchField = v, fprop.Search.SearchFieldMethod, v => fprop.Search.SearchFieldMethod = v);

            builder.OpenElement(1, "td");
            builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(2);
            builder.AddComponentParameter(3, "CssClass", "p-0");
            // Operators are fetched from the editor service on every render of every Search row.
            builder.AddComponentParameter(4, "DataSource", editorService.GetSearchOperators());
            builder.AddComponentParameter(5, "ShowClearButton", true);
            // For example, a property of type "oledbimage" gets a disabled operator list, while
            // its stored DefaultSearchOperator is kept.
            builder.AddComponentParameter(6, "Enabled", !SearchDisable(propertyDataType));
            builder.AddComponentParameter(7, "Value", fprop.Search.DefaultSearchOperator);
            builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, v => fprop.Search.DefaultSearchOperator = v));
            builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => fprop.Search.DefaultSearchOperator));
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(child =>
            {
                child.OpenComponent<DropDownListFieldSettings>(0);
                child.AddComponentParameter(1, "Value", "Value");
                child.AddComponentParameter(2, "Text", "Text");
                child.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Six cells: the identifier picker, three switches, then two domain cells. The domain
        /// cells are empty tds unless the solution is multi-domain.
        /// </summary>
        void AddSourceCells(RenderTreeBuilder builder, Property fprop)
        {
            builder.OpenElement(0, "td");
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "style", "min-width: 300px;");
            builder.OpenComponent<TwoStateMethodButtons>(3);
            builder.AddComponentParameter(4, "Value", fprop.Source.DynamicIdentifier);
            // Typing a value also switches IdentifierType to "dynamic"; picking a method switches
            // it to "method". The last edit decides which identifier form applies.
            builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string>(this, x => DynamicIdendifierChange(fprop.Source, x)));
            builder.AddComponentParameter(6, "MethodCallerAction", fprop.Source.IdentifierMethod);
            builder.AddComponentParameter(7, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, x => IdentifierMethodChange(fprop.Source, x)));
            builder.AddComponentParameter(8, "SourceAction", "SourceId");
            builder.AddComponentParameter(9, "ReturnTypes", new List<string> { fprop.DataType });
            builder.AddComponentParameter(10, "IdentifierType", fprop.Source.IdentifierType);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            AddSwitchCell(builder, 11, fprop.Source.OnAddNew, v => fprop.Source.OnAddNew = v, () => fprop.Source.OnAddNew);
            AddSwitchCell(builder, 12, fprop.Source.OnUpdate, v => fprop.Source.OnUpdate = v, () => fprop.Source.OnUpdate);
            AddSwitchCell(builder, 13, fprop.Source.IsSignature, v => fprop.Source.IsSignature = v, () => fprop.Source.IsSignature);

            // The identifier drop-down receives the currently selected BasementDomain, so it
            // depends on the domain chosen in the cell before it.
            if (Solution.Configuration.Domains.IsMultiDomain)
            {
                builder.OpenElement(14, "td");
                builder.OpenComponent<DomainDropDownComponent>(15);
                builder.AddComponentParameter(16, "Value", fprop.Source.BasementDomain);
                builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, v => fprop.Source.BasementDomain = v));
                builder.CloseComponent();
                builder.CloseElement();

                builder.OpenElement(18, "td");
                builder.OpenComponent<DomainIdentifierDropDownComponent>(19);
                builder.AddComponentParameter(20, "Domain", fprop.Source.BasementDomain);
                builder.AddComponentParameter(21, "Value", fprop.Source.BasementDomainIdentifier);
                builder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, v => fprop.Source.BasementDomainIdentifier = v));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                // Two empty cells keep the Source tab at six columns, matching the two blank
                // headers from ColumnHeaders.
                builder.AddMarkupContent(23, "<td></td><td></td>");
            }
        }

        /// <summary>
        /// Wraps a two-way bound Syncfusion text box in a td. The ValueExpression lets the
        /// component identify the bound member, as Blazor input components expect.
        /// </summary>
        void AddTextBoxCell(RenderTreeBuilder builder, int sequence, string value, Action<string> setValue, Expression<Func<string>> valueExpression)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(1);
            builder.AddComponentParameter(2, "Value", value);
            builder.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(4, "ValueExpression", valueExpression);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits a td holding a bound switch. When visible is false the td is still emitted, but
        /// empty, to preserve column alignment.
        /// </summary>
        void AddSwitchCell(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression, bool visible = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            if (visible)
            {
                builder.OpenComponent<Syncfusion.Blazor.Buttons.SfSwitch<bool>>(1);
                builder.AddComponentParameter(2, "Checked", value);
                builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
                builder.AddComponentParameter(4, "CheckedExpression", valueExpression);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Generic over the numeric type so one helper serves every numeric field of Property and
        /// its sub-objects. The spin button is always hidden; the clear button is only added when
        /// requested, otherwise the component default applies.
        /// </summary>
        void AddNumericCell<TValue>(RenderTreeBuilder builder, int sequence, TValue value, Action<TValue> setValue, Expression<Func<TValue>> valueExpression, bool showClearButton = false, bool visible = true)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            if (visible)
            {
                builder.OpenComponent<Syncfusion.Blazor.Inputs.SfNumericTextBox<TValue>>(1);
                builder.AddComponentParameter(2, "ShowSpinButton", false);
                if (showClearButton)
                {
                    builder.AddComponentParameter(3, "ShowClearButton", true);
                }
                builder.AddComponentParameter(4, "Value", value);
                builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<TValue>(this, setValue));
                builder.AddComponentParameter(6, "ValueExpression", valueExpression);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits a td with a TriStateMethodActionButtons bound to a pair of values: a string value
        /// and a MethodCallerAction. Each has its own changed callback that writes back into the
        /// property.
        /// </summary>
        void AddTriStateCell(RenderTreeBuilder builder, int sequence, string sourceAction, string value, Action<string> setValue, MethodCallerAction method, Action<MethodCallerAction> setMethod)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "td");
            builder.OpenComponent<TriStateMethodActionButtons>(1);
            builder.AddComponentParameter(2, "SourceAction", sourceAction);
            builder.AddComponentParameter(3, "Value", value);
            builder.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
            builder.AddComponentParameter(5, "MethodCallerAction", method);
            builder.AddComponentParameter(6, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, setMethod));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }
        #endregion

        void ToggleOrderMode(Silver.BusinessEntities.BusinessEntityProperty beProperty)
        {
        }

        /// <summary>
        /// Runs on every parameter change and rebuilds cachedProperties and the header list from
        /// BSE. It then reads the cookie before deciding on the tab, so a URI tab overrides the
        /// cookie.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (BSE !=null)
            {
                // Flattens all base entities' property lists into one list, in model order.
                // BuildRenderTree sorts it by OrdinalPosition before drawing.
                cachedProperties = BSE.BaseEntity.SelectMany(be => be.Property.Select(p => p)).ToList();
            }

            UpdateHeaderTextList();
            // Read even when the URI later supplies the tab; in that case the cookie is
            // overwritten with the URI's tab.
            string cookieTabName = await jsHandler.GetCookie("BeQuickEditorDisplayRole"); // Get the tab from the cookies
            if (Uri != null && Uri.Contains("QuickEditor"))
            {
                // Only routes with more than six "/"-separated parts can carry a tab name as their
                // final segment.
                if (Uri.Split("/").Count() > 6)
                {
                    //QuickEditor TabName from uri
                    string[] availableTabName = { "attributes", "label", "input", "list", "search", "source" };
                    var tabName = Uri.Split("/").LastOrDefault();
                    if (tabName != null && availableTabName.Contains(tabName.ToLower()))
                    {
                        // Normalises the segment to the button caption's capitalisation, e.g.
                        // "SEARCH" becomes "Search", so displayRole matches tabNames and the
                        // switch statements.
                        cookieTabName = tabName.Substring(0, 1).ToUpper() + tabName.Substring(1, tabName.Length - 1).ToLower();
                        await SetDisplayRole(cookieTabName, true);
                        return;
                    }
                }
            }

            // Reached when the URI names no known tab: the cookie value is used if present,
            // otherwise the default.
            await HandleDefaultTabSelection(cookieTabName);
        }

        /// <summary>
        /// Sets the active tab, publishes a business entity URI ending in QuickEditor and the tab
        /// name when BSE is set, and writes the tab to the cookie only when setCoockie is true.
        /// </summary>
        async Task SetDisplayRole(string value, bool setCoockie = false)
        {
            displayRole = value;

            //UpdatedUri info
            if (BSE != null)
            {
                // Create a new BusinessEntity UriInfo with the new role
                UriInfo uri = new UriInfo(false, false,
                    UriEntityType.BusinessEntity, BSE.Name, new List<string> { "QuickEditor", displayRole });

                // Update the appState.UriInfo with the new Editor uri
                uriUpdate.InvokeBSEUriUpdate(uri);
                await Task.Delay(100);
            }

            // Tab clicks, URI-selected tabs and the default pass true. A tab restored from the
            // cookie passes false and leaves the cookie untouched.
            if (setCoockie)
            {
                await jsHandler.SetCookie("BeQuickEditorDisplayRole",value);
            }

        }

        /// <summary>
        /// An empty or missing cookie falls back to "Attributes" and stores it. Any other cookie
        /// value is applied as is, without checking it against the tab names.
        /// </summary>
        private async Task HandleDefaultTabSelection(string coockieTabName)
        {
            if (!string.IsNullOrEmpty(coockieTabName))
            {
                //If the cookierName Exist in the Cookies
                await SetDisplayRole(coockieTabName);
            }
            else
            {
                //Default Coockie setup
                await SetDisplayRole("Attributes", true);
            }

        }

        /// <summary>
        /// Records which row is under the pointer. The EventCallback re-renders, moving the "over"
        /// highlight to that row's drop zone.
        /// </summary>
        void DragOver(DragEventArgs arg, Property property)
        {
            dragOverIndex = GetIndex(property);
        }
        /// <summary>
        /// ondrag fires repeatedly during a drag, so this runs many times. Each call sets
        /// dragStarted and re-records the dragged row's index.
        /// </summary>
        void StartDrag(Property property)
        {
            dragStarted = true;
            InvokeAsync(StateHasChanged);

            currentIndex = GetIndex(property);
        }

        /// <summary>
        /// Marks only the dragged row, and only while a drag is in progress.
        /// </summary>
        string RowClass(Property property)
        {
            if (dragStarted == false) return "";

            if (property == cachedProperties[currentIndex]) return "dragged-row";

            return "";
        }

        void ClickItem(Property property)
        {
            currentIndex = GetIndex(property);
        }
        /// <summary>
        /// Position of the property in cachedProperties using ==; -1 when it is not in the list.
        /// </summary>
        int GetIndex(Property beProperty)
        {
            return cachedProperties.FindIndex(x => x == beProperty);
        }

        /// <summary>
        /// Moves the dragged item (currentIndex) to the index of the row whose cell or drop zone
        /// received the drop. newIndex is taken before RemoveAt, and the drop zone placement makes
        /// that the correct slot in both directions.
        /// </summary>
        void Drop(Property? property)
        {
            if (property != null)
            {

                // For an upward move the rows in between shift down by one. For a downward move,
                // removing the dragged item shifts the target row up, so inserting at its old
                // index lands the item just after it.
                int newIndex = GetIndex(property);
                var movedProperty = cachedProperties[currentIndex];

                // Reorders only this cached list. The model's own base entity property lists keep
                // their order, and the change shows up through OrdinalPosition.
                cachedProperties.RemoveAt(currentIndex);
                cachedProperties.Insert(newIndex, movedProperty);

                currentIndex = newIndex;

                RecacluteOrdinalPositions();
                StateHasChanged();
            }
            else
            {
                Console.WriteLine("Drop - null");
            }


        }

        /// <summary>
        /// Renumbers every cached property from its list index, starting at 100. This makes the
        /// sort in BuildRenderTree reproduce the order just dropped.
        /// </summary>
        void RecacluteOrdinalPositions()
        {
            // Update ordinal positions based on index
            for (int i = 0; i < cachedProperties.Count(); i++)
            {
                // Example: [B,C,A,D] becomes B=100, C=101, A=102, D=103, overwriting any earlier
                // spacing or duplicate positions.
                cachedProperties[i].OrdinalPosition = 100 + i;
            }
        }

        /// <summary>
        /// Looks up the base entity property with the same BaseEntityPropertyName and returns its
        /// DataType. Returns "" when either the base entity or that property is not found, so no
        /// type-specific cells are shown.
        /// </summary>
        string GetPropertyDataType(Property prop)
        {
            var baseEntity = GetBaseEntity(prop);
            if (baseEntity != null)
            {
                var baseEntityProperty = baseEntity.Properties.Property.FirstOrDefault(p => p.BaseEntityPropertyName == prop.BaseEntityPropertyName);
                if (baseEntityProperty != null)
                {
                    return baseEntityProperty.DataType;
                }
            }
            return "";
        }

        /// <summary>
        /// Resolves which base entity a property belongs to in two steps. First it finds the
        /// BSE.BaseEntity entry whose Property list contains this instance, then the
        /// BSE.BaseEntities entry with the same Name. Returns null if either lookup fails.
        /// </summary>
        BaseEntityEditModel GetBaseEntity(Property prop)
        {

            // Compares with ==, so matching depends on Property's equality, not on the property
            // name.
            var baseBusiness = BSE.BaseEntity.FirstOrDefault(be => be.Property.Any(p => p == prop));
            if (baseBusiness != null)
            {
                // Names link the two collections; if several BaseEntities share a name, the first
                // one wins.
                return BSE.BaseEntities.FirstOrDefault(x => x.Name == baseBusiness.Name);
            }
            return null;
        }

        #region Validation
        private bool IsBasementCall(string value)
        {
            if (value != null)
            {
                if (value.ToLower() == "true" || value.ToLower() == "false")
                {
                    return false;
                }

                if (String.IsNullOrEmpty(value))
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        #endregion

        #region Label
        void CheckHeaderText(ChangeEventArgs<string, string> args)
        {
            UpdateHeaderTextList();
        }

        /// <summary>
        /// Rebuilds the suggestion list from scratch. Example: header texts "Main", "", "Main",
        /// "Extra" become ["Main", "Extra"].
        /// </summary>
        void UpdateHeaderTextList()
        {
            if (headerTextList == null) headerTextList = new List<string>();

            headerTextList.Clear();
            if (cachedProperties != null)
            {
                foreach (var item in cachedProperties)
                {
                    if (!string.IsNullOrEmpty(item.Label.HeaderText))
                    {
                        headerTextList.Add(item.Label.HeaderText);
                    }
                }
                // Distinct keeps first-seen order. It also replaces the list instance, so the
                // combo boxes receive a new DataSource reference on the next render.
                headerTextList = headerTextList.Distinct().ToList();
            }
        }
        #endregion

        #region Helper
        /// <summary>
        /// True only when the matching base entity property exists and has Required set. Drives the
        /// star icon next to the property name.
        /// </summary>
        bool CheckBaseEntityPropertyRequired(Property property)
        {

            var baseEntity = GetBaseEntity(property);
            var baseEntityProperty = baseEntity?.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == property.BaseEntityPropertyName);
            return baseEntityProperty != null && baseEntityProperty.Required;
        }

        bool SearchDisable(string dataType)
        {
            // Currently we do not search for images
            if (dataType == "oledbimage") return true;
            return false;
        }

        /// <summary>
        /// Tells the user which label the base entity property would supply when this row's label
        /// is left empty. Falls back to "Invisible Label" when no matching property has label text.
        /// </summary>
        string LabelPlaceholder(Property property)
        {
            string placeholderText = "Invisible Label";
            // Scans every base entity, not just the property's own, matching only by
            // BaseEntityPropertyName. When several match with label text, the last one scanned
            // sets the placeholder.
            foreach (var item in BSE.BaseEntities)
            {
                var matchedProperty = item.Properties.Property.FirstOrDefault(p => p.BaseEntityPropertyName == property.BaseEntityPropertyName);
                if (matchedProperty != null)
                {
                    if (!string.IsNullOrEmpty(matchedProperty.Label.LabelText))
                    {
                        placeholderText = "(" + matchedProperty.Label.LabelText + ")" + " from BaseEntity Property Label";
                    }
                }
            }

            return placeholderText;
        }

        /// <summary>
        /// Records the dynamic identifier and marks the source as using it, so IdentifierType
        /// follows the most recent edit.
        /// </summary>
        void DynamicIdendifierChange(Source source, string value)
        {
            source.DynamicIdentifier = value;
            source.IdentifierType = "dynamic";
        }

        /// <summary>
        /// Counterpart of DynamicIdendifierChange: stores the chosen method and marks the source as
        /// method-based.
        /// </summary>
        void IdentifierMethodChange(Source source, MethodCallerAction methodCallerAction)
        {
            source.IdentifierMethod = methodCallerAction;
            source.IdentifierType = "method";
        }


        #endregion

    }
}
