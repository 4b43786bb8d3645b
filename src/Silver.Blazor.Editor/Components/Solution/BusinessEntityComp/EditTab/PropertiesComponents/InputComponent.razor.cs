/*
 * Renders the input settings editor for one business-entity property as a hand-built render tree
 * of switches, numeric boxes, a text box and dropdowns, each two-way bound to a field of
 * Property.Input so that every edit writes straight into the model. Which rows appear depends on
 * the base-entity property matched by name in BaseEntityEditModel (its data type, control type and
 * read-only flag), on Property.Input.TypeInput and on whether the solution is multi-domain.
 * OnInitialized fills the alternate-lookup options before the first render. The precision box and
 * the currency switch share cachedPercisionValue, so turning currency off brings back the last
 * precision the user typed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Models.Actions;
using Silver.Models.EditModel;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.Lookup;
using Silver.Services.EditorServices;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Silver.Blazor.Editor.Components.General;
using Silver.Blazor.Editor.Components.Solution.BaseEntityComp;
using Silver.Blazor.Editor.Components.General.StateMethodButtons;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents
{
    /// <summary>
    /// Component that is used to create Input values to be used when generating the Solution
    /// </summary>
    public class InputComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Supplies the lookup list for the lookup-based alternate source dropdown, read again on
        /// every render.
        /// </summary>
        [Inject] private ILookupEditService lookupES { get; set; }
        /// <summary>
        /// Supplies the controller list for the alternate source dropdown when TypeInput is the
        /// controller input type.
        /// </summary>
        [Inject] private ISilverControllerEditService controllerEs { get; set; }

        /// <summary>
        /// Maps each alternate input type key to its display label. The keys must match the strings
        /// tested in BuildRenderTree, because the chosen key is stored in TypeInput and decides
        /// which source dropdown is shown.
        /// </summary>
        private Dictionary<string, string> AlternateLookupOptions;
        /// <summary>
        /// The current Property for these input value updates
        /// </summary>
        [Parameter] public Silver.Models.EditModel.BusinessEntity.Property Property { get; set; }

        /// <summary>
        /// The BaseEntity that is related to this Property
        /// </summary>
        [Parameter] public BaseEntityEditModel BaseEntityEditModel { get; set; }

        /// <summary>
        /// Fixed sample number formatted with the current precision so the user sees its effect.
        /// For example, a precision of 2 shows "1234.12" and a precision of 0 shows "1234".
        /// </summary>
        private float percisionPreview = 1234.1234f;
        /// <summary>
        /// Last precision entered in the precision box. It starts at 2 and changes only when that
        /// box raises ValueChange. IsCurrencyChange restores it when currency is switched off.
        /// </summary>
        private int cachedPercisionValue = 2;
        protected override void OnInitialized()
        {
            // Built here rather than at render time, so the dropdown gets the same dictionary
            // instance on every render. TryAdd only skips a key that is already present, which
            // cannot happen with these three distinct keys.
            AlternateLookupOptions = new Dictionary<string, string>();
            AlternateLookupOptions.TryAdd("CSSilverControllerInput", "BusinessController Browser");
            AlternateLookupOptions.TryAdd("CSSilverBrowserInput", "LookUp Browser");
            AlternateLookupOptions.TryAdd("CSSilverDropDownList", "LookUp DropDown List");
        }

        /// <summary>
        /// Sequence numbers must stay constant for each code location so the Blazor diff can match
        /// frames between renders. Rows that are left out simply skip their numbers. Property must
        /// be set, because it is dereferenced without a null check.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Renders nothing at all until the base entity model is available.
            if (BaseEntityEditModel is null)
                return;

            // Outer wrapper div. It stays open until the last CloseElement at the end of the
            // method.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "p-2 table-responsive");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "ml-3");
            // Finds the base-entity property with the same BaseEntityPropertyName. When there is
            // no match this is null: the header link and button are skipped, isNumber is false,
            // the float row is hidden and the alternate lookup is disabled.
            var baseProperty = BaseEntityEditModel.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);
            if (baseProperty is not null)
            {
                builder.OpenElement(4, "a");
                // The link goes to this property's Input page. See GetInputLink for how the path
                // is built.
                builder.AddAttribute(5, "href", GetInputLink(baseProperty));
                builder.AddAttribute(6, "class", "text-decoration-none");
                builder.OpenElement(7, "strong");
                builder.AddContent(8, baseProperty.DataType);
                builder.CloseElement();
                builder.CloseElement();
                // Adds a line break between the data type link and the navigator button, which
                // render as inline content.
                builder.AddMarkupContent(9, "\n");
                builder.OpenComponent<BaseEntityNavigatorButton>(10);
                builder.AddComponentParameter(11, "BaseEntityEditModel", BaseEntityEditModel);
                builder.AddComponentParameter(12, "BaseProperty", baseProperty);
                // Tells the navigator button which accordion section of the edit tab it belongs
                // to.
                builder.AddComponentParameter(13, "EditTabAccordionName", "Input");
                builder.CloseComponent();
            }
            builder.CloseElement();

            // Only the exact strings "int" and "float" count as numeric. Any other data type, such
            // as "double", gets empty Min and Max cells and no Step row.
            bool isNumber = baseProperty is not null && (baseProperty.DataType == "int" || baseProperty.DataType == "float");

            builder.OpenElement(15, "table");
            builder.AddAttribute(16, "class", "w-100 table table-valign-center business-base-prop-table");
            builder.AddAttribute(17, "style", "table-layout:fixed;");
            builder.OpenElement(18, "tbody");

            // Show On Create / Min
            builder.OpenElement(19, "tr");
            // Each row has five cells: a 15% label, a 35% value, a 0% spacer, then a second 15%
            // label and 35% value. The fixed table layout depends on these widths.
            builder.AddMarkupContent(20, "<td width=\"15%\">Show On Create</td>");
            builder.OpenElement(21, "td");
            builder.AddAttribute(22, "width", "35%");
            // AddSmallSwitch uses sequence numbers 23 to 27, so the next frame here starts at 28.
            AddSmallSwitch(builder, 23, Property.Input.ShowOnAddNew, value => Property.Input.ShowOnAddNew = value, () => Property.Input.ShowOnAddNew);
            builder.CloseElement();
            builder.AddMarkupContent(28, "<td width=\"0%\"></td>");
            if (isNumber)
            {
                builder.AddMarkupContent(29, "<td width=\"15%\">Min</td>");
                builder.OpenElement(30, "td");
                builder.AddAttribute(31, "width", "35%");
                // Nullable double, so clearing the box stores null in MinValue instead of zero.
                // The box allows two decimals and steps by 0.01.
                builder.OpenComponent<SfNumericTextBox<double?>>(32);
                builder.AddComponentParameter(33, "Decimals", (int?)2);
                builder.AddComponentParameter(34, "Step", (double?)0.01);
                builder.AddComponentParameter(35, "Placeholder", "Min");
                builder.AddComponentParameter(36, "Value", Property.Input.MinValue);
                builder.AddComponentParameter(37, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => Property.Input.MinValue = value));
                // ValueExpression tells Blazor forms which model field the component is bound to.
                builder.AddComponentParameter(38, "ValueExpression", (Expression<Func<double?>>)(() => Property.Input.MinValue));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                // Empty cells keep the five-column shape of the row when the value is not numeric.
                builder.AddMarkupContent(39, "<td width=\"15%\"></td><td width=\"35%\"></td>");
            }
            builder.CloseElement();

            // Show On Update / Max
            builder.OpenElement(41, "tr");
            builder.AddMarkupContent(42, "<td width=\"15%\">Show On Update</td>");
            builder.OpenElement(43, "td");
            builder.AddAttribute(44, "width", "35%");
            // Uses sequence numbers 45 to 49, which is why the spacer cell below starts at 50.
            AddSmallSwitch(builder, 45, Property.Input.ShowOnUpdate, value => Property.Input.ShowOnUpdate = value, () => Property.Input.ShowOnUpdate);
            builder.CloseElement();
            builder.AddMarkupContent(50, "<td width=\"0%\"></td>");
            if (isNumber)
            {
                builder.AddMarkupContent(51, "<td width=\"15%\">Max</td>");
                builder.OpenElement(52, "td");
                builder.AddAttribute(53, "width", "35%");
                builder.OpenComponent<SfNumericTextBox<double?>>(54);
                builder.AddComponentParameter(55, "Decimals", (int?)2);
                builder.AddComponentParameter(56, "Step", (double?)0.01);
                builder.AddComponentParameter(57, "Placeholder", "Max");
                builder.AddComponentParameter(58, "Value", Property.Input.MaxValue);
                builder.AddComponentParameter(59, "ValueChanged", EventCallback.Factory.Create<double?>(this, value => Property.Input.MaxValue = value));
                builder.AddComponentParameter(60, "ValueExpression", (Expression<Func<double?>>)(() => Property.Input.MaxValue));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                // Empty cells keep the five-column shape of the row when the value is not numeric.
                builder.AddMarkupContent(61, "<td width=\"15%\"></td><td width=\"35%\"></td>");
            }
            builder.CloseElement();

            // Step / Show Spinner
            if (isNumber)
            {
                builder.OpenElement(62, "tr");
                builder.AddMarkupContent(63, "<td width=\"15%\">Step</td>");
                builder.OpenElement(64, "td");
                builder.AddAttribute(65, "width", "35%");
                // Non-nullable double with a minimum of 0.01, so Steps always holds a number and a
                // step of zero or less is not offered.
                builder.OpenComponent<SfNumericTextBox<double>>(66);
                builder.AddComponentParameter(67, "Placeholder", "Step");
                builder.AddComponentParameter(68, "CssClass", "col-6 m-0 p-0");
                builder.AddComponentParameter(69, "Step", 0.01);
                builder.AddComponentParameter(70, "Min", 0.01);
                builder.AddComponentParameter(71, "Value", Property.Input.Steps);
                builder.AddComponentParameter(72, "ValueChanged", EventCallback.Factory.Create<double>(this, value => Property.Input.Steps = value));
                builder.AddComponentParameter(73, "ValueExpression", (Expression<Func<double>>)(() => Property.Input.Steps));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(74, "<td width=\"0%\"></td>");
                builder.AddMarkupContent(75, "<td width=\"15%\">Show Spinner</td>");
                builder.OpenElement(76, "td");
                builder.AddAttribute(77, "width", "35%");
                builder.OpenComponent<SfSwitch<bool>>(78);
                builder.AddComponentParameter(79, "Checked", Property.Input.ShowSpinners);
                builder.AddComponentParameter(80, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Property.Input.ShowSpinners = value));
                builder.AddComponentParameter(81, "CheckedExpression", (Expression<Func<bool>>)(() => Property.Input.ShowSpinners));
                builder.CloseComponent();
                builder.CloseElement();
                // This row has no empty-cell fallback. It is left out entirely for non-numeric
                // properties.
                builder.CloseElement();
            }

            // Precision / Is Currency
            if (baseProperty is not null && baseProperty.DataType == "float")
            {
                builder.OpenElement(82, "tr");
                builder.AddMarkupContent(83, "<td width=\"15%\">Percision</td>");
                builder.OpenElement(84, "td");
                builder.AddAttribute(85, "width", "35%");
                // Precision is an int with a minimum of 0, because it is used as the digit count
                // in an "F" format string.
                builder.OpenComponent<SfNumericTextBox<int>>(86);
                builder.AddComponentParameter(87, "Placeholder", "Precision Value");
                builder.AddComponentParameter(88, "CssClass", "col-6 m-0 p-0");
                builder.AddComponentParameter(89, "Min", 0);
                // The box is disabled while currency is on, since IsCurrencyChange then fixes the
                // precision at 2.
                builder.AddComponentParameter(90, "Enabled", !Property.Input.IsCurrency);
                builder.AddComponentParameter(91, "Value", Property.Input.PrecisionValue);
                builder.AddComponentParameter(92, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Property.Input.PrecisionValue = value));
                builder.AddComponentParameter(93, "ValueExpression", (Expression<Func<int>>)(() => Property.Input.PrecisionValue));
                // The nested events component raises ValueChange when the user changes the value,
                // which feeds UpdateCacheValue. The plain ValueChanged binding above only stores
                // the value in the model.
                builder.AddAttribute(94, "ChildContent", (RenderFragment)(child =>
                {
                    child.OpenComponent<NumericTextBoxEvents<int>>(95);
                    child.AddComponentParameter(96, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Inputs.ChangeEventArgs<int>>(this, UpdateCacheValue));
                    child.CloseComponent();
                }));
                builder.CloseComponent();
                builder.OpenElement(98, "span");
                builder.AddAttribute(99, "class", "align-self-center col-6 ml-2 p-0");
                // The preview is rebuilt from PrecisionValue on each render. For example,
                // PrecisionValue 3 gives the format "F3" and the text "1234.123".
                builder.AddContent(100, percisionPreview.ToString($"F{Property.Input.PrecisionValue}"));
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(101, "<td width=\"0%\"></td>");
                builder.AddMarkupContent(102, "<td width=\"15%\">Is Currency</td>");
                builder.OpenElement(103, "td");
                builder.AddAttribute(104, "width", "35%");
                builder.OpenComponent<SfSwitch<bool>>(105);
                // ValueChange runs IsCurrencyChange to adjust the precision, while CheckedChanged
                // stores the flag. With this component as the receiver, the row re-renders and the
                // precision box picks up its new value and enabled state.
                builder.AddComponentParameter(106, "ValueChange", EventCallback.Factory.Create<Syncfusion.Blazor.Buttons.ChangeEventArgs<bool>>(this, IsCurrencyChange));
                builder.AddComponentParameter(107, "Checked", Property.Input.IsCurrency);
                builder.AddComponentParameter(108, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Property.Input.IsCurrency = value));
                builder.AddComponentParameter(109, "CheckedExpression", (Expression<Func<bool>>)(() => Property.Input.IsCurrency));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Read only
            if (IsReadOnlyVisible())
            {
                builder.OpenElement(110, "tr");
                builder.AddMarkupContent(111, "<td width=\"15%\">Read only</td>");
                builder.OpenElement(112, "td");
                builder.AddAttribute(113, "width", "35%");
                builder.OpenComponent<TriStateMethodActionButtons>(114);
                // The tri-state buttons store the choice as a string in ReadOnly, and the method
                // to call, if any, in ReadOnlyMethod.
                builder.AddComponentParameter(115, "SourceAction", "ReadOnly");
                builder.AddComponentParameter(116, "Value", Property.Input.ReadOnly);
                builder.AddComponentParameter(117, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Property.Input.ReadOnly = value));
                builder.AddComponentParameter(118, "MethodCallerAction", Property.Input.ReadOnlyMethod);
                builder.AddComponentParameter(119, "MethodCallerActionChanged", EventCallback.Factory.Create<MethodCallerAction>(this, value => Property.Input.ReadOnlyMethod = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(120, "<td width=\"0%\"></td>");
                // This row has only three cells. No second label or value follows the spacer.
                builder.CloseElement();
            }

            // Editable On Update / EntryHelper
            builder.OpenElement(121, "tr");
            builder.AddMarkupContent(122, "<td width=\"15%\">Editable On Update</td>");
            builder.OpenElement(123, "td");
            builder.AddAttribute(124, "width", "35%");
            // Uses sequence numbers 125 to 129, so the spacer cell starts at 130.
            AddSmallSwitch(builder, 125, Property.Input.EditableOnUpdate, value => Property.Input.EditableOnUpdate = value, () => Property.Input.EditableOnUpdate);
            builder.CloseElement();
            builder.AddMarkupContent(130, "<td width=\"0%\"></td>");
            builder.AddMarkupContent(131, "<td width=\"15%\">EntryHelper</td>");
            builder.OpenElement(132, "td");
            builder.AddAttribute(133, "width", "35%");
            builder.OpenComponent<SfTextBox>(134);
            builder.AddComponentParameter(135, "Multiline", true);
            builder.AddComponentParameter(136, "Value", Property.Input.EntryHelper);
            builder.AddComponentParameter(137, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Property.Input.EntryHelper = value));
            builder.AddComponentParameter(138, "ValueExpression", (Expression<Func<string>>)(() => Property.Input.EntryHelper));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // Alternate lookup source
            var typeInput = Property.Input.TypeInput;
            // The source row appears only for the three keys offered in AlternateLookupOptions.
            // Choosing one in the Alternate Lookup dropdown below re-renders and shows this row.
            if (typeInput == "CSSilverControllerInput" || typeInput == "CSSilverBrowserInput" || typeInput == "CSSilverDropDownList")
            {
                builder.OpenElement(139, "tr");
                // Four empty cells push the source dropdown into the last column, under the second
                // label position.
                builder.AddMarkupContent(140, "<td width=\"15%\"></td><td width=\"35%\"></td><td width=\"0%\"></td><td width=\"15%\"></td>");
                builder.OpenElement(141, "td");
                builder.AddAttribute(142, "width", "35%");
                // The controller type lists controllers. The browser and dropdown-list types both
                // list lookups. In every case the stored ControlInput is the item's Name.
                if (typeInput == "CSSilverControllerInput")
                {
                    builder.OpenComponent<SfDropDownList<string, BusinessControllerEditModel>>(143);
                    builder.AddComponentParameter(144, "CssClass", "p-0");
                    builder.AddComponentParameter(145, "ShowClearButton", true);
                    // The list is fetched for the current Solution on every render.
                    builder.AddComponentParameter(146, "DataSource", controllerEs.GetControllersList(Solution));
                    builder.AddComponentParameter(147, "Value", Property.Input.ControlInput);
                    builder.AddComponentParameter(148, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Property.Input.ControlInput = value));
                    builder.AddComponentParameter(149, "ValueExpression", (Expression<Func<string>>)(() => Property.Input.ControlInput));
                    builder.AddAttribute(150, "ChildContent", (RenderFragment)(child =>
                    {
                        child.OpenComponent<DropDownListFieldSettings>(151);
                        child.AddComponentParameter(152, "Text", "Name");
                        child.AddComponentParameter(153, "Value", "Name");
                        child.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<SfDropDownList<string, LookUpEditModel>>(154);
                    builder.AddComponentParameter(155, "CssClass", "p-0");
                    builder.AddComponentParameter(156, "ShowClearButton", true);
                    // The list is fetched for the current Solution on every render.
                    builder.AddComponentParameter(157, "DataSource", lookupES.GetLookups(Solution));
                    builder.AddComponentParameter(158, "Value", Property.Input.ControlInput);
                    builder.AddComponentParameter(159, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Property.Input.ControlInput = value));
                    builder.AddComponentParameter(160, "ValueExpression", (Expression<Func<string>>)(() => Property.Input.ControlInput));
                    builder.AddAttribute(161, "ChildContent", (RenderFragment)(child =>
                    {
                        child.OpenComponent<DropDownListFieldSettings>(162);
                        child.AddComponentParameter(163, "Text", "Name");
                        child.AddComponentParameter(164, "Value", "Name");
                        child.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                builder.CloseElement();
                builder.CloseElement();
            }

            // Alternate Lookup
            builder.OpenElement(165, "tr");
            builder.AddMarkupContent(166, "<td width=\"15%\">Alternate Lookup</td>");
            builder.OpenElement(167, "td");
            builder.AddAttribute(168, "width", "35%");
            builder.OpenComponent<TooltipComponent>(169);
            // IsAlternatelookup is evaluated three times per render with the same argument. The
            // tooltip text explains why the dropdown is disabled, and the span is hidden with
            // "d-none" when it is enabled.
            builder.AddComponentParameter(170, "Text", !IsAlternatelookup(baseProperty) ? "Alternate lookup is only available for baseEntities with controltype of lookup" : "");
            builder.AddComponentParameter(171, "CssStringSpan", !IsAlternatelookup(baseProperty) ? "" : "d-none");
            builder.AddAttribute(172, "ChildContent", (RenderFragment)(child =>
            {
                child.OpenComponent<SfDropDownList<string, KeyValuePair<string, string>>>(173);
                child.AddComponentParameter(174, "Enabled", IsAlternatelookup(baseProperty));
                child.AddComponentParameter(175, "CssClass", "p-0");
                // The dictionary binds as KeyValuePair items. Value reads Key and Text reads
                // Value, so the user sees the label and TypeInput stores the key, for example
                // "CSSilverBrowserInput".
                child.AddComponentParameter(176, "DataSource", AlternateLookupOptions);
                child.AddComponentParameter(177, "ShowClearButton", true);
                child.AddComponentParameter(178, "Value", Property.Input.TypeInput);
                child.AddComponentParameter(179, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Property.Input.TypeInput = value));
                child.AddComponentParameter(180, "ValueExpression", (Expression<Func<string>>)(() => Property.Input.TypeInput));
                child.AddAttribute(181, "ChildContent", (RenderFragment)(fields =>
                {
                    fields.OpenComponent<DropDownListFieldSettings>(182);
                    fields.AddComponentParameter(183, "Value", "Key");
                    fields.AddComponentParameter(184, "Text", "Value");
                    fields.CloseComponent();
                }));
                child.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(185, "<td width=\"0%\"></td><td width=\"15%\"></td><td width=\"35%\"></td>");
            builder.CloseElement();

            // Domains
            if (Solution.Configuration.Domains.IsMultiDomain)
            {
                builder.OpenElement(186, "tr");
                builder.AddMarkupContent(187, "<td width=\"15%\">Basement Domain</td>");
                builder.OpenElement(188, "td");
                builder.AddAttribute(189, "width", "35%");
                builder.OpenComponent<DomainDropDownComponent>(190);
                builder.AddComponentParameter(191, "Value", Property.Input.BasementDomain);
                builder.AddComponentParameter(192, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Property.Input.BasementDomain = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.AddMarkupContent(193, "<td width=\"0%\"></td>");
                builder.AddMarkupContent(194, "<td width=\"15%\">Domain Identifier</td>");
                builder.OpenElement(195, "td");
                builder.AddAttribute(196, "width", "35%");
                builder.OpenComponent<DomainIdentifierDropDownComponent>(197);
                // The identifier dropdown is passed the currently chosen basement domain, so
                // changing the domain re-renders it with the new domain.
                builder.AddComponentParameter(198, "Domain", Property.Input.BasementDomain);
                builder.AddComponentParameter(199, "Value", Property.Input.BasementDomainIdentifier);
                builder.AddComponentParameter(200, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Property.Input.BasementDomainIdentifier = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // Closes, in order, the tbody, the table and the outer div opened at the start.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Renders a small bound switch and consumes five sequence numbers, sequence to sequence+4.
        /// Callers must leave that gap before their next frame, or the render tree numbering
        /// clashes.
        /// </summary>
        private void AddSmallSwitch(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue, Expression<Func<bool>> valueExpression)
        {
            builder.OpenComponent<SfSwitch<bool>>(sequence);
            builder.AddComponentParameter(sequence + 1, "CssClass", "e-small");
            builder.AddComponentParameter(sequence + 2, "Checked", value);
            builder.AddComponentParameter(sequence + 3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.AddComponentParameter(sequence + 4, "CheckedExpression", valueExpression);
            builder.CloseComponent();
        }

        /// <summary>
        /// When currency is checked, the precision is forced to 2. When it is unchecked, the last
        /// precision typed by the user comes back. For example: type 4, turn currency on, and
        /// precision becomes 2; turn it off, and precision becomes 4 again. If the box was never
        /// edited, 2 is restored.
        /// </summary>
        void IsCurrencyChange(Syncfusion.Blazor.Buttons.ChangeEventArgs<bool> args)
        {
            if (args.Checked)
            {
                Property.Input.PrecisionValue = 2;
            }
            else
            {
                Property.Input.PrecisionValue = cachedPercisionValue;
            }
        }

        /// <summary>
        /// Runs only from the precision box's ValueChange event, so values set from code, such as
        /// the currency reset to 2, do not overwrite the cache.
        /// </summary>
        void UpdateCacheValue(Syncfusion.Blazor.Inputs.ChangeEventArgs<int> args)
        {
            cachedPercisionValue = args.Value;
        }

        /// <summary>
        /// Returns true only for a non-null property whose input ControlType is one of the five
        /// listed control types. This decides whether the Alternate Lookup dropdown is enabled.
        /// </summary>
        bool IsAlternatelookup(Property prop)
        {
            if (prop is null)
                return false;

            if (prop.Input.ControlType == "CSSilverBrowserInput" || prop.Input.ControlType == "CSSilverControllerInput" || prop.Input.ControlType == "CSSilverDropDownList" || prop.Input.ControlType == "CSSilverCombobox" || prop.Input.ControlType == "CSSilverPanelInput")
                return true;
            return false;
        }
        /// <summary>
        /// Builds the path from the solution ID, the base entity name and the property name. For
        /// example, ID 7, entity "Customer" and property "Email" give
        /// "/Editor/7/BaseEntities/Customer/Properties/Email/Input/". If any of the three is null,
        /// it returns "/".
        /// </summary>
        private string GetInputLink(Property prop)
        {
            var result = "";
            if (Solution is not null)
            {
                result = $"/Editor/{Solution.Configuration.ID}/";

                if (BaseEntityEditModel is not null)
                {
                    result += $"BaseEntities/{BaseEntityEditModel.Name}/";

                    if (prop is not null)
                    {
                        result += $"Properties/{prop.BaseEntityPropertyName}/Input/";
                        return result;
                    }
                    else return "/";
                }
                else return "/";
            }
            else return "/";
        }
        /// <summary>
        /// Repeats the same name lookup as BuildRenderTree. It returns true when no base property
        /// matches, and otherwise returns the inverse of that property's ReadOnly flag.
        /// </summary>
        bool IsReadOnlyVisible()
        {
            var baseProperty = BaseEntityEditModel.Properties.Property.FirstOrDefault(x => x.BaseEntityPropertyName == Property.BaseEntityPropertyName);
            if (baseProperty is not null)
            {
                return !baseProperty.Input.ReadOnly;
            }
            return true;
        }
    }
}
