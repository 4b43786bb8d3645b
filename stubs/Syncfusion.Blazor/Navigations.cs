// Stand-in for the Syncfusion Blazor Navigations components (SfAccordion, SfTab, SfContextMenu), written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace Syncfusion.Blazor.Navigations
{
    public enum ExpandMode { Single }

    /// <summary>Raised by AccordionEvents.Expanded with the item that opened.</summary>
    public class ExpandedEventArgs
    {
        public AccordionItem Item { get; set; }
    }

    /// <summary>Raised by AccordionEvents.Collapsed with the item that closed.</summary>
    public class CollapsedEventArgs : ExpandedEventArgs { }

    /// <summary>Raised by TabEvents.Selected after a tab was selected.</summary>
    public class SelectEventArgs
    {
        public int SelectedIndex { get; set; }
    }

    /// <summary>Raised by TabEvents.Selecting before a tab is selected; Cancel keeps the current tab.</summary>
    public class SelectingEventArgs
    {
        public bool IsSwiped { get; set; }
        public bool Cancel { get; set; }
    }

    /// <summary>Raised by MenuEvents.ItemSelected with the picked item.</summary>
    public class MenuEventArgs<T>
    {
        public T Item { get; set; }
    }

    /// <summary>Raised by MenuEvents.OnOpen and OnClose.</summary>
    public class BeforeOpenCloseMenuEventArgs<T> { }

    /// <summary>An entry of a context menu.</summary>
    public class MenuItem
    {
        public string Id { get; set; }
        public string Text { get; set; }
    }

    /// <summary>A column of items, each a header that opens its content; in Single mode opening one closes the open one.</summary>
    public class SfAccordion : ComponentBase
    {
        /// <summary>
        /// Left unset, this is Single, because the enum here has no other member. Syncfusion's
        /// Accordion defaults to ExpandMode.Multiple, so there opening an item leaves the others
        /// open, while here opening an item closes the rest.
        /// </summary>
        [Parameter] public ExpandMode ExpandMode { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<AccordionItem> Items { get; } = new List<AccordionItem>();
        internal AccordionEvents Events { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", "e-accordion");
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "style", string.IsNullOrEmpty(Width) ? null : "width:" + Width);
            StandIn.Cascade(builder, 5, this, ChildContent);
            builder.CloseElement();
        }

        internal async Task ToggleAsync(AccordionItem item)
        {
            if (item.IsExpanded)
            {
                item.SetExpanded(false);
                await RaiseAsync(item, false);
                return;
            }
            if (ExpandMode == ExpandMode.Single)
            {
                foreach (AccordionItem open in Items.Where(i => i != item && i.IsExpanded).ToList())
                {
                    open.SetExpanded(false);
                    await RaiseAsync(open, false);
                }
            }
            item.SetExpanded(true);
            await RaiseAsync(item, true);
        }

        private Task RaiseAsync(AccordionItem item, bool expanded)
        {
            if (Events == null)
            {
                return Task.CompletedTask;
            }
            return expanded
                ? Events.Expanded.InvokeAsync(new ExpandedEventArgs { Item = item })
                : Events.Collapsed.InvokeAsync(new CollapsedEventArgs { Item = item });
        }
    }

    /// <summary>Holds the items of an accordion.</summary>
    public class AccordionItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>One accordion item: a header, and its content while expanded. A change of Expanded opens or closes it.</summary>
    public class AccordionItem : ComponentBase, IDisposable
    {
        private bool? givenExpanded;

        [CascadingParameter] private SfAccordion Accordion { get; set; }
        [Parameter] public string Header { get; set; }
        [Parameter] public string Id { get; set; }
        [Parameter] public bool Expanded { get; set; }
        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public RenderFragment ContentTemplate { get; set; }

        internal bool IsExpanded { get; private set; }

        protected override void OnInitialized() => Accordion?.Items.Add(this);

        protected override void OnParametersSet()
        {
            if (givenExpanded != Expanded)
            {
                givenExpanded = Expanded;
                IsExpanded = Expanded;
            }
        }

        internal void SetExpanded(bool expanded)
        {
            IsExpanded = expanded;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!Visible)
            {
                return;
            }
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", StandIn.Css("e-acrdn-item", IsExpanded ? "e-select e-expand-state" : null, Disabled ? "e-disabled" : null));
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "id", Id);
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "e-acrdn-header");
            builder.AddAttribute(7, StandIn.Scope);
            builder.AddAttribute(8, "role", "button");
            builder.AddAttribute(9, "aria-expanded", IsExpanded ? "true" : "false");
            builder.AddAttribute(10, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Disabled || Accordion == null ? Task.CompletedTask : Accordion.ToggleAsync(this)));
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "e-acrdn-header-content");
            builder.AddContent(13, Header);
            builder.CloseElement();
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "e-toggle-icon");
            builder.AddAttribute(16, StandIn.Scope);
            builder.AddContent(17, IsExpanded ? "▾" : "▸");
            builder.CloseElement();
            builder.CloseElement();
            if (IsExpanded)
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "e-acrdn-panel");
                builder.AddAttribute(20, StandIn.Scope);
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "e-acrdn-content");
                builder.AddContent(23, ContentTemplate);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        public void Dispose() => Accordion?.Items.Remove(this);
    }

    /// <summary>The Expanded and Collapsed events of an enclosing accordion.</summary>
    public class AccordionEvents : ComponentBase
    {
        [CascadingParameter] private SfAccordion Accordion { get; set; }
        [Parameter] public EventCallback<ExpandedEventArgs> Expanded { get; set; }
        [Parameter] public EventCallback<CollapsedEventArgs> Collapsed { get; set; }

        protected override void OnInitialized()
        {
            if (Accordion != null)
            {
                Accordion.Events = this;
            }
        }
    }

    /// <summary>Animation settings of an accordion (the stand-in does not animate).</summary>
    public class AccordionAnimationSettings : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
    }

    /// <summary>Collapse animation of an accordion (not animated).</summary>
    public class AccordionAnimationCollapse : ComponentBase
    {
        [Parameter] public int Duration { get; set; }
    }

    /// <summary>Expand animation of an accordion (not animated).</summary>
    public class AccordionAnimationExpand : ComponentBase
    {
        [Parameter] public int Duration { get; set; }
    }

    /// <summary>
    /// Tabs: a strip of headers and the selected item's content. Items render themselves inside a wrapping
    /// flex row: headers on the first line, the selected content below at full width.
    /// </summary>
    public class SfTab : ComponentBase
    {
        private int? givenSelected;

        [Parameter] public int SelectedItem { get; set; }
        [Parameter] public EventCallback<int> SelectedItemChanged { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<TabItem> Items { get; } = new List<TabItem>();
        internal TabEvents Events { get; set; }
        internal int Selected { get; private set; }

        /// <summary>The tab item at the index, or null.</summary>
        public TabItem GetTabItemByIndex(int index) => index >= 0 && index < Items.Count ? Items[index] : null;

        protected override void OnParametersSet()
        {
            if (givenSelected != SelectedItem)
            {
                givenSelected = SelectedItem;
                Selected = SelectedItem;
            }
        }

        internal async Task SelectAsync(TabItem item)
        {
            int index = Items.IndexOf(item);
            if (index < 0 || index == Selected)
            {
                return;
            }
            if (Events != null)
            {
                SelectingEventArgs selecting = new SelectingEventArgs { IsSwiped = false };
                await Events.Selecting.InvokeAsync(selecting);
                if (selecting.Cancel)
                {
                    return;
                }
            }
            Selected = index;
            StateHasChanged();
            await SelectedItemChanged.InvokeAsync(index);
            if (Events != null)
            {
                await Events.Selected.InvokeAsync(new SelectEventArgs { SelectedIndex = index });
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", "e-tab");
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "style", "display:flex;flex-wrap:wrap");
            StandIn.Cascade(builder, 5, this, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>Holds the items of a tab.</summary>
    public class TabItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>One tab: its header (the child content, e.g. a TabHeader) and, while selected, its content.</summary>
    public class TabItem : ComponentBase, IDisposable
    {
        [CascadingParameter] private SfTab Tab { get; set; }
        [Parameter] public string ID { get; set; }
        [Parameter] public int TabIndex { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter] public RenderFragment ContentTemplate { get; set; }

        protected override void OnInitialized() => Tab?.Items.Add(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            bool selected = Tab != null && Tab.Items.IndexOf(this) == Tab.Selected;
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", selected ? "e-toolbar-item e-active" : "e-toolbar-item");
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "id", ID);
            builder.AddAttribute(5, "role", "tab");
            builder.AddAttribute(6, "aria-selected", selected ? "true" : "false");
            builder.AddAttribute(7, "style", "order:1;cursor:pointer");
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Tab == null ? Task.CompletedTask : Tab.SelectAsync(this)));
            builder.AddContent(9, ChildContent);
            builder.CloseElement();
            if (selected)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "class", "e-content e-item e-active");
                builder.AddAttribute(12, StandIn.Scope);
                builder.AddAttribute(13, "role", "tabpanel");
                builder.AddAttribute(14, "style", "order:2;flex-basis:100%");
                builder.AddContent(15, ContentTemplate);
                builder.CloseElement();
            }
        }

        public void Dispose() => Tab?.Items.Remove(this);
    }

    /// <summary>The Selecting and Selected events of an enclosing tab.</summary>
    public class TabEvents : ComponentBase
    {
        [CascadingParameter] private SfTab Tab { get; set; }
        [Parameter] public EventCallback<SelectEventArgs> Selected { get; set; }
        [Parameter] public EventCallback<SelectingEventArgs> Selecting { get; set; }

        protected override void OnInitialized()
        {
            if (Tab != null)
            {
                Tab.Events = this;
            }
        }
    }

    /// <summary>Animation settings of a tab (the stand-in does not animate).</summary>
    public class TabAnimationSettings : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }
    }

    /// <summary>Animation towards a previous tab (not animated).</summary>
    public class TabAnimationPrevious : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
        [Parameter] public int Duration { get; set; }
    }

    /// <summary>Animation towards a next tab (not animated).</summary>
    public class TabAnimationNext : ComponentBase
    {
        [Parameter] public AnimationEffect Effect { get; set; }
        [Parameter] public int Duration { get; set; }
    }

    /// <summary>
    /// A menu of Items opened by a right-click on the element matching the CSS selector Target.
    /// A small JS module reports the right-click; picking an entry raises ItemSelected.
    /// </summary>
    public class SfContextMenu<TValue> : ComponentBase, IAsyncDisposable
    {
        private bool open;
        private double left;
        private double top;
        private string attachedTarget;
        private IJSObjectReference module;
        private IJSObjectReference listener;
        private DotNetObjectReference<SfContextMenu<TValue>> self;

        [Inject] private IJSRuntime JS { get; set; }
        [Parameter] public string Target { get; set; }
        [Parameter] public List<TValue> Items { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal MenuEvents<TValue> Events { get; set; }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            try
            {
                if (firstRender)
                {
                    self = DotNetObjectReference.Create(this);
                    module = await JS.InvokeAsync<IJSObjectReference>("import", "./_content/Syncfusion.Blazor/contextmenu.js");
                    listener = module == null ? null : await module.InvokeAsync<IJSObjectReference>("attach", Target, self);
                    attachedTarget = Target;
                }
                else if (listener != null && attachedTarget != Target)
                {
                    attachedTarget = Target;
                    await listener.InvokeVoidAsync("set", Target);
                }
            }
            catch (Exception e) when (e is JSException or InvalidOperationException or TaskCanceledException)
            {
                // Without a browser (prerendering, tests) the menu opens only through OpenMenu.
            }
        }

        /// <summary>Opens the menu at a point of the viewport (called by the JS module on a right-click of Target).</summary>
        [JSInvokable]
        public async Task OpenMenu(double x, double y)
        {
            (left, top, open) = (x, y, true);
            if (Events != null)
            {
                // By this point the menu is already marked open, and the empty args give a handler
                // no way to stop it. Syncfusion raises OnOpen before the menu opens and lets a
                // handler cancel it through the args.
                await Events.OnOpen.InvokeAsync(new BeforeOpenCloseMenuEventArgs<TValue>());
            }
            StateHasChanged();
        }

        private async Task CloseAsync()
        {
            if (!open)
            {
                return;
            }
            open = false;
            if (Events != null)
            {
                // As with OnOpen, the menu is already closed when this runs, and nothing in the
                // args can keep it open.
                await Events.OnClose.InvokeAsync(new BeforeOpenCloseMenuEventArgs<TValue>());
            }
        }

        private async Task PickAsync(TValue item)
        {
            if (Events != null)
            {
                await Events.ItemSelected.InvokeAsync(new MenuEventArgs<TValue> { Item = item });
            }
            await CloseAsync();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            StandIn.Cascade(builder, 0, this, ChildContent);
            if (!open)
            {
                return;
            }
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "e-contextmenu-backdrop");
            builder.AddAttribute(6, "style", "position:fixed;inset:0;z-index:1060");
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
            builder.AddAttribute(8, "oncontextmenu", EventCallback.Factory.Create<MouseEventArgs>(this, CloseAsync));
            builder.AddEventPreventDefaultAttribute(9, "oncontextmenu", true);
            builder.CloseElement();
            builder.OpenElement(10, "ul");
            builder.AddAttribute(12, "class", "e-contextmenu e-menu-parent");
            builder.AddAttribute(13, StandIn.Scope);
            builder.AddAttribute(14, "role", "menu");
            builder.AddAttribute(15, "style", FormattableString.Invariant($"position:fixed;left:{left}px;top:{top}px;z-index:1061"));
            foreach (TValue item in Items ?? new List<TValue>())
            {
                builder.OpenElement(16, "li");
                builder.AddAttribute(17, "class", "e-menu-item");
                builder.AddAttribute(18, StandIn.Scope);
                builder.AddAttribute(19, "role", "menuitem");
                builder.AddAttribute(20, "id", StandIn.Field(item, "Id")?.ToString());
                builder.AddAttribute(21, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => PickAsync(item)));
                builder.AddContent(22, StandIn.Text(item, "Text"));
                builder.CloseElement();
            }
            builder.CloseElement();
        }

        public async ValueTask DisposeAsync()
        {
            try
            {
                if (listener != null)
                {
                    await listener.InvokeVoidAsync("dispose");
                    await listener.DisposeAsync();
                }
                if (module != null)
                {
                    await module.DisposeAsync();
                }
            }
            catch (Exception e) when (e is JSException or JSDisconnectedException or InvalidOperationException or TaskCanceledException)
            {
                // The circuit is gone; the browser dropped the listener with the page.
            }
            self?.Dispose();
        }
    }

    /// <summary>The events of an enclosing context menu.</summary>
    public class MenuEvents<TValue> : ComponentBase
    {
        [CascadingParameter] private SfContextMenu<TValue> Menu { get; set; }
        [Parameter] public EventCallback<BeforeOpenCloseMenuEventArgs<TValue>> OnOpen { get; set; }
        [Parameter] public EventCallback<BeforeOpenCloseMenuEventArgs<TValue>> OnClose { get; set; }
        [Parameter] public EventCallback<MenuEventArgs<TValue>> ItemSelected { get; set; }

        protected override void OnInitialized()
        {
            if (Menu != null)
            {
                Menu.Events = this;
            }
        }
    }
}
