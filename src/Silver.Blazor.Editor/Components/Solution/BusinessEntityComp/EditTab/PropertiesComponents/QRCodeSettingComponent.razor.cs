/*
 * Renders one table row of QR code settings for a BarcodeSettings object: a color text box and
 * color picker, a show-text switch, a logo URL box, a size input and a preview button. Each editor
 * writes straight into the passed BarcodeSettings through its ValueChanged or CheckedChanged
 * callback, so whoever holds that object sees edits at once. The QR code value typed here is kept
 * only in a private field and used only by the preview. The preview button flips
 * showQrCodePreview, which is the Visible flag of a modal dialog that draws an SfQRCodeGenerator
 * from the current settings and that value.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.General.UiEditor;
using Silver.Models.EditModel;
using Syncfusion.Blazor.BarcodeGenerator;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Inputs;
using Syncfusion.Blazor.Popups;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents;

public class QRCodeSettingComponent: SilverSolutionComponentBase
{
    /// <summary>
    /// Every control reads and writes this object directly. It must be set before the first render,
    /// because BuildRenderTree dereferences it with no null check.
    /// </summary>
    [Parameter]
    public BarcodeSettings BarcodeSettings { get; set; }

    /// <summary>
    /// Sample text encoded only in the preview. It is never copied into BarcodeSettings, so it
    /// starts empty for each new component instance.
    /// </summary>
    private string QRCodeValue = "";
    /// <summary>
    /// Feeds the dialog's Visible parameter. The preview button flips it, and the dialog's
    /// overlay-click and Closed events set it back to false.
    /// </summary>
    bool showQrCodePreview = false;

    /// <summary>
    /// Sequence numbers are fixed literals that Blazor's diff uses to match frames between renders.
    /// Each must stay unique in this method, including those inside the nested RenderFragments, and
    /// must not be computed at runtime.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "tr");
        builder.AddMarkupContent(1, "<td width=\"10%\"><div class=\"d-flex align-items-center\">QR Code Color</div>\n        <div class=\"d-flex align-items-center\">QR Code Name</div></td>\n\n    ");

        builder.OpenElement(2, "td");
        builder.AddAttribute(3, "width", "40%");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "w-50");
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "d-flex");

        // The text box and the color picker below are bound to the same Color property. A change
        // in either one writes the property, and the re-render that follows pushes the new value
        // into the other.
        builder.OpenComponent<SfTextBox>(10);
        builder.AddComponentParameter(11, "Placeholder", "QRCode color");
        builder.AddComponentParameter(12, "Value", BarcodeSettings.Color);
        builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeSettings.Color = value));
        // ValueExpression names the bound property for form validation, just as the @bind-Value
        // syntax would generate it.
        builder.AddComponentParameter(14, "ValueExpression", (Expression<Func<string>>)(() => BarcodeSettings.Color));
        builder.CloseComponent();
        builder.AddMarkupContent(15, "\n                ");

        builder.OpenComponent<SfColorPicker>(16);
        builder.AddComponentParameter(17, "NoColor", true);
        builder.AddComponentParameter(18, "Value", BarcodeSettings.Color);
        builder.AddComponentParameter(19, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeSettings.Color = value));
        builder.AddComponentParameter(20, "ValueExpression", (Expression<Func<string>>)(() => BarcodeSettings.Color));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(21, "\n            ");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "w-50 ps-5 d-flex align-items-center");
        builder.AddMarkupContent(24, "<label class=\"pe-3\">Show Text</label>\n                ");
        builder.OpenComponent<SfSwitch<bool>>(25);
        builder.AddComponentParameter(26, "Checked", BarcodeSettings.ShowText);
        builder.AddComponentParameter(27, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => BarcodeSettings.ShowText = value));
        builder.AddComponentParameter(28, "CheckedExpression", (Expression<Func<bool>>)(() => BarcodeSettings.ShowText));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(29, "\n        ");

        builder.OpenElement(30, "div");
        builder.AddAttribute(31, "class", "d-flex");
        builder.OpenComponent<SfTextBox>(32);
        builder.AddComponentParameter(33, "Placeholder", "QR Code value");
        // Bound to the private QRCodeValue, not to BarcodeSettings, so this text changes only what
        // the preview encodes.
        builder.AddComponentParameter(34, "Value", QRCodeValue);
        builder.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => QRCodeValue = value));
        builder.AddComponentParameter(36, "ValueExpression", (Expression<Func<string>>)(() => QRCodeValue));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(37, "\n\n    <td width=\"1%\"></td>\n    ");
        builder.AddMarkupContent(38, "<td width=\"10%\"><div class=\"d-flex align-items-center\" style=\"height:20px\"></div>\n        <div class=\"d-flex align-items-center \">Logo Url</div>\n        <div class=\"d-flex align-items-center\">Barcode Sizing</div></td>\n    ");

        builder.OpenElement(39, "td");
        builder.AddAttribute(40, "width", "39%");
        builder.AddMarkupContent(41, "<div class=\"text-danger\" style=\"height:20px;\">this field not functionaly working now</div>\n        ");

        builder.OpenElement(42, "div");
        builder.AddAttribute(43, "class", "d-flex align-items-center");
        builder.OpenComponent<SfTextBox>(44);
        builder.AddComponentParameter(45, "Placeholder", "Logo Url");
        builder.AddComponentParameter(46, "Value", BarcodeSettings.LogoUrl);
        builder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<string>(this, value => BarcodeSettings.LogoUrl = value));
        builder.AddComponentParameter(48, "ValueExpression", (Expression<Func<string>>)(() => BarcodeSettings.LogoUrl));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(49, "\n        ");

        builder.OpenElement(50, "div");
        builder.AddAttribute(51, "class", "d-flex align-items-center");

        builder.OpenElement(52, "div");
        builder.AddAttribute(53, "class", "w-50");
        builder.OpenElement(54, "div");
        builder.AddAttribute(55, "class", "d-flex align-items-center");
        builder.AddMarkupContent(56, "<label style=\"width:100px;margin-bottom:0\">Size :</label>\n                    ");
        builder.OpenElement(57, "div");
        // Only Sizing is passed, with no change callback, so this component never assigns
        // BarcodeSettings.Witdh. The preview reads whatever that object holds at render time.
        builder.OpenComponent<SizingInput>(58);
        builder.AddComponentParameter(59, "AbsoluteSizing", true);
        builder.AddComponentParameter(60, "Sizing", BarcodeSettings.Witdh);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(61, "\n            ");

        builder.OpenElement(62, "div");
        builder.AddAttribute(63, "class", "w-50 d-flex justify-content-center align-items-center ms-3");
        builder.OpenElement(64, "button");
        builder.AddAttribute(65, "class", "btn btn-lg btn-primary");
        // The handler flips the flag rather than setting it to true, so a second click hides the
        // dialog. Because it is an EventCallback, this component re-renders after the lambda runs,
        // and that re-render delivers the new Visible value.
        builder.AddAttribute(66, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () =>
        {
            showQrCodePreview = !showQrCodePreview;
        }));
        builder.AddContent(67, "Preview QrCode");
        builder.CloseElement();
        builder.AddMarkupContent(68, "\n\n                ");

        // The dialog always stays in the render tree, and only Visible changes. When the user
        // closes it, the flag has to be copied back by the events below. Otherwise the field would
        // still be true and the next button click would flip it to false instead of showing the
        // dialog.
        builder.OpenComponent<SfDialog>(69);
        builder.AddComponentParameter(70, "Visible", showQrCodePreview);
        builder.AddComponentParameter(71, "ShowCloseIcon", true);
        builder.AddComponentParameter(72, "Width", "80%");
        builder.AddComponentParameter(73, "IsModal", true);
        builder.AddAttribute(74, "ChildContent", (RenderFragment)(dialog =>
        {
            dialog.OpenComponent<DialogEvents>(75);
            // Both handlers force the flag to false, so closing through the close icon or the
            // modal overlay keeps the field in step with the dialog.
            dialog.AddComponentParameter(76, "OnOverlayModalClick", EventCallback.Factory.Create<OverlayModalClickEventArgs>(this, () => showQrCodePreview = false));
            dialog.AddComponentParameter(77, "Closed", EventCallback.Factory.Create<CloseEventArgs>(this, () => showQrCodePreview = false));
            dialog.CloseComponent();
            dialog.AddMarkupContent(78, "\n                    ");

            dialog.OpenElement(79, "div");
            dialog.AddAttribute(80, "class", "d-flex justify-content-center align-items-center");
            dialog.OpenComponent<SfQRCodeGenerator>(81);
            // Width and Height both come from the same Witdh value, so the generated code is drawn
            // with equal sides.
            dialog.AddComponentParameter(82, "Width", BarcodeSettings.Witdh.GetStyleValueString());
            dialog.AddComponentParameter(83, "Height", BarcodeSettings.Witdh.GetStyleValueString());
            dialog.AddComponentParameter(84, "Value", QRCodeValue);
            // A null or empty Color becomes an empty string, so ForeColor never receives null. For
            // example, Color null gives "", and "#ff0000" is passed unchanged.
            dialog.AddComponentParameter(85, "ForeColor", string.IsNullOrEmpty(BarcodeSettings.Color) ? "" : BarcodeSettings.Color);
            dialog.AddAttribute(86, "ChildContent", (RenderFragment)(qrCode =>
            {
                // The caption's visibility follows ShowText, and the logo image comes from
                // LogoUrl. Both are read again on every render of the dialog content.
                qrCode.OpenComponent<QRCodeGeneratorDisplayText>(87);
                qrCode.AddComponentParameter(88, "Visibility", BarcodeSettings.ShowText);
                qrCode.CloseComponent();
                qrCode.AddMarkupContent(89, "\n                            ");
                qrCode.OpenComponent<QRCodeLogo>(90);
                qrCode.AddComponentParameter(91, "ImageSource", BarcodeSettings.LogoUrl);
                qrCode.CloseComponent();
            }));
            dialog.CloseComponent();
            dialog.CloseElement();
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
