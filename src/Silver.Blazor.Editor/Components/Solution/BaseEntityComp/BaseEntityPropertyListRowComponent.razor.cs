/*
 * Renders one row of a base entity's property list. The row shows role icons (key, storage, file
 * uploader, thumbnail, lookup), the property name with a type-validation warning and a required
 * marker, the column type, the data type and a delete control. A context menu tied to the row's
 * generated id offers moving, adding and deleting. Moves edit the shared
 * BaseEntityModel.Properties.Property list in place and then raise PropertyListUpdated so the
 * parent can redraw. Clicking the row raises PropertySelected and pushes a base-entity URI, and
 * boolean flags choose which dialog, if any, is rendered after the row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.Navigations;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp;

public partial class BaseEntityPropertyListRowComponent : SilverSolutionComponentBase
{
    /// <summary>
    /// Unique per component instance, so it serves three uses: the row's HTML id, the "#id"
    /// selector the context menu attaches to, and the key of the menu component.
    /// </summary>
    private string id = Guid.NewGuid().ToString();
    [Parameter] public Property Property { get; set; }
    [Parameter] public Property SelectedProperty { get; set; }
    [CascadingParameter(Name = "BaseEntityModel")] public BaseEntityEditModel BaseEntityModel { get; set; }
    [Parameter] public string Uri { get; set; }
    [Parameter] public EventCallback PropertyListUpdated { get; set; }
    [Parameter] public EventCallback<Property> PropertySelected { get; set; }
    [Inject] IBaseEntityEditService baseEntityEditService { get; set; }
    [Inject] IDataTypeService dataTypeService { get; set; }
    [Inject] IAppUriUpdate uriUpdate { get; set; }


    /// <summary>
    /// Holds the menu component captured when the tree is rendered; it is not read anywhere in this
    /// class.
    /// </summary>
    SfContextMenu<MenuItem> contextMenu;
    /// <summary>
    /// Set by the Delete menu item and cleared by ContextDialogClose; PropertyContextDeleteDialog
    /// is only rendered while it is true.
    /// </summary>
    private bool contextDeleteDialog = false;
    private bool addNewPropertyPopup = false;
    private bool addFromDbPopup = false;
    /// <summary>
    /// Index passed to AddNewPropertyDialog, computed by AddProperty just before the dialog is
    /// shown.
    /// </summary>
    private int newPropertyIndex;
    /// <summary>
    /// Kept true between the menu's OnOpen and OnClose so the row stays highlighted while its menu
    /// is open, even if it is not the selected property.
    /// </summary>
    private bool isContextMenuOpen = false;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "tr");
        // Any left click on the row, including one on the delete control's cell, goes through
        // SelectProperty.
        __builder.AddAttribute(1, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => SelectProperty(Property)));
        __builder.AddAttribute(2, "id", id);
        // The condition reduces to Property == SelectedProperty || isContextMenuOpen; for example,
        // an unselected row whose menu is open still gets "active".
        __builder.AddAttribute(3, "class", !(Property != SelectedProperty && !isContextMenuOpen) ? "active" : "");
        __builder.OpenElement(4, "td");
        __builder.AddAttribute(5, "scope", "row");
        __builder.OpenElement(6, "div");
        __builder.AddAttribute(7, "class", "d-flex");
        // A primary key gets the amber key; the plain key below is only shown for non-primary
        // columns whose DbColumnInfo marks them as keys, so a row never shows both.
        if (Property.PrimaryKey)
        {
            __builder.AddMarkupContent(8, "<span title=\"Property is primary key\"><i class=\"fas fa-key text-warning\"></i></span>");
        }

        if (!Property.PrimaryKey && Property.DbColumnInfo.IsKey)
        {
            __builder.AddMarkupContent(9, "<span title=\"Property is key\"><i class=\"fas fa-key\"></i></span>");
        }

        // The check icon turns white on the selected row, matching the other icons that switch
        // colour on selection.
        if (Property.DbColumnInfo.IsNewColumn)
        {
            __builder.OpenElement(10, "span");
            __builder.AddAttribute(11, "title", "New propety");
            __builder.OpenElement(12, "i");
            __builder.AddAttribute(13, "class", string.Concat(SelectedProperty == Property ? "text-white" : "text-success", " fas fa-check-square"));
            __builder.CloseElement();
            __builder.CloseElement();
        }

        // Flags raw binary columns as data unless the property is the FileStorage column or a
        // Thumbnail input, which get their own icons below; a null Input also suppresses it.
        if (Property.DbColumnInfo.DATA_TYPE == "varbinary" && Property.BaseEntityPropertyName != "FileStorage" && Property.Input != null && Property.Input.ControlType != "Thumbnail")
        {
            __builder.AddMarkupContent(14, "<span title=\"Property is data\"><i class=\"fas fa-database\"></i></span>");
        }

        // IsDataStorage decides whether some file uploader property names this property as its
        // DataStorage.
        if (IsDataStorage(Property))
        {
            __builder.OpenElement(15, "span");
            __builder.AddAttribute(16, "title", "Property is used in FileStorage");
            __builder.AddMarkupContent(17, "<i class=\"fas fa-database text-primary\"></i>");
            __builder.CloseElement();
        }

        if (Property.Input?.ControlType == "SilverFileUploader")
        {
            __builder.AddMarkupContent(18, "<span title=\"Property has file uploader ControlType\"><i class=\"fas fa-upload\"></i></span>");
        }

        if (Property.DataType == "oledbimage" && Property.Input != null && Property.Input.ControlType == "Thumbnail")
        {
            __builder.OpenElement(19, "span");
            // FindTargetedThumbnail returns the first thumbnail property in list order, so on a
            // thumbnail row it can name the row itself.
            __builder.AddAttribute(20, "title", string.Concat("Property is thumbnail. Target property: ", this.FindTargetedThumbnail()));
            __builder.AddMarkupContent(21, "<i class=\"fas fa-database text-success\"></i>");
            __builder.CloseElement();
        }

        // The binary column named FileStorage is tied to the first SilverFileUploader property
        // found in the entity.
        if (Property.DbColumnInfo.DATA_TYPE == "varbinary" && Property.BaseEntityPropertyName == "FileStorage")
        {
            __builder.OpenElement(22, "span");
            __builder.AddAttribute(23, "title", string.Concat("Property is file uploader. Target property: ", this.FindTargetedFileUploader()));
            __builder.OpenElement(24, "i");
            __builder.AddAttribute(25, "class", string.Concat("fas fa-database ", SelectedProperty == Property ? "text-white" : "text-primary"));
            __builder.CloseElement();
            __builder.CloseElement();
        }

        if (Property.Label != null && Property.Label.ControlType == "LookUpLabel")
        {
            __builder.OpenElement(26, "span");
            __builder.AddAttribute(27, "title", string.Concat("Property label lookup: ", Property.Label.LookupName));
            __builder.AddMarkupContent(28, "<i class=\"fas fa-search\"></i>");
            __builder.CloseElement();
        }

        // Any input ControlType beginning with "CSSilver" is treated as a lookup input; the
        // IsNullOrEmpty check keeps StartsWith away from a null value.
        if (Property.Input != null && !string.IsNullOrEmpty(Property.Input.ControlType) && Property.Input.ControlType.StartsWith("CSSilver"))
        {
            __builder.OpenElement(29, "span");
            __builder.AddAttribute(30, "title", string.Concat("Property input lookup: ", Property.Input.LookupName));
            __builder.AddMarkupContent(31, "<i class=\"fas fa-search text-success\"></i>");
            __builder.CloseElement();
        }

        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(32, "\n    ");
        __builder.OpenElement(33, "td");
        __builder.OpenElement(34, "div");
        __builder.AddAttribute(35, "class", "truncate-name");
        __builder.AddAttribute(36, "title", Property.BaseEntityPropertyName);
        __builder.AddContent(37, Property.BaseEntityPropertyName);
        // The warning only appears when validation returns text starting with "Invalid", the
        // property is not TreatAsBoolean, and the column is tinyint or a char/nchar whose input
        // MaxLength is above 1; other invalid results show nothing.
        if (this.GetTypeCheck(Property).StartsWith("Invalid") && !Property.TreatAsBoolean)
        {
            if (Property.DbColumnInfo.DATA_TYPE == "tinyint" && !Property.TreatAsBoolean)
            {
                __builder.OpenElement(38, "span");
                __builder.AddAttribute(39, "title", this.GetTypeCheck(Property));
                __builder.AddMarkupContent(40, "<i class=\"ml-2 fas fa-exclamation-circle text-danger\"></i>");
                __builder.CloseElement();
            }
            else if ((Property.DbColumnInfo.DATA_TYPE == "nchar" || Property.DbColumnInfo.DATA_TYPE == "char") && Property.Input?.MaxLength > 1)
            {
                __builder.OpenElement(41, "span");
                __builder.AddAttribute(42, "title", this.GetTypeCheck(Property));
                __builder.AddMarkupContent(43, "<i class=\"ml-2 fas fa-exclamation-circle text-danger\"></i>");
                __builder.CloseElement();
            }
        }

        if (Property.Required)
        {
            __builder.AddMarkupContent(44, "<span class=\"dialog-icon-container\" title=\"Property is required\"><i class=\"dialog-icon fas fa-star-of-life\"></i></span>");
        }

        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(45, "\n    ");
        __builder.OpenElement(46, "td");
        __builder.AddAttribute(47, "style", "width:100px;");
        __builder.OpenElement(48, "div");
        __builder.AddAttribute(49, "class", "truncate-type");
        // Shows the database column type with its length, for example "nvarchar(Max)" or
        // "varchar(50)".
        __builder.AddAttribute(50, "title", this.PropertyColumnDataTypeCheck(this.Property));
        __builder.AddAttribute(51, "style", "width:100% !important; ");
        __builder.AddContent(52, this.PropertyColumnDataTypeCheck(this.Property));
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(53, "\n    ");
        __builder.OpenElement(54, "td");
        __builder.OpenElement(55, "div");
        __builder.AddAttribute(56, "class", "truncate-type");
        __builder.AddAttribute(57, "title", this.Property.DataType);
        __builder.AddContent(58, this.Property.DataType);
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(59, "\n    ");
        __builder.OpenElement(60, "td");
        __builder.OpenComponent<DeletePropertyDialog>(61);
        __builder.AddComponentParameter(62, "BaseEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BaseEntityEditModel>(this.BaseEntityModel));
        __builder.AddComponentParameter(63, "Property", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Property>(this.Property));
        __builder.AddComponentParameter(64, "PropertyListUpdated", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => PropertyListUpdated.InvokeAsync())));
        // The delete button gets white text on the selected row so it stays visible against the
        // active background.
        __builder.AddComponentParameter(65, "CssString", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(this.Property == this.SelectedProperty ? "remove-button text-white" : "remove-button"));
        __builder.CloseComponent();
        __builder.CloseElement();
        __builder.CloseElement();
        __builder.AddMarkupContent(66, "\n");
        __builder.OpenComponent<SfContextMenu<MenuItem>>(67);
        // Binds the menu to this row's tr element through its generated id, so each row gets its
        // own menu.
        __builder.AddComponentParameter(68, "Target", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("#" + this.id));
        // The item list is rebuilt on each render, so Move Up and Move Down follow the row's
        // current position after a move.
        __builder.AddComponentParameter(69, "Items", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<MenuItem>>(this.GetMenuItems(this.Property)));
        __builder.AddAttribute(70, "ChildContent", (RenderFragment) ((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<MenuEvents<MenuItem>>(71);
            // OnOpen and OnClose drive isContextMenuOpen, which feeds the row's "active" class.
            __builder2.AddComponentParameter(72, "OnOpen", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<BeforeOpenCloseMenuEventArgs<MenuItem>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<BeforeOpenCloseMenuEventArgs<MenuItem>>(this, () => this.isContextMenuOpen = true)));
            __builder2.AddComponentParameter(73, "OnClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<BeforeOpenCloseMenuEventArgs<MenuItem>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<BeforeOpenCloseMenuEventArgs<MenuItem>>(this, () => this.isContextMenuOpen = false)));
            // Every chosen item is dispatched by its Id in selectedHandler.
            __builder2.AddComponentParameter(74, "ItemSelected", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback<MenuEventArgs<MenuItem>>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<MenuEventArgs<MenuItem>>(this, this.selectedHandler)));
            __builder2.CloseComponent();
        }));
        // Keying the menu by the row id keeps each row's menu instance tied to that row across
        // renders.
        __builder.SetKey(this.id);
        __builder.AddComponentReferenceCapture(75, (object __value) =>
        {
            this.contextMenu = (SfContextMenu<MenuItem>) __value;
        });
        __builder.CloseComponent();
        // The dialog stays in the tree only while the flag is set; ContextDialogClose removes it.
        if (contextDeleteDialog)
        {
            __builder.OpenComponent<PropertyContextDeleteDialog>(76);
            __builder.AddComponentParameter(77, "BaseEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BaseEntityEditModel>(this.BaseEntityModel));
            __builder.AddComponentParameter(78, "Property", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Property>(this.Property));
            __builder.AddComponentParameter(79, "OnDialogClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, ContextDialogClose)));
            // A list change from the context delete dialog is forwarded to the parent.
            __builder.AddComponentParameter(80, "PropertyListUpdated", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => PropertyListUpdated.InvokeAsync())));
            __builder.AddComponentParameter(81, "IsVisible", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(contextDeleteDialog));
            __builder.CloseComponent();
        }
        if (addNewPropertyPopup)
        {
            __builder.OpenComponent<AddNewPropertyDialog>(82);
            __builder.AddComponentParameter(83, "BaseEntity", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<BaseEntityEditModel>(this.BaseEntityModel));
            // Always true here, because the dialog is only rendered while addNewPropertyPopup is
            // set.
            __builder.AddComponentParameter(84, "DialogPopup", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(addNewPropertyPopup));
            __builder.AddComponentParameter(85, "Index", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(newPropertyIndex));
            // Closing resets the flag, which removes the dialog on the next render.
            __builder.AddComponentParameter(86, "DialogClose", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => addNewPropertyPopup = false)));
            __builder.AddComponentParameter(87, "PropertyListUpdated", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => PropertyListUpdated.InvokeAsync())));
            __builder.CloseComponent();
        }
        // "Add From Database" opens the header's "From Database" list for this base entity.
        if (addFromDbPopup)
        {
            __builder.OpenComponent<AddPropertyDialog>(88);
            __builder.AddComponentParameter(89, "BaseEntity", this.BaseEntityModel);
            __builder.AddComponentParameter(90, "FromDatabase", true);
            __builder.AddComponentParameter(91, "DialogClose", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => addFromDbPopup = false));
            __builder.AddComponentParameter(92, "PropertyListUpdated", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => PropertyListUpdated.InvokeAsync()));
            __builder.CloseComponent();
        }
    }

    /// <summary>
    /// Builds the URI layers as ["Properties", property name] and appends an eighth Uri segment if
    /// present. For example, "/a/b/c/d/e/f/g" splits into eight parts ("" first), so "g" is
    /// appended. A Uri with seven or fewer parts adds nothing.
    /// </summary>
    private void SelectProperty(Property prop)
    {
        string layer2 = "";
        // Assigning the parameter locally lets the row render as active straight after the click,
        // before the parent passes a new value.
        SelectedProperty = prop;
        string[] splitUri = !string.IsNullOrEmpty(Uri) ? Uri.Split("/") : new string[0];
        if (splitUri.Count() > 7 && !string.IsNullOrEmpty(splitUri[7]))
        {
            layer2 = splitUri[7];
        }

        var uriInfo = new UriInfo(false, false, UriInfo.UriEntityType.BaseEntity, BaseEntityModel.Name, new List<string>
        {
            "Properties", prop.BaseEntityPropertyName
        });

        if (layer2 != null && layer2.Length > 0)
        {
            uriInfo.Layers.Add(layer2);
        }

        // Neither callback is awaited; the parent is told about the selection first, then the URI
        // service is updated.
        PropertySelected.InvokeAsync(SelectedProperty);
        uriUpdate.InvokeBaseEntityUriUpdate(uriInfo);
    }

    /// <summary>
    /// Returns true only for string or guid properties (case-insensitive) that some
    /// SilverFileUploader property names in its DataStorage. For example, a string "Photo" is
    /// storage if an uploader has DataStorage "Photo". Every other data type returns false without
    /// scanning.
    /// </summary>
    private bool IsDataStorage(Property property)
    {
        if (property.DataType.ToLower() == "string" || property.DataType.ToLower() == "guid")
        {
            var fileUploaders = BaseEntityModel.Properties.Property.Where(p => p.Input?.ControlType == "SilverFileUploader");
            foreach (var item in fileUploaders)
            {
                if (item.DataStorage == property.BaseEntityPropertyName)
                {
                    return true;
                }
            }

            return false;
        }

        return false;
    }

    /// <summary>
    /// Returns the name of the first SilverFileUploader property in the entity, not one matched to
    /// this row, or "" when there is none.
    /// </summary>
    private string FindTargetedFileUploader()
    {
        var resultProp = BaseEntityModel.Properties.Property.FirstOrDefault(property => property.Input != null && property.Input.ControlType == "SilverFileUploader");
        if (resultProp != null)
        {
            return resultProp.BaseEntityPropertyName;
        }

        return "";
    }

    /// <summary>
    /// Returns the first oledbimage property with a Thumbnail input in list order, or "" when there
    /// is none.
    /// </summary>
    private string FindTargetedThumbnail()
    {
        var resultProp = BaseEntityModel.Properties.Property.FirstOrDefault(property => property.DataType == "oledbimage" && property.Input != null && property.Input.ControlType == "Thumbnail");
        if (resultProp != null)
        {
            return resultProp.BaseEntityPropertyName;
        }

        return "";
    }

    /// <summary>
    /// Returns "" for a null property; otherwise the message comes from dataTypeService, checked
    /// against the current Solution from the base component.
    /// </summary>
    private string GetTypeCheck(Property property)
    {
        string value = "";
        if (property != null)
        {
            value = dataTypeService.DataTypeValidation(property, base.Solution);
        }

        return value;
    }

    /// <summary>
    /// Appends the length only for nvarchar, varchar and varbinary. A length of -1 is shown as
    /// "Max", so varbinary with -1 gives "varbinary(Max)" and varchar with 50 gives "varchar(50)".
    /// Any other type, for example "int", is returned unchanged.
    /// </summary>
    private string PropertyColumnDataTypeCheck(Property property)
    {
        var typesWithLength = new string[] { "nvarchar", "varchar", "varbinary" };
        if (property.DbColumnInfo != null)
        {
            if (typesWithLength.Contains(property.DbColumnInfo.DATA_TYPE))
            {
                return $"{property.DbColumnInfo.DATA_TYPE}({((property.DbColumnInfo.CHARACTER_MAXIMUM_LENGTH == -1) ? "Max" : property.DbColumnInfo.CHARACTER_MAXIMUM_LENGTH.ToString())})";
            }
        }

        return property.DbColumnInfo.DATA_TYPE;
    }

    /// <summary>
    /// Move Up is left out at index 0 and Move Down at the last index, which keeps the move methods
    /// inside the list bounds. For a one-item list neither appears. Add and Add From Database are
    /// always offered, and Delete is hidden for properties whose Level is "System".
    /// </summary>
    private List<MenuItem> GetMenuItems(Property property)
    {
        var menuItems = new List<MenuItem>();
        int index = BaseEntityModel.Properties.Property.IndexOf(property);
        if (index != 0)
        {
            menuItems.Add(new MenuItem { Id = "MoveUp", Text = "Move Up" });
        }

        if (index != BaseEntityModel.Properties.Property.Count - 1)
        {
            menuItems.Add(new MenuItem { Id = "MoveDown", Text = "Move Down" });
        }

        menuItems.Add(new MenuItem { Id = "Add", Text = "Add" });
        menuItems.Add(new MenuItem { Id = "AddFromDatabase", Text = "Add From Database" });
        if (property.Level != "System")
        {
            menuItems.Add(new MenuItem { Id = "Delete", Text = "Delete" });
        }

        return menuItems;
    }

    /// <summary>
    /// Ids not listed here are ignored; Delete only raises a flag so the confirmation dialog
    /// renders, rather than removing anything directly.
    /// </summary>
    private void selectedHandler(MenuEventArgs<MenuItem> args)
    {
        switch (args.Item.Id)
        {
            case "MoveUp":
                MoveUpProperty();
                break;
            case "MoveDown":
                MoveDownProperty();
                break;
            case "Add":
                AddProperty();
                break;
            case "AddFromDatabase":
                AddPropertyFromDb();
                break;
            case "Delete":
                contextDeleteDialog = true;
                break;
        }
    }

    /// <summary>
    /// Swaps the row with the one above: from index 3 it is removed and reinserted at 2, pushing
    /// the former item 2 down to 3. The menu never offers this at index 0, where index - 1 would be
    /// -1.
    /// </summary>
    private void MoveUpProperty()
    {
        int index = BaseEntityModel.Properties.Property.IndexOf(Property);
        BaseEntityModel.Properties.Property.RemoveAt(index);
        BaseEntityModel.Properties.Property.Insert(index - 1, Property);
        // Tells the parent the shared list order changed so it can redraw the rows; the call is
        // not awaited.
        PropertyListUpdated.InvokeAsync();
    }

    /// <summary>
    /// After RemoveAt, the item that followed moves into the freed index, so inserting at index + 1
    /// places the row after it. For example, from 2 the row ends at 3. The menu hides this on the
    /// last row, where the insert would fall past the shortened list's end.
    /// </summary>
    private void MoveDownProperty()
    {
        int index = BaseEntityModel.Properties.Property.IndexOf(Property);
        BaseEntityModel.Properties.Property.RemoveAt(index);
        BaseEntityModel.Properties.Property.Insert(index + 1, Property);
        PropertyListUpdated.InvokeAsync();
    }

    /// <summary>
    /// StateHasChanged forces a render so the delete dialog drops out of the tree once the flag is
    /// cleared.
    /// </summary>
    private void ContextDialogClose()
    {
        contextDeleteDialog = false;
        base.StateHasChanged();
    }

    private void AddProperty()
    {
        // The new property goes after this row: its index + 1, passed to the dialog as Index.
        newPropertyIndex = BaseEntityModel.Properties.Property.IndexOf(Property) + 1;
        addNewPropertyPopup = true;
    }

    /// <summary>
    /// Only raises the flag; AddPropertyDialog is rendered with FromDatabase true and resets the
    /// flag through DialogClose.
    /// </summary>
    private void AddPropertyFromDb()
    {
        addFromDbPopup = true;
    }
}
