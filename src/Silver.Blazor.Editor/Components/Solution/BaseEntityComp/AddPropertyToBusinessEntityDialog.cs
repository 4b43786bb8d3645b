/*
 * Renders an "Add" button for one property and adds that property to the given base entity. On
 * click, AddProperty collects the solution's business entities that reference the base entity by
 * name, compared case-insensitively. If none do, the property is added at once and the parent is
 * notified. Otherwise a modal lists those business entities with a checkbox each, and Continue
 * calls ConfirmAdd, which adds a hidden, read-only property to each checked one before
 * UpdateBaseEntity adds the property to the base entity. relatedBeList and confirmedRelatedBEList
 * are parallel lists indexed together and rebuilt on each click; Cancel or closing the dialog only
 * hides it.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Buttons;
using Syncfusion.Blazor.Popups;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
{
/// <summary>
/// Solution, passed to the business entity service, comes from SilverSolutionComponentBase.
/// </summary>
public class AddPropertyToBusinessEntityDialog : SilverSolutionComponentBase
{
	#region Parameters
	[Parameter]
	public Silver.Models.EditModel.BaseEntityEditModel BaseEntity { get; set; }
	/// <summary>
	/// The property this row offers; the click handlers pass it to AddProperty and ConfirmAdd, and
	/// the dialog header and text show its name.
	/// </summary>
	[Parameter]
	public Silver.Models.EditModel.Property Property { get; set; }
    /// <summary>
    /// Raised after the property lands on BaseEntity, whether it went there directly or through
    /// Continue.
    /// </summary>
    [Parameter]
    public EventCallback PropertyListUpdated { get; set; }
	#endregion

    [Inject]
    private IBusinessEntityEditService businessEES { get; set; }
    [Inject]
    private IEditorService editorService { get; set; }
    /// <summary>
    /// Business entities whose BaseEntity list names this base entity; entry i pairs with
    /// confirmedRelatedBEList[i].
    /// </summary>
    List<Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel> relatedBeList = new List<Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel>();
    /// <summary>
    /// Checkbox state per related business entity, all false after each rebuild; both lists must
    /// stay the same length because the render and ConfirmAdd index one by the other.
    /// </summary>
    List<bool> confirmedRelatedBEList = new List<bool>();
    /// <summary>
    /// Controls the confirmation dialog; AddProperty sets it only when related business entities
    /// exist.
    /// </summary>
    bool isBeDialigVisible = false;
    /// <summary>
    /// Clears and refills both lists so that a second click doesn't duplicate rows. Example: if A
    /// and B list a base entity named "Customer" and C lists "customer", all three match, because
    /// both names are lowercased before comparing.
    /// </summary>
    void AddProperty(Silver.Models.EditModel.Property prop)
    {
        List<BusinessEntityEditModel> beList =  businessEES.GetList(Solution);
        // A null result skips the rebuild, so the branch below sees the lists as the previous
        // click left them.
        if(beList != null)
        {
            relatedBeList.Clear();
            confirmedRelatedBEList.Clear();
            foreach(var be in beList)
            {
                if (be.BaseEntity.Any(x => x.Name.ToLower() == BaseEntity.Name.ToLower()))
                {
                    relatedBeList.Add(be);
                    confirmedRelatedBEList.Add(false);
                }
            }
            
        }
        // With no related business entity the property goes straight onto BaseEntity without a
        // dialog; otherwise the adding waits for Continue.
        if(relatedBeList != null && relatedBeList.Count > 0)
        {
            isBeDialigVisible = true;
        }
        else
        {
            BaseEntity.Properties.Property.Add(prop);
            PropertyListUpdated.InvokeAsync();
        }
    }

    /// <summary>
    /// With no box checked this only adds the property to BaseEntity, so Continue doubles as "add
    /// here only". Example: three related entities checked as [true, false, true] give the first
    /// and third a new property and leave the second untouched.
    /// </summary>
    void ConfirmAdd(Silver.Models.EditModel.Property prop)
    {
        if (confirmedRelatedBEList.Any(x => x))
        {
	        foreach (var (isChecked, index) in confirmedRelatedBEList.Select((isChecked, index) => (isChecked, index)))
	        {
                var relatedBe = relatedBeList[index];
                // Looks up the base entity entry by case-insensitive name again; a null match is
                // skipped even when its box is checked.
                var matchedBE = relatedBe.BaseEntity.FirstOrDefault(x => x.Name.ToLower() == BaseEntity.Name.ToLower());
                if (isChecked && matchedBE != null)
                {
                    // The new business-entity property takes the property name as its label, is
                    // hidden on add and update and read-only, and gets empty Source and Domain
                    // objects.
                    matchedBE.Property.Add(new Silver.Models.EditModel.BusinessEntity.Property()
                    {
                        BaseEntityPropertyName = prop.BaseEntityPropertyName,
                        Label = new Label()
                        {
                            LabelText = prop.BaseEntityPropertyName
                        },
                        Input = new Input()
                        {
                            ShowOnAddNew = false,
                            ShowOnUpdate = false,
                            ReadOnly = "true",
                            EditableOnUpdate = false
                        },
                        Source = new Source(),
                        Domain = new Domain()
                    });
                }
	        }
            // Both branches end in the same call, so the base entity gets the property whether or
            // not any business entity was checked.
            UpdateBaseEntity(prop);
        }
        else
        {
            UpdateBaseEntity(prop);
        }
    }

    /// <summary>
    /// Shared last step of ConfirmAdd: it adds the property, hides the confirmation dialog and then
    /// raises PropertyListUpdated so the parent can refresh.
    /// </summary>
    void UpdateBaseEntity(Silver.Models.EditModel.Property prop) {
        BaseEntity.Properties.Property.Add(prop);
        isBeDialigVisible = false;
        PropertyListUpdated.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "button");
        __builder.AddAttribute(1, "class", "btn btn-primary");
        // The lambda reads the Property parameter at click time, not at render time.
        __builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => AddProperty(Property)));
        __builder.AddContent(3, "Add");
        __builder.CloseElement();
        __builder.AddMarkupContent(4, "\n\n");
        __builder.OpenComponent<SfDialog>(5);
        __builder.AddComponentParameter(6, "IsModal", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(7, "Width", "200px");
        __builder.AddComponentParameter(8, "ShowCloseIcon", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddComponentParameter(9, "CloseOnEscape", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        // Bound one way, so the close icon, Cancel and Continue each reset isBeDialigVisible to
        // keep the next render from reopening the dialog.
        __builder.AddComponentParameter(10, "Visible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(isBeDialigVisible));
        __builder.AddAttribute(11, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<DialogTemplates>(12);
            __builder2.AddAttribute(13, "Header", (RenderFragment)((__builder3) =>
            {
                __builder3.OpenElement(14, "div");
                __builder3.AddAttribute(15, "id", "template");
                __builder3.AddAttribute(16, "class", "e-icon-settings");
                __builder3.AddContent(17, "Add ");
                __builder3.AddContent(18, Property.BaseEntityPropertyName);
                __builder3.CloseElement();
            }
            ));
            __builder2.AddAttribute(19, "Content", (RenderFragment)((__builder3) =>
            {
                // The explanation and checkbox table appear only when related business entities
                // exist, while the Cancel and Continue buttons below render in every case.
                if (relatedBeList != null && relatedBeList.Count() > 0)
                {
                    __builder3.OpenElement(20, "div");
                    __builder3.OpenElement(21, "small");
                    __builder3.OpenElement(22, "strong");
                    __builder3.AddContent(23, Property.BaseEntityPropertyName);
                    __builder3.CloseElement();
                    __builder3.AddContent(24, " used in the below Business Entities. Do you want to add ");
                    __builder3.AddContent(25, Property.BaseEntityPropertyName);
                    __builder3.AddMarkupContent(26, " to them as well?\n                        <br>\n                        You can also click continue to add ");
                    __builder3.AddContent(27, Property.BaseEntityPropertyName);
                    __builder3.AddMarkupContent(28, " just to this BaseEntity\n                    ");
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(29, "\n                ");
                    __builder3.OpenElement(30, "table");
                    __builder3.AddAttribute(31, "class", "table table-sm");
                    __builder3.OpenElement(32, "tbody");
                    // Pairs each business entity with its position so the checkbox can bind to the
                    // matching confirmedRelatedBEList slot.
                    foreach (var be in relatedBeList.Select((item, index) => new { Item = item, Index = index }))
                    {
                        __builder3.OpenElement(33, "tr");
                        __builder3.OpenElement(34, "td");
                        __builder3.AddContent(35, be.Item.Name);
                        __builder3.CloseElement();
                        __builder3.AddMarkupContent(36, "\n                                ");
                        __builder3.OpenElement(37, "td");
                        __builder3.AddAttribute(38, "class", "text-center");
                        __builder3.OpenComponent<SfCheckBox<System.Boolean>>(39);
                        __builder3.AddComponentParameter(40, "Checked", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(confirmedRelatedBEList[be.Index]));
                        // Two-way binding: each toggle writes the new value into this row's slot,
                        // which ConfirmAdd reads later.
                        __builder3.AddComponentParameter(41, "CheckedChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<System.Boolean>>(EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => confirmedRelatedBEList[be.Index] = __value, confirmedRelatedBEList[be.Index]))));
                        __builder3.AddComponentParameter(42, "CheckedExpression", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Linq.Expressions.Expression<Func<System.Boolean>>>(() => confirmedRelatedBEList[be.Index]));
                        __builder3.CloseComponent();
                        __builder3.CloseElement();
                        __builder3.CloseElement();
                    }
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                }
                __builder3.OpenElement(43, "div");
                __builder3.AddAttribute(44, "class", "d-flex justify-content-end");
                __builder3.OpenElement(45, "button");
                __builder3.AddAttribute(46, "type", "button");
                __builder3.AddAttribute(47, "class", "btn");
                // Cancel only hides the dialog; the lists and checks stay as they are until the
                // next Add click rebuilds them.
                __builder3.AddAttribute(48, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => isBeDialigVisible = false));
                __builder3.AddMarkupContent(49, "\n                    Cancel\n                ");
                __builder3.CloseElement();
                __builder3.AddMarkupContent(50, "\n                ");
                __builder3.OpenElement(51, "button");
                __builder3.AddAttribute(52, "type", "button");
                __builder3.AddAttribute(53, "class", "ml-2 btn btn-primary");
                __builder3.AddAttribute(54, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ConfirmAdd(Property)));
                __builder3.AddMarkupContent(55, "\n                    Continue\n                ");
                __builder3.CloseElement();
                __builder3.CloseElement();
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(56, "\n    ");
            __builder2.OpenComponent<DialogEvents>(57);
            // Closing through the icon or Escape behaves like Cancel and leaves everything
            // unchanged.
            __builder2.AddComponentParameter(58, "OnClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<BeforeCloseEventArgs>>(EventCallback.Factory.Create<BeforeCloseEventArgs>(this, () => isBeDialigVisible = false)));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}
}
