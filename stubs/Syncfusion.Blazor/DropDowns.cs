// Stand-in for the Syncfusion Blazor DropDowns components (SfDropDownList, SfComboBox, SfMultiSelect), written from this project's callers.
using System.Collections;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

#pragma warning disable ASP0006 // regions take the caller's sequence number
namespace Syncfusion.Blazor.DropDowns
{
    /// <summary>
    /// This stub has only Contains. Syncfusion's FilterType also has StartsWith and EndsWith.
    /// </summary>
    public enum FilterType { Contains }

    /// <summary>Raised after the value changed, with the new value.</summary>
    public class ChangeEventArgs<TValue, TItem>
    {
        /// <summary>
        /// The stub fills only Value. Syncfusion's ChangeEventArgs also carries the picked ItemData
        /// and the PreviousItemData.
        /// </summary>
        public TValue Value { get; set; }
    }

    /// <summary>Raised when an item is picked, before the value changes; Cancel keeps the old value.</summary>
    public class SelectEventArgs<TItem>
    {
        public TItem ItemData { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>What the field-settings children tell their list: which item fields give text, value and group.</summary>
    internal interface IFieldsHost
    {
        void SetFields(string text, string value, string groupBy);
    }

    /// <summary>The list of an SfDropDownList, which its templates find without knowing its value type.</summary>
    internal interface ITemplateHost
    {
        void SetItemTemplate(object template);
    }

    /// <summary>The field mapping and item logic shared by the three lists.</summary>
    internal sealed class ListFields<TValue, TItem>
    {
        internal string Text { get; private set; }
        internal string Value { get; private set; }
        internal string GroupBy { get; private set; }

        internal bool Set(string text, string value, string groupBy)
        {
            bool changed = text != Text || value != Value || groupBy != GroupBy;
            (Text, Value, GroupBy) = (text, value, groupBy);
            return changed;
        }

        internal string TextOf(TItem item) => StandIn.Text(item, Text);

        internal object ValueOf(TItem item) => !string.IsNullOrEmpty(Value) || StandIn.IsSimple(item) ? StandIn.Field(item, Value) : TextOf(item);

        /// <summary>The bound value an item stands for: its Value field, or the whole item when the list is bound to items.</summary>
        internal TValue BoundValueOf(TItem item)
        {
            object value = ValueOf(item);
            if (value is TValue typed)
            {
                return typed;
            }
            return item is TValue whole ? whole : StandIn.To<TValue>(value);
        }

        internal bool Matches(TItem item, object value)
        {
            if (value == null)
            {
                return false;
            }
            if (Equals(BoundValueOf(item), value))
            {
                return true;
            }
            return value is TItem && !StandIn.IsSimple(value) && !string.IsNullOrEmpty(Value) && Equals(ValueOf(item), StandIn.Field(value, Value));
        }

        /// <summary>The position of the item standing for value, or -1.</summary>
        internal int IndexOf(List<TItem> items, object value) => items.FindIndex(i => Matches(i, value));

        internal IEnumerable<IGrouping<string, TItem>> Groups(IEnumerable<TItem> items) =>
            items.GroupBy(i => string.IsNullOrEmpty(GroupBy) ? null : StandIn.Field(i, GroupBy)?.ToString());

        /// <summary>A transparent layer under an open popup: a click beside the popup closes it.</summary>
        internal static void RenderBackdrop(RenderTreeBuilder builder, int sequence, object receiver, Action close)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-popup-backdrop");
            builder.AddAttribute(2, "style", "position:fixed;inset:0;z-index:1040");
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(receiver, close));
            builder.CloseElement();
            builder.CloseRegion();
        }
    }

