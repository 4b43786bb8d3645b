// Stand-in for the Syncfusion Blazor Popups components (SfDialog and its children, SfTooltip), written from this project's callers.
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

#pragma warning disable ASP0006 // regions take the caller's sequence number
namespace Syncfusion.Blazor.Popups
{
    /// <summary>Raised by DialogEvents.OnClose when the user closes the dialog.</summary>
    public class BeforeCloseEventArgs { }

    /// <summary>Raised by DialogEvents.Closed once the dialog is hidden.</summary>
    public class CloseEventArgs { }

    /// <summary>Raised by DialogEvents.OnOverlayModalClick when the overlay of a modal dialog is clicked.</summary>
    public class OverlayModalClickEventArgs { }

    /// <summary>
    /// A dialog shown while Visible (true unless set). Its children render themselves in the dialog box:
    /// DialogTemplates the header, content and footer, DialogButtons the footer buttons, only while it is shown.
    /// </summary>
    public class SfDialog : ComponentBase
    {
        private bool? givenVisible;
        private bool hiddenByCaller;

        [Parameter] public bool Visible { get; set; } = true;
        [Parameter] public EventCallback<bool> VisibleChanged { get; set; }
        [Parameter] public bool IsModal { get; set; }
        [Parameter] public string Width { get; set; }
        [Parameter] public bool ShowCloseIcon { get; set; }
        [Parameter] public bool CloseOnEscape { get; set; } = true;
        /// <summary>
        /// AllowDragging is accepted but ignored, so the box always stays centred; in Syncfusion's
        /// dialog, setting it to true lets the user drag the dialog by its header.
        /// </summary>
        [Parameter] public bool AllowDragging { get; set; }
        [Parameter] public string Header { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        internal bool Shown { get; private set; }
        internal DialogEvents Events { get; set; }

        protected override void OnParametersSet()
        {
            // Follow changes of Visible; a user close stays until the caller changes Visible again.
            if (givenVisible != Visible)
            {
                hiddenByCaller |= Shown && !Visible;
                givenVisible = Visible;
                Shown = Visible;
            }
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (hiddenByCaller)
            {
                hiddenByCaller = false;
                if (Events != null)
                {
                    await Events.Closed.InvokeAsync(new CloseEventArgs());
                }
            }
        }

        private async Task CloseByUser()
        {
            if (!Shown)
            {
                return;
            }
            Shown = false;
            if (Events != null)
            {
                // These args carry nothing, so a handler cannot stop the close; in Syncfusion,
                // BeforeCloseEventArgs has a Cancel flag that keeps the dialog open.
                await Events.OnClose.InvokeAsync(new BeforeCloseEventArgs());
            }
            StateHasChanged();
            await VisibleChanged.InvokeAsync(false);
            if (Events != null)
            {
                await Events.Closed.InvokeAsync(new CloseEventArgs());
            }
        }

        private Task OverlayClick() => Events == null ? Task.CompletedTask : Events.OnOverlayModalClick.InvokeAsync(new OverlayModalClickEventArgs());

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "e-dlg-container");
            builder.AddAttribute(2, StandIn.Scope);
            builder.AddAttribute(3, "style", Shown ? "position:fixed;inset:0;z-index:1050;display:flex;align-items:center;justify-content:center" : "display:none");
            if (Shown && IsModal)
            {
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "e-dlg-overlay");
                builder.AddAttribute(6, StandIn.Scope);
                builder.AddAttribute(7, "style", "position:absolute;inset:0;background:rgba(0,0,0,.3)");
                builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OverlayClick));
                builder.CloseElement();
            }
            builder.OpenElement(9, "div");
            // Hidden, the box keeps its children (their events stay registered) but is no dialog.
            builder.AddAttribute(11, "class", Shown ? "e-dialog e-popup" : null);
            builder.AddAttribute(12, StandIn.Scope);
            builder.AddAttribute(13, "role", Shown ? "dialog" : null);
            builder.AddAttribute(14, "tabindex", "-1");
            builder.AddAttribute(15, "style", "position:relative;display:flex;flex-direction:column;max-width:95vw;max-height:90vh;overflow:auto;background:#fff;width:" + (string.IsNullOrEmpty(Width) ? "auto" : Width));
            // The box never takes focus when shown, so Escape closes it only after focus has moved
            // inside the box; Syncfusion's dialog moves focus into itself when it opens.
            builder.AddAttribute(16, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, e => CloseOnEscape && e.Key == "Escape" ? CloseByUser() : Task.CompletedTask));
            if (Shown && ShowCloseIcon)
            {
                builder.OpenElement(17, "button");
                builder.AddAttribute(18, "type", "button");
                builder.AddAttribute(19, "class", "e-dlg-closeicon-btn");
                builder.AddAttribute(20, StandIn.Scope);
                builder.AddAttribute(21, "title", "Close");
                builder.AddAttribute(22, "style", "position:absolute;top:.25rem;right:.25rem;z-index:1");
                builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CloseByUser));
                builder.AddContent(24, "×");
                builder.CloseElement();
            }
            if (Shown && Header != null)
            {
                builder.OpenElement(25, "div");
                builder.AddAttribute(26, "class", "e-dlg-header-content");
                builder.AddAttribute(27, StandIn.Scope);
                builder.AddAttribute(28, "style", "order:1");
                builder.AddContent(29, Header);
                builder.CloseElement();
            }
            StandIn.Cascade(builder, 30, this, ChildContent);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>Renders one part of the dialog box (flex order 1 header, 2 content, 3 footer) while it is shown.</summary>
        internal static void RenderPart(RenderTreeBuilder builder, int sequence, string cssClass, int order, RenderFragment content)
        {
            if (content == null)
            {
                return;
            }
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", cssClass);
            builder.AddAttribute(2, StandIn.Scope);
            builder.AddAttribute(3, "style", "order:" + order);
            builder.AddContent(4, content);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }

    /// <summary>The header, content and footer of an enclosing SfDialog, shown while it is.</summary>
    public class DialogTemplates : ComponentBase
    {
        [CascadingParameter] private SfDialog Dialog { get; set; }
        [Parameter] public RenderFragment Header { get; set; }
        [Parameter] public RenderFragment Content { get; set; }
        [Parameter] public RenderFragment FooterTemplate { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Dialog?.Shown != true)
            {
                return;
            }
            SfDialog.RenderPart(builder, 0, "e-dlg-header-content", 1, Header);
            SfDialog.RenderPart(builder, 1, "e-dlg-content", 2, Content);
            SfDialog.RenderPart(builder, 2, "e-footer-content", 3, FooterTemplate);
        }
    }

    /// <summary>The footer buttons of an enclosing SfDialog, shown while it is.</summary>
    public class DialogButtons : ComponentBase
    {
        [CascadingParameter] private SfDialog Dialog { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (Dialog?.Shown == true)
            {
                SfDialog.RenderPart(builder, 0, "e-footer-content", 3, ChildContent);
            }
        }
    }

    /// <summary>A footer button of a dialog: its text is Content or the child content.</summary>
    public class DialogButton : ComponentBase
    {
        [Parameter] public bool IsPrimary { get; set; }
        [Parameter] public string Content { get; set; }
        [Parameter] public EventCallback<MouseEventArgs> OnClick { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(2, "type", "button");
            builder.AddAttribute(3, "class", IsPrimary ? "e-btn e-primary" : "e-btn e-flat");
            builder.AddAttribute(4, StandIn.Scope);
            builder.AddAttribute(5, "onclick", OnClick);
            builder.AddContent(6, Content);
            builder.AddContent(7, ChildContent);
            builder.CloseElement();
        }
    }

    /// <summary>The events of an enclosing SfDialog.</summary>
    public class DialogEvents : ComponentBase, IDisposable
    {
        [CascadingParameter] private SfDialog Dialog { get; set; }
        /// <summary>
        /// Only close and overlay events exist here; Syncfusion's DialogEvents also offers open
        /// events such as OnOpen and Opened, which this stub cannot take.
        /// </summary>
        [Parameter] public EventCallback<BeforeCloseEventArgs> OnClose { get; set; }
        [Parameter] public EventCallback<CloseEventArgs> Closed { get; set; }
        [Parameter] public EventCallback<OverlayModalClickEventArgs> OnOverlayModalClick { get; set; }

        protected override void OnInitialized()
        {
            if (Dialog != null)
            {
                Dialog.Events = this;
            }
        }

        public void Dispose()
        {
            if (Dialog?.Events == this)
            {
                Dialog.Events = null;
            }
        }
    }

    /// <summary>Shows Content as the tip of its child content.</summary>
    public class SfTooltip : ComponentBase
    {
        [Parameter] public string Content { get; set; }
        [Parameter] public RenderFragment ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(2, "class", "e-tooltip");
            builder.AddAttribute(3, StandIn.Scope);
            // The tip is only the browser's native title text, with none of the styled popup,
            // positioning or open and close events of Syncfusion's tooltip.
            builder.AddAttribute(4, "title", Content);
            builder.AddAttribute(5, "data-tip", Content);
            builder.AddContent(6, ChildContent);
            builder.CloseElement();
        }
    }
}
