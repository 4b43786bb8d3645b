// Stand-in for the Syncfusion Blazor Inputs components (SfTextBox, SfNumericTextBox, SfColorPicker), written from this project's callers.
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.Inputs
{
    public enum FloatLabelType { Auto }

    /// <summary>Raised by SfTextBox.ValueChange after an edit is committed.</summary>
    public class ChangedEventArgs { }

    /// <summary>Raised by NumericTextBoxEvents.ValueChange with the committed value.</summary>
    public class ChangeEventArgs<T>
    {
        public T Value { get; set; }
    }

    /// <summary>A text input (a textarea when Multiline) that commits edits on change through ValueChanged and ValueChange.</summary>
    public class SfTextBox : ComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public EventCallback<ChangedEventArgs> ValueChange { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool Multiline { get; set; }
        [Parameter] public FloatLabelType FloatLabelType { get; set; }
        [Parameter] public string ID { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

        private bool floatLabel;

        public override Task SetParametersAsync(ParameterView parameters)
        {
            // Passing FloatLabelType at all turns the floating label on, because this enum has
            // only Auto; left unset, no label is drawn, which matches Syncfusion's default of
            // FloatLabelType.Never.
            floatLabel = parameters.TryGetValue(nameof(FloatLabelType), out FloatLabelType _);
            return base.SetParametersAsync(parameters);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            object onInput = StandIn.Take(HtmlAttributes, "oninput", out Dictionary<string, object> rest);
            object onChange = StandIn.Take(rest, "onchange", out rest);
            if (floatLabel)
            {
                // A floating label: the placeholder stays visible above the input as its label.
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "e-float-input");
                builder.AddAttribute(2, StandIn.Scope);
                builder.OpenElement(3, "label");
                builder.AddAttribute(4, "class", "e-float-text");
                builder.AddAttribute(5, StandIn.Scope);
                builder.AddAttribute(6, "for", ID);
                builder.AddContent(7, Placeholder);
                builder.CloseElement();
            }
            builder.OpenElement(8, Multiline ? "textarea" : "input");
            builder.AddMultipleAttributes(9, rest);
            builder.AddAttribute(10, "class", StandIn.Css("e-input e-textbox", CssClass, Enabled ? null : "e-disabled"));
            builder.AddAttribute(11, StandIn.Scope);
            builder.AddAttribute(12, "id", ID);
            builder.AddAttribute(13, "placeholder", Placeholder);
            builder.AddAttribute(14, "disabled", !Enabled);
            builder.AddAttribute(15, "value", Value);
            builder.AddAttribute(16, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => StandIn.Fire(onInput, e)));
            builder.AddAttribute(17, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, async e =>
            {
                Value = e.Value?.ToString();
                await ValueChanged.InvokeAsync(Value);
                // This passes an empty ChangedEventArgs, while Syncfusion's ChangedEventArgs
                // carries the new Value and the PreviousValue, so a handler here has to read the
                // bound Value instead.
                await ValueChange.InvokeAsync(new ChangedEventArgs());
                await StandIn.Fire(onChange, e);
            }));
            builder.CloseElement();
            if (floatLabel)
            {
                builder.CloseElement();
            }
        }
    }

    /// <summary>The ValueChange event of an enclosing SfNumericTextBox.</summary>
    public class NumericTextBoxEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private SfNumericTextBox<TValue> Parent { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TValue>> ValueChange { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }
    }

    /// <summary>A number input: parses into TValue (empty is null for nullable types), keeps within Min and Max, rounds to Decimals.</summary>
    public class SfNumericTextBox<TValue> : ComponentBase
    {
        private bool hasMin;
        private bool hasMax;
        private int version;

        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public TValue Min { get; set; }
        [Parameter] public TValue Max { get; set; }
        [Parameter] public TValue Step { get; set; }
        [Parameter] public int? Decimals { get; set; }
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public bool ShowSpinButton { get; set; } = true;
        [Parameter] public bool ShowClearButton { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal NumericTextBoxEvents<TValue> Events { get; set; }

        public override Task SetParametersAsync(ParameterView parameters)
        {
            // Min and Max bound the value only when given.
            hasMin = parameters.TryGetValue(nameof(Min), out TValue givenMin) && givenMin != null;
            hasMax = parameters.TryGetValue(nameof(Max), out TValue givenMax) && givenMax != null;
            return base.SetParametersAsync(parameters);
        }

        private static bool Nullable => default(TValue) == null;

        private static string Format(TValue value) => value == null ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);

        private double? AsDouble(TValue value) => value == null ? null : Convert.ToDouble(value, CultureInfo.InvariantCulture);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(2, "class", StandIn.Css("e-input-group e-numeric", CssClass, Enabled ? null : "e-disabled"));
            builder.AddAttribute(3, StandIn.Scope);
            StandIn.Cascade(builder, 4, this, ChildContent);
            builder.OpenElement(8, "input");
            builder.SetKey(version);
            builder.AddAttribute(9, "type", "number");
            builder.AddAttribute(10, "class", "e-input e-numerictextbox");
            builder.AddAttribute(11, StandIn.Scope);
            builder.AddAttribute(12, "placeholder", Placeholder);
            builder.AddAttribute(13, "disabled", !Enabled);
            builder.AddAttribute(14, "min", hasMin ? Format(Min) : null);
            builder.AddAttribute(15, "max", hasMax ? Format(Max) : null);
            builder.AddAttribute(16, "step", Step == null || Equals(Step, default(TValue)) ? "any" : Format(Step));
            builder.AddAttribute(17, "value", Format(Value));
            builder.AddAttribute(18, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => CommitText(e.Value?.ToString())));
            builder.CloseElement();
            if (ShowClearButton && Enabled)
            {
                builder.OpenElement(19, "span");
                builder.AddAttribute(20, "class", "e-clear-icon");
                builder.AddAttribute(21, StandIn.Scope);
                builder.AddAttribute(22, "title", "Clear");
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => CommitText("")));
                builder.AddContent(24, "×");
                builder.CloseElement();
            }
            if (ShowSpinButton && Enabled)
            {
                builder.OpenElement(25, "span");
                builder.AddAttribute(26, "class", "e-spin-down");
                builder.AddAttribute(27, StandIn.Scope);
                builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Spin(-1)));
                builder.AddContent(29, "−");
                builder.CloseElement();
                builder.OpenElement(30, "span");
                builder.AddAttribute(31, "class", "e-spin-up");
                builder.AddAttribute(32, StandIn.Scope);
                builder.AddAttribute(33, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Spin(1)));
                builder.AddContent(34, "+");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private Task Spin(int direction)
        {
            double step = AsDouble(Step) is double s && s != 0 ? s : 1;
            double current = AsDouble(Value) ?? (hasMin ? AsDouble(Min).Value : 0);
            return Commit(current + direction * step, null);
        }

        private Task CommitText(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                return Nullable ? Commit(null, text) : Commit(hasMin ? AsDouble(Min).Value : 0, text);
            }
            if (!double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double number))
            {
                version++;
                return Task.CompletedTask;
            }
            return Commit(number, text);
        }

        private async Task Commit(double? number, string typed)
        {
            TValue value = default;
            if (number.HasValue)
            {
                double n = number.Value;
                if (Decimals.HasValue)
                {
                    n = Math.Round(n, Decimals.Value);
                }
                if (hasMin)
                {
                    n = Math.Max(n, AsDouble(Min).Value);
                }
                if (hasMax)
                {
                    n = Math.Min(n, AsDouble(Max).Value);
                }
                Type target = System.Nullable.GetUnderlyingType(typeof(TValue)) ?? typeof(TValue);
                bool whole = target != typeof(double) && target != typeof(float) && target != typeof(decimal);
                value = (TValue)Convert.ChangeType(whole ? Math.Round(n) : n, target, CultureInfo.InvariantCulture);
            }
            if (typed != null && Format(value) != typed)
            {
                // The input shows what was typed; re-create it so it shows the kept value.
                version++;
            }
            if (Equals(value, Value))
            {
                return;
            }
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (Events != null)
            {
                // Only Value is filled in; the ChangeEventArgs of Syncfusion's numeric box also
                // reports the PreviousValue.
                await Events.ValueChange.InvokeAsync(new ChangeEventArgs<TValue> { Value = value });
            }
        }
    }

    /// <summary>A colour input holding a CSS hex colour string; NoColor offers a button that clears it.</summary>
    public class SfColorPicker : ComponentBase
    {
        [Parameter] public string Value { get; set; }
        [Parameter] public EventCallback<string> ValueChanged { get; set; }
        [Parameter] public Expression<Func<string>> ValueExpression { get; set; }
        [Parameter] public bool NoColor { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Only the first seven characters (#RRGGBB) reach the browser's native colour input,
            // which has no alpha. Syncfusion's own picker keeps eight-digit values with alpha. Any
            // Value that is null, shorter than seven characters or not starting with # is shown as
            // black, though Value itself stays unchanged until a pick.
            string shown = Value != null && Value.StartsWith('#') && Value.Length >= 7 ? Value.Substring(0, 7) : "#000000";
            builder.OpenElement(0, "span");
            builder.AddAttribute(2, "class", "e-colorpicker-wrapper");
            builder.AddAttribute(3, StandIn.Scope);
            builder.OpenElement(4, "input");
            builder.AddAttribute(5, "type", "color");
            builder.AddAttribute(6, "class", "e-colorpicker");
            builder.AddAttribute(7, "value", shown);
            builder.AddAttribute(8, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Set(e.Value?.ToString())));
            builder.CloseElement();
            if (NoColor)
            {
                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "type", "button");
                builder.AddAttribute(11, "class", "e-nocolor-item");
                builder.AddAttribute(12, StandIn.Scope);
                builder.AddAttribute(13, "title", "No color");
                builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Set("")));
                builder.AddContent(15, "∅");
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task Set(string value)
        {
            Value = value;
            await ValueChanged.InvokeAsync(value);
        }
    }
}
