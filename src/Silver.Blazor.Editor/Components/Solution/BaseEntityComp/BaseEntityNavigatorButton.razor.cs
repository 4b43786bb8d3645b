/*
 * Renders edit links to a base entity property page in the editor, for either a business-entity
 * BaseEntity/Property pair or a BaseEntityEditModel/Property pair. OnParametersSet builds the link
 * URL from Solution's configuration ID and the supplied names. If no complete pair or no Solution
 * is present, it sets error instead, and BuildRenderTree then shows a ban icon whose tooltip is
 * that error. The business-entity pair wins when building the URL. If both pairs are given, both
 * links render and both point to the business-entity URL.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
    {
        public class BaseEntityNavigatorButton : SilverSolutionComponentBase
        {
            [Parameter] public Silver.Models.EditModel.BusinessEntity.BaseEntity BusinessBaseEntity { get; set; }
            [Parameter] public Silver.Models.EditModel.BaseEntityEditModel BaseEntityEditModel { get; set; }
            [Parameter] public Silver.Models.EditModel.BusinessEntity.Property BEProperty { get; set; }
            [Parameter] public Silver.Models.EditModel.Property BaseProperty { get; set; }
            /// <summary>
            /// ShowText affects only the edit-model link. The business-entity link is always
            /// icon-only.
            /// </summary>
            [Parameter] public bool ShowText { get; set; }
            [Parameter] public bool ShowIcon { get; set; } =true;
            [Parameter] public string StyleString { get; set; }
            /// <summary>
            /// Goes into the title of both links, but is appended to the URL only on the edit-model
            /// path.
            /// </summary>
            [Parameter] public string EditTabAccordionName { get; set; }
            /// <summary>
            /// Rebuilt from scratch on each parameter set.
            /// </summary>
            string baseUri;
            string error;
            protected override void BuildRenderTree(RenderTreeBuilder builder)
            {
                // Any non-empty error replaces both links. error is cleared on each parameter set,
                // so a later complete pair shows its link again.
                if(string.IsNullOrEmpty(error))
                {
                    if(BusinessBaseEntity != null && BEProperty != null)
                    {
                        builder.OpenElement(0, "a");
                        builder.AddAttribute(1, "class", "btn btn-small text-primary");
                        builder.AddAttribute(2, "href", baseUri);
                        // Stops the click from reaching click handlers on enclosing elements, so
                        // only the navigation happens.
                        builder.AddEventStopPropagationAttribute(3, "onclick", true);
                        // Example: property "Price" with no accordion name gives "Edit Price
                        // property"; with "Rules" it gives "Edit Price Rules".
                        builder.AddAttribute(4, "title", "Edit " + (EditTabAccordionName != null ? BEProperty.BaseEntityPropertyName + " " + EditTabAccordionName : BEProperty.BaseEntityPropertyName + " property"));
                        builder.AddAttribute(5, "target", "_self");
                        builder.OpenElement(6, "i");
                        builder.AddAttribute(7, "class", "fas fa-external-link-square-alt text-primary");
                        builder.AddAttribute(8, "style", StyleString);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                    if(BaseEntityEditModel != null && BaseProperty != null)
                    {
                        builder.OpenElement(9, "a");
                        builder.AddAttribute(10, "class", "btn btn-small text-primary");
                        // Shares baseUri with the link above, so it follows whichever path
                        // OnParametersSet took.
                        builder.AddAttribute(11, "href", baseUri);
                        builder.AddEventStopPropagationAttribute(12, "onclick", true);
                        builder.AddAttribute(13, "title", "Edit " + (EditTabAccordionName != null ? BaseProperty.BaseEntityPropertyName + " " + EditTabAccordionName : BaseProperty.BaseEntityPropertyName + " property"));
                        builder.AddAttribute(14, "target", "_self");
                        // With ShowText false, the link shows only the icon.
                        builder.AddContent(15, ShowText ? BaseProperty.BaseEntityPropertyName : "");
                        builder.AddMarkupContent(16, " \n            ");
                        builder.OpenElement(17, "i");
                        builder.AddAttribute(18, "class", "fas fa-external-link-square-alt text-primary");
                        builder.AddAttribute(19, "style", StyleString);
                        builder.CloseElement();
                        builder.CloseElement();
                    }
                }
                else
                {
                    builder.OpenElement(20, "span");
                    builder.AddAttribute(21, "title", error);
                    // The error text is visible only as a tooltip.
                    builder.AddMarkupContent(22, "<i class=\"fas fa-ban text-danger\"></i>");
                    builder.CloseElement();
                }
            }
            protected override void OnParametersSet()
            {
                error = null;
                if(Solution != null)
                {
                    // Example: configuration ID 7, entity Orders and property Total give
                    // "/Editor/7/BaseEntities/Orders/Properties/Total".
                    baseUri = "/Editor/" + Solution.Configuration.ID.ToString() + "/";
                    if(BusinessBaseEntity != null && BEProperty != null)
                    {
                        baseUri+="BaseEntities/"+BusinessBaseEntity.Name+"/";
                        baseUri+="Properties/"+BEProperty.BaseEntityPropertyName;
                        // Returning here skips the error assignment at the end.
                        return; 
                    }
                    // This is reached only when the business-entity pair is incomplete, so no
                    // entity segment has been appended yet.
                    if(BaseEntityEditModel != null)
                    {
                        baseUri+="BaseEntities/"+BaseEntityEditModel.Name+"/";
                        if(BaseProperty != null)
                        {
                            baseUri+="Properties/"+BaseProperty.BaseEntityPropertyName;
                            if(EditTabAccordionName !=null)
                            {
                                // Example: with EditTabAccordionName "Rules", the URL becomes
                                // ".../Properties/Total/Rules".
                                baseUri+="/"+EditTabAccordionName;
                            }
                            return; 
                        }
                    }
                }
                // Reached when Solution is null, when no pair is complete, or when only
                // BaseEntityEditModel is set. The partly built baseUri is then not rendered,
                // because the ban icon replaces the links.
                error = "missing parameters!";
            }
        }
    }
