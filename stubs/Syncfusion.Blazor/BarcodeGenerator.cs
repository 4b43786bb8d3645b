// Stand-in for the Syncfusion Blazor BarcodeGenerator components (SfBarcodeGenerator, SfQRCodeGenerator), written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.BarcodeGenerator
{
    /// <summary>
    /// Syncfusion's BarcodeType also has Code128A, Code128B and Code128C, which this stub lacks.
    /// </summary>
    public enum BarcodeType { Code39, Code39Extension, Code11, Codabar, Code32, Code93, Code128 }

    /// <summary>Draws the code's place: a box of the given size in the given colour showing the value as text (no real code).</summary>
    internal static class CodeBox
    {
        internal static void Render(RenderTreeBuilder builder, object host, string cssClass, string kind, string width, string height, string foreColor, string value, RenderFragment childContent)
        {
            string color = string.IsNullOrEmpty(foreColor) ? "#000" : foreColor;
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", cssClass);
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "title", kind + ": " + value);
            builder.AddAttribute(5, "style", $"display:inline-flex;flex-direction:column;align-items:center;justify-content:center;overflow:hidden;border:2px dashed {color};color:{color};width:{width};height:{height}");
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "e-code-value");
            builder.AddAttribute(8, "style", "font-family:monospace;font-weight:bold;letter-spacing:.2em;word-break:break-all");
            builder.AddContent(9, value);
            builder.CloseElement();
            builder.OpenComponent<CascadingValue<object>>(10);
            builder.AddComponentParameter(11, "Name", "SfCodeGenerator");
            builder.AddComponentParameter(12, "Value", host);
            builder.AddComponentParameter(13, "ChildContent", childContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        internal static void RenderText(RenderTreeBuilder builder, bool visible, string value)
        {
            if (visible)
            {
                builder.OpenElement(0, "span");
                builder.AddAttribute(1, "class", "e-code-text");
                builder.AddContent(2, value);
                builder.CloseElement();
            }
        }
    }

    /// <summary>A barcode preview.</summary>
    public class SfBarcodeGenerator : ComponentBase
    {
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public BarcodeType Type { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string ForeColor { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Type here only labels the box's tooltip, so every type looks the same. Syncfusion
        /// encodes Value as bars in the chosen symbology.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) =>
            CodeBox.Render(builder, this, "e-barcode", Type.ToString(), Width, Height, ForeColor, Value, ChildContent);
    }

    /// <summary>Shows the barcode's value as text under it while Visibility is true.</summary>
    public class BarcodeGeneratorDisplayText : ComponentBase
    {
        [CascadingParameter(Name = "SfCodeGenerator")] private object Code { get; set; }
        [Parameter] public bool Visibility { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder) => CodeBox.RenderText(builder, Visibility, (Code as SfBarcodeGenerator)?.Value);
    }

    /// <summary>A QR code preview.</summary>
    public class SfQRCodeGenerator : ComponentBase
    {
        [Parameter] public string Width { get; set; }
        [Parameter] public string Height { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string ForeColor { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) =>
            CodeBox.Render(builder, this, "e-qrcode", "QR code", Width, Height, ForeColor, Value, ChildContent);
    }

    /// <summary>Shows the QR code's value as text under it while Visibility is true.</summary>
    public class QRCodeGeneratorDisplayText : ComponentBase
    {
        [CascadingParameter(Name = "SfCodeGenerator")] private object Code { get; set; }
        [Parameter] public bool Visibility { get; set; } = true;

        protected override void BuildRenderTree(RenderTreeBuilder builder) => CodeBox.RenderText(builder, Visibility, (Code as SfQRCodeGenerator)?.Value);
    }

    /// <summary>The logo image shown in a QR code.</summary>
    public class QRCodeLogo : ComponentBase
    {
        [Parameter] public string ImageSource { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrEmpty(ImageSource))
            {
                builder.OpenElement(0, "img");
                builder.AddAttribute(1, "class", "e-qrcode-logo");
                builder.AddAttribute(2, "src", ImageSource);
                builder.AddAttribute(3, "alt", "logo");
                builder.AddAttribute(4, "style", "max-width:25%;max-height:25%");
                builder.CloseElement();
            }
        }
    }
}
