// Stand-in for the Syncfusion Blazor SplitButtons components (SfSplitButton, SfButtonGroup), written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace Syncfusion.Blazor.SplitButtons
{
    /// <summary>
    /// Only Single exists here, and SfButtonGroup acts as single selection whatever Mode holds;
    /// Syncfusion's SelectionMode also has Multiple, which lets several group buttons stay
    /// selected.
    /// </summary>
    public enum SelectionMode { Single }

    /// <summary>Raised by SplitButtonEvents.ItemSelected with the picked menu item.</summary>
    public class MenuEventArgs
    {
        public DropDownMenuItem Item { get; set; }
    }

    /// <summary>Raised by SplitButtonEvents.Clicked when the main part is clicked.</summary>
    public class ClickEventArgs { }

    /// <summary>A button (raising Clicked) with an arrow that opens a list of DropDownMenuItems (raising ItemSelected).</summary>
    public class SfSplitButton : ComponentBase
    {
        private bool open;

        [Parameter] public string Content { get; set; }
        [Parameter] public string IconCss { get; set; }
        [Parameter] public string CssClass { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }
        [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object> HtmlAttributes { get; set; }

        internal SplitButtonEvents Events { get; set; }

        internal async Task SelectAsync(DropDownMenuItem item)
        {
            open = false;
            StateHasChanged();
            if (Events != null)
            {
                await Events.ItemSelected.InvokeAsync(new MenuEventArgs { Item = item });
            }
        }

        private Task ClickAsync() => Events == null ? Task.CompletedTask : Events.Clicked.InvokeAsync(new ClickEventArgs());

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddMultipleAttributes(1, HtmlAttributes);
            builder.AddAttribute(2, "class", "e-split-btn-wrapper");
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "style", "display:inline-flex;position:relative");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", StandIn.Css("e-btn e-split-btn", CssClass));
            builder.AddAttribute(8, StandIn.Scope);
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClickAsync));
            if (!string.IsNullOrEmpty(IconCss))
            {
                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", StandIn.Css("e-btn-icon", IconCss));
                builder.AddAttribute(12, StandIn.Scope);
                builder.CloseElement();
            }
            builder.AddContent(13, Content);
            builder.CloseElement();
            builder.OpenElement(14, "button");
            builder.AddAttribute(15, "type", "button");
            builder.AddAttribute(16, "class", StandIn.Css("e-btn e-dropdown-btn", CssClass));
            builder.AddAttribute(17, StandIn.Scope);
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = !open));
            builder.AddContent(19, "▾");
            builder.CloseElement();
            // The list closes only when an item is picked, the arrow is clicked again or the
            // backdrop is clicked; there is no keyboard handling, whereas Syncfusion's popup also
            // closes on Escape.
            if (open)
            {
                builder.OpenElement(20, "div");
                builder.AddAttribute(21, "class", "e-popup-backdrop");
                builder.AddAttribute(22, "style", "position:fixed;inset:0;z-index:1040");
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => open = false));
                builder.CloseElement();
            }
            builder.OpenElement(24, "ul");
            builder.AddAttribute(25, "class", "e-dropdown-popup e-popup");
            builder.AddAttribute(26, StandIn.Scope);
            builder.AddAttribute(27, "style", open ? "position:absolute;top:100%;right:0;z-index:1041" : "display:none");
            StandIn.Cascade(builder, 28, this, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    /// <summary>The events of an enclosing split button.</summary>
    public class SplitButtonEvents : ComponentBase
    {
        [CascadingParameter] private SfSplitButton Button { get; set; }
        [Parameter] public EventCallback<MenuEventArgs> ItemSelected { get; set; }
        [Parameter] public EventCallback<ClickEventArgs> Clicked { get; set; }

        protected override void OnInitialized()
        {
            if (Button != null)
            {
                Button.Events = this;
            }
        }
    }

    /// <summary>Holds the menu items of a split button.</summary>
    public class DropDownMenuItems : ComponentBase
    {
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) => builder.AddContent(0, ChildContent);
    }

    /// <summary>A menu item of a split button.</summary>
    public class DropDownMenuItem : ComponentBase
    {
        [CascadingParameter] private SfSplitButton Button { get; set; }
        /// <summary>
        /// Text is the only item parameter here; Syncfusion's DropDownMenuItem also takes settings
        /// such as IconCss, Disabled and Separator, which this stub rejects as unknown parameters.
        /// </summary>
        [Parameter] public string Text { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "li");
            builder.AddAttribute(1, "class", "e-item");
            builder.AddAttribute(2, StandIn.Scope);
            builder.AddAttribute(3, "role", "menuitem");
            builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Button == null ? Task.CompletedTask : Button.SelectAsync(this)));
            builder.AddContent(5, Text);
            builder.CloseElement();
        }
    }

    /// <summary>A row of ButtonGroupButtons; in Single mode one of them is selected.</summary>
    public class SfButtonGroup : ComponentBase
    {
        [Parameter] public SelectionMode Mode { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal List<ButtonGroupButton> Buttons { get; } = new List<ButtonGroupButton>();

        internal async Task ClickAsync(ButtonGroupButton button)
        {
            // Single mode: the clicked button becomes selected and any other selected one is deselected.
            foreach (ButtonGroupButton other in Buttons.Where(b => b != button && b.Selected).ToList())
            {
                await other.SelectedChanged.InvokeAsync(false);
            }
            await button.SelectedChanged.InvokeAsync(true);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(2, "class", "e-btn-group");
            builder.AddAttribute(3, StandIn.Scope);
            builder.AddAttribute(4, "role", "group");
            StandIn.Cascade(builder, 5, this, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>A button of an SfButtonGroup; a click raises SelectedChanged(true).</summary>
    public class ButtonGroupButton : ComponentBase, IDisposable
    {
        [CascadingParameter] private SfButtonGroup Group { get; set; }
        [Parameter] public bool Disabled { get; set; }
        [Parameter] public bool Selected { get; set; }
        [Parameter] public EventCallback<bool> SelectedChanged { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void OnInitialized() => Group?.Buttons.Add(this);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(2, "type", "button");
            builder.AddAttribute(3, "class", Selected ? "e-btn e-active" : "e-btn");
            builder.AddAttribute(4, StandIn.Scope);
            builder.AddAttribute(5, "aria-pressed", Selected ? "true" : "false");
            builder.AddAttribute(6, "disabled", Disabled);
            builder.AddAttribute(7, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Group != null ? Group.ClickAsync(this) : SelectedChanged.InvokeAsync(true)));
            builder.AddContent(8, ChildContent);
            builder.CloseElement();
        }

        public void Dispose() => Group?.Buttons.Remove(this);
    }
}
