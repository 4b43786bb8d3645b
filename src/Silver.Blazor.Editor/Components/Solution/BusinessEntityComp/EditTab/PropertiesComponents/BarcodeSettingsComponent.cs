/*
 * Renders two table rows for editing a BarcodeSettings object: a type drop-down, a colour text box
 * and picker, a show-text switch, width and height inputs, and a sample value box with a modal
 * preview. Each edit control writes straight into the BarcodeSettings parameter through its change
 * callback, except the sample value, which stays in a private field and is used only for the
 * preview. The selected type is stored as a string such as "BarcodeType.Code39". GetBarcodeTooltip
 * looks that string up in BarcodeTypes for the hint text, and GetBarcodeType maps it to the
 * generator's enum when the preview dialog renders. The preview dialog's visibility is a private
 * flag that the button toggles and the dialog's close events reset.
 */
using Silver.Models.EditModel;
using Silver.Models.ViewModels;
using Silver.Models.Template;
using Silver.Blazor.Editor.Components.General.UiEditor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.BarcodeGenerator;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents
{
    /// <summary>
    /// Builds its markup by hand in BuildRenderTree rather than from a template, so every element
    /// and component is opened and closed explicitly and each call carries a fixed sequence number.
    /// </summary>
    public class BarcodeSettingsComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Must be set before the first render, because every render reads and writes its members
        /// without a null check.
        /// </summary>
        [Parameter]
        public BarcodeSettings BarcodeSettings { get; set; }        

        /// <summary>
        /// Drives the preview dialog's Visible parameter; it is flipped by the preview button and
        /// forced back to false when the dialog closes.
        /// </summary>
        private bool ShowBarcodePreview = false;
        /// <summary>
        /// Sample text encoded in the preview only; it is never copied into BarcodeSettings, so it
        /// starts empty for each new instance of this component.
        /// </summary>
        private string BarcodeValue = "";
        /// <summary>
        /// Each StringValue must match a case label in GetBarcodeType; a new entry without a
        /// matching case previews as Codabar. Text is what the drop-down lists, and LongDescription
        /// is the hint shown under it and in the sample value placeholder.
        /// </summary>
        public List<SilverComboBoxModel> BarcodeTypes = new List<SilverComboBoxModel>
        {
           new ()
           {
                StringValue = "BarcodeType.Code39",
                Text = "Code39",
                LongDescription = "digits 0-9, the letters A-Z (upper case only) , symbols ,special start/stop character "
           },
           new ()
           {
                StringValue = "BarcodeType.Code39Extension",
                Text = "Code39 Extended",
                LongDescription = "all Code39 Valuetype , 26 lower letters (a-z) and the special characters in the keyboard"
           },
           new ()
           {
                StringValue = "BarcodeType.Code11",
                Text = "Code11",
                LongDescription = "digits 0-9, a dash (-), and a start/stop code"
           },
           new ()
           {
                StringValue = "BarcodeType.Codabar",
                Text = "Codabar",
                LongDescription = "digits 0-9,symbols,character{ABCD}"
           },
           new ()
           {
                StringValue = "BarcodeType.Code32",
                Text = "Code32",
                LongDescription = "must be 8 digits : first character A (not necessary) , second 8 digits for Pharmacode (It generally begins with / and prefixed with 0) , third 1 digit for checksum module 10"
           },
           new ()
           {
                StringValue = "BarcodeType.Code93",
                Text = "Code93",
                LongDescription = "uppercase letters (A-Z), digits (0-9), and special characters"
           },
           new ()
           {
                StringValue = "BarcodeType.Code128",
                Text = "Code128",
                LongDescription = "encoding full 128-character ASCII character"
           },
        };

        /// <summary>
        /// Emits two rows for a five-column table whose cells are 10%, 40%, 1%, 10% and 39% wide.
        /// The sequence numbers are literal constants that the Blazor diff uses to match output
        /// across renders, so each must stay fixed to its call site and unique; nested render
        /// fragments continue the same numbering.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // First row: barcode type, colour, text visibility and sample value
            builder.OpenElement(0, "tr");
            builder.AddMarkupContent(1, "<td width=\"10%\">Barcode type</td>");
            // BarcodeTypes is a public field that can be replaced; when it is null the type cell
            // is emitted empty so the row keeps its column count.
            if (BarcodeTypes != null)
            {
                builder.OpenElement(2, "td");
                builder.AddAttribute(3, "width", "40%");

                builder.OpenComponent<SfDropDownList<string, SilverComboBoxModel>>(4);
                builder.AddComponentParameter(5, "DataSource", BarcodeTypes);
                builder.AddComponentParameter(6, "Placeholder", "Select Barcode type");
                // Value, ValueChanged and ValueExpression together form the two-way binding, so
                // selecting an item stores its StringValue in BarcodeSettings.Type.
                builder.AddComponentParameter(7, "Value", BarcodeSettings.Type);
                builder.AddComponentParameter(8, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeSettings.Type = value));
                builder.AddComponentParameter(9, "ValueExpression", (Expression<Func<string>>)(() => BarcodeSettings.Type));
                builder.AddAttribute(10, "ChildContent", (RenderFragment)(fieldsBuilder =>
                {
                    // Maps the drop-down's value to each item's StringValue and its displayed
                    // label to Text.
                    fieldsBuilder.OpenComponent<DropDownListFieldSettings>(11);
                    fieldsBuilder.AddComponentParameter(12, "Value", "StringValue");
                    fieldsBuilder.AddComponentParameter(13, "Text", "Text");
                    fieldsBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                // The hint only appears once a type is chosen, which also keeps GetBarcodeTooltip
                // from being called with an empty type.
                if (!string.IsNullOrEmpty(BarcodeSettings.Type))
                {
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "class", "text-danger");
                    builder.OpenElement(16, "small");
                    builder.AddContent(17, "* ");
                    builder.AddContent(18, GetBarcodeTooltip());
                    builder.CloseElement();
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
            else
            {
                builder.AddMarkupContent(19, "<td width=\"40%\"></td>");
            }
            builder.AddMarkupContent(20, "<td width=\"1%\"></td>\n    ");
            // One label cell holds the captions for both colour and sample value, stacked to line
            // up with the two lines of controls in the next cell.
            builder.AddMarkupContent(21, "<td width=\"10%\"><div class=\"d-flex align-items-center\">Barcode Color</div>\n        <div class=\"d-flex align-items-center\">Barcode Value</div></td>\n    ");

            builder.OpenElement(22, "td");
            builder.AddAttribute(23, "width", "39%");
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "d-flex");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "w-50");
            builder.OpenElement(28, "span");
            builder.AddAttribute(29, "class", "d-flex");

            // The text box and the colour picker are bound to the same BarcodeSettings.Color, so a
            // value typed here shows in the picker on the next render and a picked colour shows
            // here.
            builder.OpenComponent<SfTextBox>(30);
            builder.AddComponentParameter(31, "Placeholder", "Barcode color");
            builder.AddComponentParameter(32, "Value", BarcodeSettings.Color);
            builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeSettings.Color = value));
            builder.AddComponentParameter(34, "ValueExpression", (Expression<Func<string>>)(() => BarcodeSettings.Color));
            builder.CloseComponent();
            builder.AddMarkupContent(35, "\n                    ");

            builder.OpenComponent<SfColorPicker>(36);
            builder.AddComponentParameter(37, "NoColor", true);
            builder.AddComponentParameter(38, "Value", BarcodeSettings.Color);
            builder.AddComponentParameter(39, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeSettings.Color = value));
            builder.AddComponentParameter(40, "ValueExpression", (Expression<Func<string>>)(() => BarcodeSettings.Color));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(41, "\n            ");

            builder.OpenElement(42, "div");
            builder.AddAttribute(43, "class", "w-50 ps-5 d-flex align-items-center");
            builder.AddMarkupContent(44, "<label class=\"pe-3\">Show Text</label>\n                ");
            // Sets BarcodeSettings.ShowText, which the preview passes to the generator's display
            // text Visibility.
            builder.OpenComponent<SfSwitch<bool>>(45);
            builder.AddComponentParameter(46, "Checked", BarcodeSettings.ShowText);
            builder.AddComponentParameter(47, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => BarcodeSettings.ShowText = value));
            builder.AddComponentParameter(48, "CheckedExpression", (Expression<Func<bool>>)(() => BarcodeSettings.ShowText));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(49, "\n        ");

            builder.OpenElement(50, "div");
            builder.OpenComponent<SfTextBox>(51);
            // The sample value box stays disabled until a type is chosen. After that its
            // placeholder shows the chosen type's description; for example, Code11 shows the
            // digits-and-dash rule.
            builder.AddComponentParameter(52, "Enabled", !string.IsNullOrEmpty(BarcodeSettings.Type));
            builder.AddComponentParameter(53, "Placeholder", string.IsNullOrEmpty(BarcodeSettings.Type) ? "Select Barcode type" : GetBarcodeTooltip());
            builder.AddComponentParameter(54, "Value", BarcodeValue);
            builder.AddComponentParameter(55, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeValue = value));
            builder.AddComponentParameter(56, "ValueExpression", (Expression<Func<string>>)(() => BarcodeValue));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(57, "\n\n");

            // Second row: sizing and preview
            builder.OpenElement(58, "tr");
            builder.AddMarkupContent(59, "<td width=\"10%\">\n        Barcode Sizing\n    </td>\n    ");
            builder.OpenElement(60, "td");
            builder.AddAttribute(61, "width", "40%");
            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "d-flex");
            builder.OpenElement(64, "div");
            builder.AddAttribute(65, "class", "w-50");

            // Width and height each sit in a label-plus-input row, stacked in the left half of the
            // cell, while the preview button fills the right half.
            builder.OpenElement(66, "div");
            builder.AddAttribute(67, "class", "d-flex align-items-center");
            builder.AddMarkupContent(68, "<label style=\"width:100px;margin-bottom:0\">Width:</label>\n                    ");
            builder.OpenElement(69, "div");
            // Only the sizing object and the absolute-sizing flag are passed, with no change
            // callback; the preview converts these same Witdh and Height objects with
            // GetStyleValueString.
            builder.OpenComponent<SizingInput>(70);
            builder.AddComponentParameter(71, "AbsoluteSizing", true);
            builder.AddComponentParameter(72, "Sizing", BarcodeSettings.Witdh);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(73, "\n                ");

            builder.OpenElement(74, "div");
            builder.AddAttribute(75, "class", "d-flex  align-items-center");
            builder.AddMarkupContent(76, "<label style=\"width:100px;margin-bottom:0\">Height:</label>\n                    ");
            builder.OpenElement(77, "div");
            builder.OpenComponent<SizingInput>(78);
            builder.AddComponentParameter(79, "AbsoluteSizing", true);
            builder.AddComponentParameter(80, "Sizing", BarcodeSettings.Height);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.AddMarkupContent(81, "\n            ");

            builder.OpenElement(82, "div");
            builder.AddAttribute(83, "class", "w-50 d-flex justfy-content-center align-items-center");
            builder.OpenElement(84, "button");
            builder.AddAttribute(85, "class", "btn btn-lg btn-primary");
            // Toggles rather than sets, so the flag depends on being reset when the dialog closes
            // through the dialog events below.
            builder.AddAttribute(86, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
            {
                ShowBarcodePreview = !ShowBarcodePreview;
            }));
            builder.AddContent(87, "Preview Barcode");
            builder.CloseElement();
            builder.AddMarkupContent(88, "\n\n                ");

            // Rendered on every pass but shown only while ShowBarcodePreview is true; IsModal adds
            // an overlay behind it.
            builder.OpenComponent<SfDialog>(89);
            builder.AddComponentParameter(90, "Visible", ShowBarcodePreview);
            builder.AddComponentParameter(91, "ShowCloseIcon", true);
            builder.AddComponentParameter(92, "Width", "80%");
            builder.AddComponentParameter(93, "IsModal", true);
            builder.AddAttribute(94, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenComponent<DialogEvents>(95);
                // Both the overlay click and the close icon reset the flag. Without this the field
                // would stay true after closing, and the next button click would set it to false,
                // needing a second click to reopen.
                dialogBuilder.AddComponentParameter(96, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => ShowBarcodePreview = false));
                dialogBuilder.AddComponentParameter(97, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, () => ShowBarcodePreview = false));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(98, "\n                    ");

                dialogBuilder.OpenElement(99, "div");
                dialogBuilder.AddAttribute(100, "class", "d-flex justify-content-center aligh-items-center");
                dialogBuilder.OpenComponent<SfBarcodeGenerator>(101);
                // Width and Height are converted to style strings from the same sizing objects the
                // inputs above edit.
                dialogBuilder.AddComponentParameter(102, "Width", BarcodeSettings.Witdh.GetStyleValueString());
                dialogBuilder.AddComponentParameter(103, "Height", BarcodeSettings.Height.GetStyleValueString());
                // The type comes from GetBarcodeType, so an unset or unrecognised type previews as
                // Codabar.
                dialogBuilder.AddComponentParameter(104, "Type", GetBarcodeType());
                // The sample value goes to the generator as typed; each type's character rules are
                // only shown as hints and are not checked here.
                dialogBuilder.AddComponentParameter(105, "Value", BarcodeValue);
                // A null or empty colour is passed as an empty string.
                dialogBuilder.AddComponentParameter(106, "ForeColor", string.IsNullOrEmpty(BarcodeSettings.Color) ? "" : BarcodeSettings.Color);
                dialogBuilder.AddAttribute(107, "ChildContent", (RenderFragment)(barcodeBuilder =>
                {
                    barcodeBuilder.OpenComponent<BarcodeGeneratorDisplayText>(108);
                    barcodeBuilder.AddComponentParameter(109, "Visibility", BarcodeSettings.ShowText);
                    barcodeBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.CloseElement();
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            // Pads the second row with empty cells for the last three columns, so both rows have
            // five cells with the same widths.
            builder.AddMarkupContent(110, "\n\n    <td width=\"1%\"></td>\n    <td width=\"10%\"></td>\n    <td width=\"39%\"></td>");
            builder.CloseElement();
        }

        /// <summary>
        /// Finds the BarcodeTypes entry whose StringValue equals BarcodeSettings.Type by exact,
        /// case-sensitive comparison and returns its LongDescription. Callers only reach it when
        /// Type is non-empty.
        /// </summary>
        private string GetBarcodeTooltip()
        {
            SilverComboBoxModel barcodeType = BarcodeTypes.FirstOrDefault(x => x.StringValue == BarcodeSettings.Type);
            return barcodeType.LongDescription;
        }
        /// <summary>
        /// Translates the stored string to the Syncfusion BarcodeType enum with one explicit case
        /// per BarcodeTypes entry. Anything else, including null or an empty string before a type
        /// is chosen, falls to the default and yields Codabar; for example, opening the preview
        /// with no type selected draws a Codabar.
        /// </summary>
        public BarcodeType GetBarcodeType()
        {
            BarcodeType barcodeType;
            switch (BarcodeSettings.Type)
            {
                case "BarcodeType.Code39":
                    barcodeType = BarcodeType.Code39;
                    break;
                case "BarcodeType.Code39Extension":
                    barcodeType = BarcodeType.Code39Extension;
                    break;
                case "BarcodeType.Code11":
                    barcodeType = BarcodeType.Code11;
                    break;
                case "BarcodeType.Codabar":
                    barcodeType = BarcodeType.Codabar;
                    break;
                case "BarcodeType.Code32":
                    barcodeType = BarcodeType.Code32;
                    break;
                case "BarcodeType.Code93":
                    barcodeType = BarcodeType.Code93;
                    break;
                case "BarcodeType.Code128":
                    barcodeType = BarcodeType.Code128;
                    break;
                default:
                    barcodeType = BarcodeType.Codabar;
                    break;
            }
            return barcodeType;
        }
    }
}
