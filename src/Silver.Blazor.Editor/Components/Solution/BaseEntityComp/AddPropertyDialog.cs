/*
 * Renders a header with a split button and the base entity's name, plus a modal dialog that lists
 * the properties still available to add to that base entity. The list is reloaded from the domain
 * service on every parameter set. Each row hosts an AddPropertyToBusinessEntityDialog that does
 * the actual adding and reports back through ListUpdated, which forwards to this component's
 * PropertyListUpdated. The split button's main click opens AddNewPropertyDialog, and its "From
 * Database" menu item opens the available-properties dialog. With FromDatabase set, the header is
 * skipped and the dialog opens at once. Two flags, isVisible and newPropertyDialog, decide which
 * dialog shows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Services;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Popups;
using Syncfusion.Blazor.SplitButtons;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
{
/// <summary>
/// Solution, passed to the domain service when loading available properties, comes from
/// SilverSolutionComponentBase.
/// </summary>
public class AddPropertyDialog : SilverSolutionComponentBase
{
	#region Parameters
	/// <summary>
	/// Needed as non-null whenever FromDatabase is false, since the header renders its Name; the
	/// dialog body skips its table when it is null.
	/// </summary>
	[Parameter]
	public Silver.Models.EditModel.BaseEntityEditModel BaseEntity { get; set; }
    /// <summary>
    /// Raised through ListUpdated whenever a child dialog reports that a property was added.
    /// </summary>
    [Parameter]
    public EventCallback PropertyListUpdated { get; set; }
    /// <summary>Shows only the "From Database" list, open, and reports its closing through DialogClose.</summary>
    [Parameter]
    public bool FromDatabase { get; set; }
    /// <summary>
    /// Raised only from the dialog's OnClose handler, right after isVisible is cleared, and in
    /// every mode, not only FromDatabase.
    /// </summary>
    [Parameter]
    public EventCallback DialogClose { get; set; }
	#endregion

    [Inject]
    private IDomainService domainService { get; set; }
    [Inject]
    private IBaseEntityEditService baseEntityEditService { get; set; }
    [Inject]
    private IBusinessEntityEditService businessEES { get; set; }

    /// <summary>
    /// Replaced in OnParametersSetAsync; the dialog content reads its Count and iterates it
    /// whenever BaseEntity is non-null.
    /// </summary>
    List<Silver.Models.EditModel.Property> AvailableProperties;
    /// <summary>
    /// isVisible drives the available-properties dialog, while newPropertyDialog decides whether
    /// AddNewPropertyDialog is in the render tree at all.
    /// </summary>
    private bool isVisible = false, newPropertyDialog = false;
    /// <summary>
    /// Reloads on every parameter change so the rows leave out properties already added. The |= can
    /// only turn isVisible on: a true FromDatabase opens the dialog, but a false one never closes a
    /// dialog the user opened from the menu.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        AvailableProperties = await domainService.GetAvailablePropertyListAsync(Solution, BaseEntity);
        isVisible |= FromDatabase;
    }
    /// <summary>
    /// Shared by each row's AddPropertyToBusinessEntityDialog and by AddNewPropertyDialog, so
    /// either kind of addition reaches this component's parent the same way.
    /// </summary>
    void ListUpdated()
    {
        PropertyListUpdated.InvokeAsync();
    }
    /// <summary>
    /// Only an item whose text is exactly "From Database" opens the available-properties dialog;
    /// any other item text opens the new-property dialog, just like the button's main click.
    /// </summary>
    void NewPropertyItemSelected(MenuEventArgs args)
    {
        string clickedItem = args.Item.Text;
        if(clickedItem == "From Database")
        {
            isVisible = true;
        }
        else
        {
            newPropertyDialog = true;
        }
    }

    /// <summary>
    /// Sequence numbers given to the builder identify frames for diffing and must stay fixed per
    /// call site, so new frames need new numbers rather than reused ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // In FromDatabase mode the header and split button are left out, so only the dialog
        // renders, and OnParametersSetAsync has already made it visible.
        if (!FromDatabase)
        {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "be-list-header font-weight-bold p-2");
        __builder.OpenComponent<SfSplitButton>(2);
        __builder.AddComponentParameter(3, "Content", "");
        __builder.AddComponentParameter(4, "IconCss", "e-icons e-plus");
        __builder.AddComponentParameter(5, "CssClass", "e-primary");
        __builder.AddComponentParameter(6, "title", "Add new property");
        __builder.AddAttribute(7, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<SplitButtonEvents>(8);
            // ItemSelected fires for dropdown items, while Clicked fires for the main part of the
            // button and goes straight to the new-property dialog.
            __builder2.AddComponentParameter(9, "ItemSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MenuEventArgs>>(EventCallback.Factory.Create<MenuEventArgs>(this, NewPropertyItemSelected)));
            __builder2.AddComponentParameter(10, "Clicked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<ClickEventArgs>>(EventCallback.Factory.Create<ClickEventArgs>(this, () => newPropertyDialog = true)));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(11, "\n\n        ");
            __builder2.OpenComponent<DropDownMenuItems>(12);
            __builder2.AddAttribute(13, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<DropDownMenuItem>(14);
                __builder3.AddComponentParameter(15, "Text", "From Database");
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        __builder.AddMarkupContent(16, "\n    ");
        __builder.AddContent(17, BaseEntity.Name);
        __builder.CloseElement();
        }
        __builder.AddMarkupContent(18, "\n\n");
        __builder.OpenComponent<SfDialog>(19);
        __builder.AddComponentParameter(20, "IsModal", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(21, "Width", "200px");
        __builder.AddComponentParameter(22, "ShowCloseIcon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(23, "CloseOnEscape", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        // Bound one way, so a close inside the dialog only sticks because the OnClose handler
        // below also clears isVisible.
        __builder.AddComponentParameter(24, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(isVisible));
        __builder.AddAttribute(25, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<DialogTemplates>(26);
            __builder2.AddAttribute(27, "Header", (RenderFragment)((__builder3) =>
            {
                __builder3.AddMarkupContent(28, "<div id=\"template\" class=\"e-icon-settings\">Add Available Properties</div>");
            }
            ));
            __builder2.AddAttribute(29, "Content", (RenderFragment)((__builder3) =>
            {
                if (BaseEntity != null)
                {
                    __builder3.OpenElement(30, "table");
                    __builder3.AddAttribute(31, "class", "table");
                    __builder3.OpenElement(32, "tbody");
                    // An empty list gets a single placeholder row, and the foreach that follows
                    // then adds nothing.
                    if (AvailableProperties.Count == 0)
                    {
                        __builder3.AddMarkupContent(33, "<tr><td>\n                                        No available property found!\n                                    </td></tr>");
                    }
                    foreach (var p in AvailableProperties)
                    {
                        __builder3.OpenElement(34, "tr");
                        __builder3.OpenElement(35, "td");
                        __builder3.AddContent(36, p.BaseEntityPropertyName);
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(37, "\n\n                                    ");
                        __builder3.OpenElement(38, "td");
                        // Each available property gets its own add dialog, which checks for
                        // related business entities before adding to BaseEntity.
                        __builder3.OpenComponent<AddPropertyToBusinessEntityDialog>(39);
                        __builder3.AddComponentParameter(40, "PropertyListUpdated", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, ListUpdated)));
                        __builder3.AddComponentParameter(41, "Property", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.Property>(p));
                        __builder3.AddComponentParameter(42, "BaseEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BaseEntityEditModel>(BaseEntity));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(43, "\n    ");
            __builder2.OpenComponent<DialogEvents>(44);
            __builder2.AddComponentParameter(45, "OnClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<BeforeCloseEventArgs>>(EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => { isVisible = false; DialogClose.InvokeAsync(); })));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // AddNewPropertyDialog exists only while the flag is set; its DialogClose clears the flag
        // and so removes it, meaning each opening starts a fresh instance.
        if (newPropertyDialog)
        {
            __builder.OpenComponent<AddNewPropertyDialog>(46);
            __builder.AddComponentParameter(47, "DialogPopup", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(newPropertyDialog));
            __builder.AddComponentParameter(48, "DialogClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, () => newPropertyDialog = false)));
            __builder.AddComponentParameter(49, "BaseEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BaseEntityEditModel>(BaseEntity));
            __builder.AddComponentParameter(50, "PropertyListUpdated", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(EventCallback.Factory.Create(this, ListUpdated)));
            __builder.CloseComponent();
        }
    }
}
}