    /// <summary>A list you pick one item from: a toggle button showing the chosen item's text, and a popup list (grouped, filterable) while open.</summary>
    public class SfDropDownList<TValue, TItem> : ComponentBase, IFieldsHost, ITemplateHost
    {
        private readonly ListFields<TValue, TItem> fields = new ListFields<TValue, TItem>();
        private bool open;
        private string filter;

        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string Placeholder { get; set; }
        [Parameter] public bool ShowClearButton { get; set; }
        [Parameter] public bool AllowFiltering { get; set; }
        [Parameter] public FilterType FilterType { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs> OnChange { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal DropDownListEvents<TValue, TItem> Events { get; set; }
        private RenderFragment<TItem> itemTemplate;

        void IFieldsHost.SetFields(string text, string value, string groupBy)
        {
            if (fields.Set(text, value, groupBy))
            {
                InvokeAsync(StateHasChanged);
            }
        }

        void ITemplateHost.SetItemTemplate(object template)
        {
            itemTemplate = template as RenderFragment<TItem>;
            InvokeAsync(StateHasChanged);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            List<TItem> items = DataSource?.ToList() ?? new List<TItem>();
            int selected = fields.IndexOf(items, Value);
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", StandIn.Css("e-ddl e-input-group", CssClass, Enabled ? null : "e-disabled"));
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "style", string.IsNullOrEmpty(Width) ? null : "width:" + Width);
            StandIn.Cascade(builder, 5, this, ChildContent);
            builder.OpenElement(6, "button");
            builder.AddAttribute(7, "type", "button");
            builder.AddAttribute(8, "class", "e-ddl-toggle");
            builder.AddAttribute(9, StandIn.Scope);
            builder.AddAttribute(10, "disabled", !Enabled);
            builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => { open = !open; filter = null; }));
            if (selected >= 0)
            {
                builder.AddContent(12, fields.TextOf(items[selected]));
            }
            else if (Value != null && StandIn.IsSimple(Value))
            {
                builder.AddContent(13, Value.ToString());
            }
            else
            {
                builder.OpenElement(14, "span");
                builder.AddAttribute(15, "class", "e-placeholder");
                builder.AddContent(16, Placeholder);
                builder.CloseElement();
            }
            builder.CloseElement();
            if (ShowClearButton && Enabled && Value != null)
            {
                builder.OpenElement(17, "span");
                builder.AddAttribute(18, "class", "e-clear-icon");
                builder.AddAttribute(19, StandIn.Scope);
                builder.AddAttribute(20, "title", "Clear");
                builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Pick(default, true)));
                builder.AddContent(22, "×");
                builder.CloseElement();
            }
            if (open && Enabled)
            {
                ListFields<TValue, TItem>.RenderBackdrop(builder, 23, this, () => open = false);
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "e-ddl-popup e-popup");
                builder.AddAttribute(26, StandIn.Scope);
                if (AllowFiltering)
                {
                    builder.OpenElement(27, "input");
                    builder.AddAttribute(28, "class", "e-input-filter e-input");
                    builder.AddAttribute(29, "placeholder", "Search");
                    builder.AddAttribute(30, "value", filter);
                    builder.AddAttribute(31, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, e => filter = e.Value?.ToString()));
                    builder.CloseElement();
                }
                builder.OpenElement(32, "ul");
                builder.AddAttribute(33, "class", "e-list-parent");
                builder.AddAttribute(34, "role", "listbox");
                // The FilterType parameter is never read. The stub always keeps items whose text
                // contains the typed filter, ignoring case, while Syncfusion filters by the chosen
                // FilterType.
                IEnumerable<TItem> shown = string.IsNullOrEmpty(filter) ? items : items.Where(i => fields.TextOf(i)?.Contains(filter, StringComparison.OrdinalIgnoreCase) == true);
                foreach (IGrouping<string, TItem> group in fields.Groups(shown))
                {
                    if (group.Key != null)
                    {
                        builder.OpenElement(35, "li");
                        builder.AddAttribute(36, "class", "e-list-group-item");
                        builder.AddContent(37, group.Key);
                        builder.CloseElement();
                    }
                    foreach (TItem item in group)
                    {
                        builder.OpenElement(38, "li");
                        builder.AddAttribute(39, "class", fields.Matches(item, Value) ? "e-list-item e-active" : "e-list-item");
                        builder.AddAttribute(40, "role", "option");
                        builder.AddAttribute(41, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Pick(item, false)));
                        if (itemTemplate != null)
                        {
                            builder.AddContent(42, itemTemplate, item);
                        }
                        else
                        {
                            builder.AddContent(43, fields.TextOf(item));
                        }
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        private async Task Pick(TItem item, bool clear)
        {
            open = false;
            if (!clear && Events != null && Events.OnValueSelect.HasDelegate)
            {
                SelectEventArgs<TItem> select = new SelectEventArgs<TItem> { ItemData = item };
                await Events.OnValueSelect.InvokeAsync(select);
                if (select.Cancel)
                {
                    return;
                }
            }
            TValue value = clear ? default : fields.BoundValueOf(item);
            if (Equals(value, Value))
            {
                return;
            }
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (Events != null)
            {
                await Events.ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = value });
            }
            await OnChange.InvokeAsync(new ChangeEventArgs { Value = value });
        }
    }

    /// <summary>A text input with suggestions from DataSource; free text is accepted as the value.</summary>
    public class SfComboBox<TValue, TItem> : ComponentBase, IFieldsHost
    {
        private readonly ListFields<TValue, TItem> fields = new ListFields<TValue, TItem>();
        private readonly string listId = "sf-combo-" + Guid.NewGuid().ToString("N");

        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        private ComboBoxEvents<TValue, TItem> events;

        internal ComboBoxEvents<TValue, TItem> Events { set => events = value; }

        void IFieldsHost.SetFields(string text, string value, string groupBy)
        {
            if (fields.Set(text, value, groupBy))
            {
                InvokeAsync(StateHasChanged);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            List<TItem> items = DataSource?.ToList() ?? new List<TItem>();
            int selected = fields.IndexOf(items, Value);
            builder.OpenElement(0, "span");
            builder.AddAttribute(2, "class", "e-combobox e-input-group");
            builder.AddAttribute(3, StandIn.Scope);
            StandIn.Cascade(builder, 4, this, ChildContent);
            // The stub uses the browser's own input and datalist, so the browser decides how
            // suggestions look and match. Syncfusion draws its own popup list.
            builder.OpenElement(5, "input");
            builder.AddAttribute(6, "class", "e-input");
            builder.AddAttribute(7, "list", listId);
            builder.AddAttribute(8, "value", selected >= 0 ? fields.TextOf(items[selected]) : Value?.ToString());
            builder.AddAttribute(9, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Commit(items, e.Value?.ToString())));
            builder.CloseElement();
            builder.OpenElement(10, "datalist");
            builder.AddAttribute(11, "id", listId);
            foreach (TItem item in items)
            {
                builder.OpenElement(12, "option");
                builder.AddAttribute(13, "value", fields.TextOf(item));
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task Commit(List<TItem> items, string text)
        {
            int index = items.FindIndex(i => fields.TextOf(i) == text);
            // In the stub, OnValueSelect fires only when the committed text equals an item's text
            // exactly, case included. Syncfusion raises it when an item is picked from its popup.
            if (index >= 0 && events != null && !await events.SelectAsync(items[index]))
            {
                return;
            }
            TValue value = index >= 0 ? fields.BoundValueOf(items[index]) : string.IsNullOrEmpty(text) ? default : StandIn.To<TValue>(text);
            if (Equals(value, Value))
            {
                return;
            }
            Value = value;
            await ValueChanged.InvokeAsync(value);
            if (events != null)
            {
                await events.ChangedAsync(value);
            }
        }
    }

    /// <summary>A list you pick several items from: checkboxes (grouped) in a popup; the value is the list of picked Value fields.</summary>
    public class SfMultiSelect<TValue, TItem> : ComponentBase, IFieldsHost
    {
        private readonly ListFields<TValue, TItem> fields = new ListFields<TValue, TItem>();
        private bool open;

        [Parameter] public TValue Value { get; set; }
        [Parameter] public EventCallback<TValue> ValueChanged { get; set; }
        [Parameter] public Expression<Func<TValue>> ValueExpression { get; set; }
        [Parameter] public IEnumerable<TItem> DataSource { get; set; }
        [Parameter] public bool Enabled { get; set; } = true;
        [Parameter] public string CssClass { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        void IFieldsHost.SetFields(string text, string value, string groupBy)
        {
            if (fields.Set(text, value, groupBy))
            {
                InvokeAsync(StateHasChanged);
            }
        }

        private List<object> Picked => StandIn.Items(Value as IEnumerable).ToList();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            List<TItem> items = DataSource?.ToList() ?? new List<TItem>();
            List<object> picked = Picked;
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", StandIn.Css("e-multiselect e-input-group", CssClass, Enabled ? null : "e-disabled"));
            builder.AddAttribute(3, StandIn.Scope);
            StandIn.Cascade(builder, 4, this, ChildContent);
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", "e-ddl-toggle");
            builder.AddAttribute(8, StandIn.Scope);
            builder.AddAttribute(9, "disabled", !Enabled);
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = !open));
            foreach (TItem item in items.Where(i => picked.Contains(fields.ValueOf(i))))
            {
                builder.OpenElement(11, "span");
                builder.AddAttribute(12, "class", "e-chips");
                builder.AddAttribute(13, StandIn.Scope);
                builder.AddContent(14, fields.TextOf(item));
                builder.CloseElement();
            }
            builder.CloseElement();
            if (open && Enabled)
            {
                ListFields<TValue, TItem>.RenderBackdrop(builder, 15, this, () => open = false);
                builder.OpenElement(16, "ul");
                builder.AddAttribute(17, "class", "e-ddl-popup e-popup e-list-parent");
                builder.AddAttribute(18, StandIn.Scope);
                foreach (IGrouping<string, TItem> group in fields.Groups(items))
                {
                    if (group.Key != null)
                    {
                        builder.OpenElement(19, "li");
                        builder.AddAttribute(20, "class", "e-list-group-item");
                        builder.AddContent(21, group.Key);
                        builder.CloseElement();
                    }
                    foreach (TItem item in group)
                    {
                        object value = fields.ValueOf(item);
                        builder.OpenElement(22, "li");
                        builder.AddAttribute(23, "class", "e-list-item");
                        // Every item gets a checkbox here. Syncfusion's SfMultiSelect shows
                        // checkboxes only in its CheckBox mode, and otherwise picks an item by
                        // clicking it.
                        builder.OpenElement(24, "label");
                        builder.OpenElement(25, "input");
                        builder.AddAttribute(26, "type", "checkbox");
                        builder.AddAttribute(27, "checked", picked.Contains(value));
                        builder.AddAttribute(28, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => Toggle(value, e.Value is bool b ? b : !Picked.Contains(value))));
                        builder.CloseElement();
                        builder.AddContent(29, " " + fields.TextOf(item));
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Only ValueChanged is raised. The stub has no events child, unlike Syncfusion's
        /// MultiSelectEvents, so no select or change events are sent.
        /// </summary>
        private async Task Toggle(object value, bool on)
        {
            List<object> picked = Picked;
            picked.Remove(value);
            if (on)
            {
                picked.Add(value);
            }
            IList list = (IList)Activator.CreateInstance(typeof(TValue));
            foreach (object v in picked)
            {
                list.Add(v);
            }
            Value = (TValue)list;
            await ValueChanged.InvokeAsync(Value);
        }
    }

    /// <summary>Names the item fields that give an SfDropDownList (or SfComboBox) its texts, values and groups.</summary>
    public class DropDownListFieldSettings : ComponentBase
    {
        [CascadingParameter] private IFieldsHost Host { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string GroupBy { get; set; }

        protected override void OnParametersSet() => Host?.SetFields(Text, Value, GroupBy);
    }

    /// <summary>Names the item fields that give an SfMultiSelect its texts, values and groups.</summary>
    public class MultiSelectFieldSettings : ComponentBase
    {
        [CascadingParameter] private IFieldsHost Host { get; set; }
        [Parameter] public string Text { get; set; }
        [Parameter] public string Value { get; set; }
        [Parameter] public string GroupBy { get; set; }

        protected override void OnParametersSet() => Host?.SetFields(Text, Value, GroupBy);
    }

    /// <summary>The events of an enclosing SfDropDownList, read when the user picks an item.</summary>
    public class DropDownListEvents<TValue, TItem> : ComponentBase, IDisposable
    {
        [CascadingParameter] private SfDropDownList<TValue, TItem> Parent { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        [Parameter] public EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; set; }

        protected override void OnInitialized()
        {
            if (Parent != null)
            {
                Parent.Events = this;
            }
        }

        public void Dispose()
        {
            if (Parent?.Events == this)
            {
                Parent.Events = null;
            }
        }
    }

    /// <summary>The item template of an enclosing SfDropDownList.</summary>
    public class DropDownListTemplates<TItem> : ComponentBase
    {
        private RenderFragment<TItem> given;

        [CascadingParameter] private ITemplateHost Host { get; set; }
        [Parameter] public RenderFragment<TItem> ItemTemplate { get; set; }

        protected override void OnParametersSet()
        {
            // Templates built in C# are usually the same delegate each time; only a new one re-renders the list.
            if (!ReferenceEquals(given, ItemTemplate))
            {
                given = ItemTemplate;
                Host?.SetItemTemplate(ItemTemplate);
            }
        }
    }

    /// <summary>The events of an enclosing SfComboBox of the same value and item types.</summary>
    public class ComboBoxEvents<TValue, TItem> : ComponentBase
    {
        [CascadingParameter] private SfComboBox<TValue, TItem> Host { get; set; }
        [Parameter] public EventCallback<ChangeEventArgs<TValue, TItem>> ValueChange { get; set; }
        [Parameter] public EventCallback<SelectEventArgs<TItem>> OnValueSelect { get; set; }

        protected override void OnInitialized()
        {
            if (Host != null)
            {
                Host.Events = this;
            }
        }

        internal async Task<bool> SelectAsync(TItem item)
        {
            SelectEventArgs<TItem> args = new SelectEventArgs<TItem> { ItemData = item };
            await OnValueSelect.InvokeAsync(args);
            return !args.Cancel;
        }

        internal Task ChangedAsync(TValue value) =>
            ValueChange.InvokeAsync(new ChangeEventArgs<TValue, TItem> { Value = value });
    }
}
