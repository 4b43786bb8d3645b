/*
 * Renders the security editor for a business entity supplied by a cascading parameter. When the
 * entity has no security settings it shows a button that creates default ones; otherwise it shows
 * a Syncfusion tab strip with four tabs, each hosting a component that is passed this component's
 * Uri. The selected tab lives in tabIndex, which OnParametersSet sets from the seventh
 * slash-separated segment of the Uri. Tab selections travel back out as a UriInfo for the entity,
 * raised through the injected URI service. Tab changes made by swiping are cancelled.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.BusinessEntity;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;
using static Silver.Blazor.Editor.Data.UriInfo;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab;

public class SecurityTabComponent : SilverSolutionComponentBase
{

    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel? BusinessEntity { get; set; }
    [Parameter] public string? Uri { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-2");
        // BusinessEntity is dereferenced without a check, so the parent must cascade a value named
        // "BusinessEntity" or rendering throws.
        if (BusinessEntity!.Security == null)
        {
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "p-2 d-flex");
            builder.AddMarkupContent(4, "<div class=\"align-self-center\">Security is null</div>");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "class", "btn btn-primary ml-2");
            builder.AddAttribute(7, "type", "button");
            // AddSecurity fills in the missing settings and re-renders, so the next render takes
            // the tab branch.
            builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSecurity));
            builder.AddAttribute(9, "style", "height:30px;");
            builder.AddContent(10, "Add Security");
            builder.CloseElement();
            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<SfTab>(11);
            builder.AddAttribute(12, "SelectedItem", tabIndex);
            // The tab's own selection changes are written back into tabIndex, so a later re-render
            // passes the current tab rather than a stale one.
            builder.AddAttribute(13, "SelectedItemChanged", EventCallback.Factory.Create<int>(this, value => tabIndex = value));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)RenderTabContent);
            // TabSelected looks up tab IDs through this reference, so the reference is only usable
            // after the tab has rendered once.
            builder.AddComponentReferenceCapture(15, value => securityTab = (SfTab)value);
            builder.CloseComponent();
        }
        builder.CloseElement();
    }

    /// <summary>
    /// Runs on the tab's own child builder, which is why sequence numbers restart at zero.
    /// </summary>
    private void RenderTabContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TabAnimationSettings>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(animation =>
        {
            animation.OpenComponent<TabAnimationPrevious>(2);
            animation.AddAttribute(3, "Effect", AnimationEffect.None);
            animation.AddAttribute(4, "Duration", 50);
            animation.CloseComponent();
            animation.OpenComponent<TabAnimationNext>(5);
            animation.AddAttribute(6, "Effect", AnimationEffect.None);
            animation.AddAttribute(7, "Duration", 50);
            animation.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<TabEvents>(8);
        builder.AddAttribute(9, "Selecting", EventCallback.Factory.Create<SelectingEventArgs>(this, DisableSwiping));
        builder.AddAttribute(10, "Selected", EventCallback.Factory.Create<SelectEventArgs>(this, TabSelected));
        builder.CloseComponent();

        builder.OpenComponent<TabItems>(11);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)(items =>
        {
            // Each index must match the values set in OnParametersSet, and each ID must match the
            // Uri segment names there, because TabSelected writes the ID into the path.
            RenderTabItem<SecurityAttributeComponent>(items, "Attribute", 0);
            RenderTabItem<SecurityPrechecksComponent>(items, "Prechecks", 1);
            RenderTabItem<SecurityFiltersComponent>(items, "Filters", 2);
            RenderTabItem<SecurityExceptionsComponent>(items, "Exceptions", 3);
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The ID doubles as the header text, and the hosted content component receives only the Uri
    /// parameter.
    /// </summary>
    private void RenderTabItem<TContent>(RenderTreeBuilder builder, string id, int index) where TContent : IComponent
    {
        builder.OpenComponent<TabItem>(0);
        builder.AddAttribute(1, "ID", id);
        builder.AddAttribute(2, "TabIndex", index);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(header =>
        {
            header.OpenComponent<TabHeader>(4);
            header.AddAttribute(5, "Text", id);
            header.CloseComponent();
        }));
        builder.AddAttribute(6, "ContentTemplate", (RenderFragment)(content =>
        {
            content.OpenComponent<TContent>(7);
            content.AddAttribute(8, "Uri", Uri);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void AddSecurity()
    {
        // Defaults allow create, retrieve and update but block delete, and the three collections
        // start freshly constructed.
        BusinessEntity!.Security = new Models.EditModel.BusinessEntity.Security()
        {
            Create = "Allow",
            Retrieve = "Allow",
            Update = "Allow",
            Delete = "Block",
            PreChecks = new(),
            Exceptions = new(),
            Filters = new(),
        };
        // Other listeners are notified before this component re-renders.
        this.appState.InvokeBSESecurityUpdated();
        StateHasChanged();
    }
    public void DisableSwiping(SelectingEventArgs args)
    {
        // Only swipe-driven selections are cancelled; clicks still change the tab.
        if (args.IsSwiped)
        {
            args.Cancel = true;
        }
    }
    protected override void OnParametersSet()
    {
        if (!string.IsNullOrEmpty(Uri) && Uri.Contains("Security"))
        {

            // Example: a Uri with seven segments whose seventh is "Filters" gives a count of 7,
            // passes the check, and sets tabIndex to 2. An unrecognised segment leaves tabIndex
            // unchanged.
            var count = !string.IsNullOrEmpty(Uri) ? Uri.Split("/").Count() : 0;

            if (count > 6)
            {
                switch (Uri.Split("/")[6])
                {
                    case "Attribute":
                        tabIndex = 0;
                        break;
                    case "Prechecks":
                        tabIndex = 1;
                        break;
                    case "Filters":
                        tabIndex = 2;
                        break;
                    case "Exceptions":
                        tabIndex = 3;
                        break;
                    default:
                        break;
                }
                StateHasChanged();
            }
        }
    }
    private SfTab securityTab;
    private int tabIndex;
    [Inject] private IAppUriUpdate uriUpdate { get; set; }
    [Inject] private IEditorAppState appState { get; set; }

    private void TabSelected(SelectEventArgs args)
    {

        // If no item exists at the selected index, tabName ends up null and the first branch runs.
        var tabItem = securityTab.GetTabItemByIndex(args.SelectedIndex);
        var tabName = tabItem?.ID;

        // Without a tab ID, the URI points at the entity itself with an empty relative path.
        if (string.IsNullOrEmpty(tabName))
        {
            var uriInfo = new UriInfo(
               isAction: false,
               isList: false,
               entityType: UriEntityType.BusinessEntity,
               entityName: BusinessEntity!.Name,
               relativePath: new()
            );

            uriUpdate!.InvokeBSEUriUpdate(uriInfo);
        }
        else
        {
            // The path becomes Security/<tab ID>, the same shape OnParametersSet parses when the
            // Uri comes back in.
            var uriInfo = new UriInfo(
               isAction: false,
               isList: false,
               entityType: UriEntityType.BusinessEntity,
               entityName: BusinessEntity!.Name,
               relativePath: new()
               {
                   "Security",
                   tabName
               }
            );

            uriUpdate!.InvokeBSEUriUpdate(uriInfo);
            // Only a named-tab selection signals the list accordion, always with false.
            this.appState!.InvokeListAccordionSelected(false);
        }
    }
}
