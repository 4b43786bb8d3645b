// Stand-in for the Syncfusion Blazor Buttons components (SfSwitch, SfCheckBox), written from this project's callers.
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace Syncfusion.Blazor.Buttons
{
    /// <summary>Raised by SfSwitch.ValueChange with the new Checked value.</summary>
    public class ChangeEventArgs<T>
    {
        public T Checked { get; set; }
    }

    /// <summary>A toggle switch bound to Checked (a bool, or a string "true"/"false").</summary>
    public class SfSwitch<TChecked> : ComponentBase
    {
        [Parameter] public TChecked Checked { get; set; }
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TChecked>> ValueChange { get; set; }
        [Parameter] public string CssClass { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            bool on = Toggle.IsOn(Checked);
            builder.OpenElement(0, "label");
            builder.AddAttribute(2, "class", StandIn.Css("e-switch-wrapper", CssClass, on ? "e-switch-active" : null));
            builder.AddAttribute(3, StandIn.Scope);
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "checkbox");
            builder.AddAttribute(6, "class", "e-switch");
            builder.AddAttribute(7, StandIn.Scope);
            builder.AddAttribute(8, "role", "switch");
            builder.AddAttribute(9, "checked", on);
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                Checked = Toggle.From<TChecked>(e.Value is bool b ? b : !on);
                await CheckedChanged.InvokeAsync(Checked);
                await ValueChange.InvokeAsync(new ChangeEventArgs<TChecked> { Checked = Checked });
            }));
            builder.CloseElement();
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "e-switch-handle");
            builder.AddAttribute(13, StandIn.Scope);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>A checkbox bound to Checked.</summary>
    public class SfCheckBox<TChecked> : ComponentBase
    {
        [Parameter] public TChecked Checked { get; set; }
        [Parameter] public EventCallback<TChecked> CheckedChanged { get; set; }
        [Parameter] public Expression<Func<TChecked>> CheckedExpression { get; set; }

        /// <summary>
        /// The stub renders a bare input with no label and calls only CheckedChanged. Syncfusion's
        /// SfCheckBox also takes a Label and a ValueChange callback.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            bool on = Toggle.IsOn(Checked);
            builder.OpenElement(0, "input");
            builder.AddAttribute(2, "type", "checkbox");
            builder.AddAttribute(3, "class", "e-checkbox");
            builder.AddAttribute(4, "checked", on);
            builder.AddAttribute(5, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e =>
            {
                Checked = Toggle.From<TChecked>(e.Value is bool b ? b : !on);
                return CheckedChanged.InvokeAsync(Checked);
            }));
            builder.CloseElement();
        }
    }

    internal static class Toggle
    {
        internal static bool IsOn(object value) => value is bool b ? b : value is string s && string.Equals(s, "true", StringComparison.OrdinalIgnoreCase);

        internal static T From<T>(bool on) => typeof(T) == typeof(string) ? (T)(object)(on ? "true" : "false") : (T)(object)on;
    }
}
