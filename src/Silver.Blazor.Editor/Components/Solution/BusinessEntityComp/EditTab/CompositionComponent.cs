/*
 * Shows the base entities that make up one business entity as a table, and edits them in a modal
 * dialog. Each edit works on a working entity, SBBE: either a clone of a row or a fresh entity
 * from InitiateNewBaseEntity. The dialog and the property popup exist only while SBBE is set. Save
 * either appends the new entity and opens the properties popup, or copies the dialog's values back
 * onto the existing entry. The edit path, Delete and the popup's close all end in ApplyChange,
 * which recomputes Composition, pushes the entity to the editor service, marks the solution
 * pending and resets all dialog fields.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.ExtendedServices;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using BaseEntity = Silver.Models.EditModel.BusinessEntity.BaseEntity;
using Property = Silver.Models.EditModel.BusinessEntity.Property;
using EditModelProperty = Silver.Models.EditModel.Property;
using Label = Silver.Models.EditModel.BusinessEntity.Label;
using SfPopups = Syncfusion.Blazor.Popups;
using SfDropDowns = Syncfusion.Blazor.DropDowns;
using SfSplitButtons = Syncfusion.Blazor.SplitButtons;
using SfInputs = Syncfusion.Blazor.Inputs;
using Silver.Services.EditorServices;
using Silver.Configuration;


namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab
{
    public class CompositionComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Base entities of the whole solution, reloaded in OnParametersSet. They feed the dialog
        /// dropdown and are matched by name in SelectEntity.
        /// </summary>
        private List<BaseEntityEditModel> baseEntityEditModels;
        /// <summary>
        /// Current dropdown choice. It stays null until the user picks one or SelectEntity finds an
        /// entry with the same name. Save reads it for the name of the entry.
        /// </summary>
        private BaseEntityEditModel selectedBaseEntityEditModel;
        /// <summary>
        /// Set true only after Save adds a new entity, and passed to AvailablePropertiesComponent
        /// as IsVisible. HandlePropDialogClose then overwrites it with the value the popup reports.
        /// </summary>
        private bool showAvailableProperties = false;
        /// <summary>
        /// True when the business entity's security blocks Create, Retrieve or Delete. The dialog
        /// footer then shows a button that leads to the security page.
        /// </summary>
        private bool showSecurityIcon = false;


        [Inject]
        private NavigationManager navManager{ get; set; }
        [Inject]
        private ISilverJsHandler jsHandler { get; set; }
        [Inject]
        private IEditorService editorService{ get; set; }
        [Inject]
        private IBaseEntityEditService baseEntityEditService { get; set; }

        [Inject]
        private IBusinessEntityEditService businessEntityEditService { get; set; }

        [Inject]
        private IEditorAppState appState { get; set; }



        /// <summary>
        /// Working entity for the dialog; while it is non-null the dialog is rendered. For an edit
        /// it is a clone, so the table row changes only on Save. For an add, this very instance is
        /// appended to BSE.BaseEntity.
        /// </summary>
        private BaseEntity SBBE { get; set; }

        /// <summary>
        /// Supplied by an ancestor under the name "BusinessEntity". BuildRenderTree enumerates
        /// BSE.BaseEntity without a null check, so a value must be present before the first render.
        /// </summary>
        [CascadingParameter (Name = "BusinessEntity")]
        public BusinessEntityEditModel BSE { get; set; }

        /// <summary>
        /// Base-entity property chosen for the synced mapping. Once it is set, the base-entity
        /// dropdown is disabled.
        /// </summary>
        public EditModelProperty Property { get; set; }

        /// <summary>
        /// Name of the business-entity property that the chosen base-entity property maps to. Save
        /// stores it both as SynchMasterPropertyName and as the label text.
        /// </summary>
        public string SyncedProperty { get; set; }

        /// <summary>
        /// Sequence numbers are literal constants so that Blazor's diff can match frames across
        /// renders. The row, dialog-content and footer helpers each use their own number ranges
        /// (30–52, 60–188, 200–213).
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "button");
            builder.AddAttribute(1, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, InitiateNewBaseEntity));
            builder.AddAttribute(2, "class", "btn btn-primary");
            builder.AddMarkupContent(3, "<i class=\"fas fa-plus\"></i> Add BaseEntity");
            builder.CloseElement();

            builder.OpenElement(4, "table");
            builder.AddAttribute(5, "class", "table table-sm table-responsive w-100");
            builder.AddMarkupContent(6, "<thead><tr><th align=\"center\">Name</th><th align=\"center\">AddNewMode</th><th align=\"center\">DeleteMode</th><th></th><th></th></tr></thead>");
            builder.OpenElement(7, "tbody");
            // Rows appear in collection order and are not sorted by CrudPosition. Each row reuses
            // the same sequence range, which Blazor allows inside a loop.
            foreach (var baseEntity in BSE.BaseEntity)
            {
                RenderBaseEntityRow(builder, baseEntity);
            }
            builder.CloseElement();
            builder.CloseElement();

            // The dialog and the properties popup appear only while a working entity exists.
            // Clearing SBBE removes both from the tree.
            if (SBBE != null)
            {
                builder.OpenComponent<SfPopups.SfDialog>(8);
                builder.AddAttribute(9, "IsModal", true);
                builder.AddAttribute(10, "ShowCloseIcon", true);
                builder.AddAttribute(11, "Width", "490px");
                builder.AddAttribute(12, "ChildContent", (RenderFragment)(dialogBuilder =>
                {
                    dialogBuilder.OpenComponent<SfPopups.DialogTemplates>(13);
                    dialogBuilder.AddAttribute(14, "Content", (RenderFragment)RenderDialogContent);
                    dialogBuilder.AddAttribute(15, "FooterTemplate", (RenderFragment)RenderDialogFooter);
                    dialogBuilder.CloseComponent();

                    dialogBuilder.OpenComponent<SfPopups.DialogEvents>(16);
                    // Closing through the X icon runs HandleSBBEDialogClose, which discards the
                    // working copy and every dialog choice without saving.
                    dialogBuilder.AddAttribute(17, "OnClose", EventCallback.Factory.Create<SfPopups.BeforeCloseEventArgs>(this, HandleSBBEDialogClose));
                    dialogBuilder.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<AvailablePropertiesComponent>(18);
                builder.AddAttribute(19, "IsVisible", showAvailableProperties);
                builder.AddAttribute(20, "CloseDialog", EventCallback.Factory.Create<bool>(this, HandlePropDialogClose));
                // After an add, this is the same instance that Save appended, so the popup works
                // directly on the business entity's new entry.
                builder.AddAttribute(21, "BusinessEntitybaseEntity", SBBE);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Renders one table row with the entry's name and its two modes, an edit button and either
        /// a delete button or a lock.
        /// </summary>
        private void RenderBaseEntityRow(RenderTreeBuilder builder, BaseEntity baseEntity)
        {
            builder.OpenElement(30, "tr");

            builder.OpenElement(31, "td");
            builder.AddAttribute(32, "align", "center");
            builder.AddContent(33, baseEntity.Name);
            builder.CloseElement();

            builder.OpenElement(34, "td");
            builder.AddAttribute(35, "align", "center");
            builder.AddContent(36, baseEntity.AddNewMode);
            builder.CloseElement();

            builder.OpenElement(37, "td");
            builder.AddAttribute(38, "align", "center");
            builder.AddContent(39, baseEntity.DeleteMode);
            builder.CloseElement();

            builder.OpenElement(40, "td");
            builder.AddAttribute(41, "align", "center");
            builder.OpenElement(42, "button");
            builder.AddAttribute(43, "class", "btn");
            // The lambda captures this row's baseEntity, so each edit button opens its own entry.
            builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectEntity(baseEntity)));
            builder.AddMarkupContent(45, "<i class=\"fas fa-edit text-primary\"></i>");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(46, "td");
            builder.AddAttribute(47, "align", "center");
            // Main entries get a disabled lock instead of a delete button. Delete is therefore
            // never wired to a Main entry from this table.
            if (baseEntity.Behaviour == "Main")
            {
                builder.AddMarkupContent(48, "<button class=\"btn\" disabled title=\"Main BaseEntity cannot be removed from the BusinessEntity\\uydsz\"><i class=\"fas fa-lock\"></i></button>");
            }
            else
            {
                builder.OpenElement(49, "button");
                builder.AddAttribute(50, "class", "btn");
                builder.AddAttribute(51, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Delete(baseEntity)));
                builder.AddMarkupContent(52, "<i class=\"fas fa-trash-alt text-danger\"></i>");
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Reads SBBE without a null check. This is valid because it is reached only through the
        /// dialog, which BuildRenderTree renders only while SBBE is set.
        /// </summary>
        private void RenderDialogContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(60, "div");
            builder.AddAttribute(61, "class", "p-2");

            builder.OpenElement(62, "div");
            builder.AddAttribute(63, "class", "row mx-0 my-1");
            builder.AddMarkupContent(64, "<label class=\"col-12 col-lg-4\">BaseEntity</label>");
            builder.OpenElement(65, "div");
            builder.AddAttribute(66, "class", "col-12 col-lg-8");
            builder.OpenComponent<SfDropDowns.SfDropDownList<BaseEntityEditModel, BaseEntityEditModel>>(67);
            // The base-entity choice is locked for Main entries and as soon as a mapping exists.
            // For example, editing a synced entry whose mapping SelectEntity restored leaves
            // Property non-null, so the dropdown is disabled and the base entity can't be swapped
            // from under its mapping.
            builder.AddAttribute(68, "Enabled", SBBE.Behaviour != "Main" && Property == null && SyncedProperty == null);
            builder.AddAttribute(69, "DataSource", baseEntityEditModels);
            builder.AddAttribute(70, "Value", selectedBaseEntityEditModel);
            // Selecting an item only updates the field. The synced rows below then appear on the
            // re-render that the EventCallback triggers.
            builder.AddAttribute(71, "ValueChanged", EventCallback.Factory.Create<BaseEntityEditModel>(this, value => { selectedBaseEntityEditModel = value; }));
            builder.AddAttribute(72, "ValueExpression", (Expression<Func<BaseEntityEditModel>>)(() => selectedBaseEntityEditModel));
            builder.AddAttribute(73, "ChildContent", (RenderFragment)(listBuilder =>
            {
                listBuilder.OpenComponent<SfDropDowns.DropDownListFieldSettings>(74);
                // Items are identified and displayed by Name, the same key SelectEntity and
                // MatchingBaseEntity use.
                listBuilder.AddAttribute(75, "Text", "Name");
                listBuilder.AddAttribute(76, "Value", "Name");
                listBuilder.CloseComponent();

                listBuilder.OpenComponent<SfDropDowns.DropDownListTemplates<BaseEntityEditModel>>(77);
                listBuilder.AddAttribute(78, "ItemTemplate", (RenderFragment<BaseEntityEditModel>)(item => itemBuilder =>
                {
                    itemBuilder.OpenElement(79, "span");
                    itemBuilder.AddAttribute(80, "class", "mr-1");
                    itemBuilder.AddContent(81, item.Name);
                    itemBuilder.CloseElement();
                    itemBuilder.OpenElement(82, "span");
                    itemBuilder.AddContent(83, "(Domain ");
                    itemBuilder.AddContent(84, item.Domain.GetDomainType());
                    itemBuilder.AddContent(85, ")");
                    itemBuilder.CloseElement();
                }));
                listBuilder.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            // The mapping rows appear only for Synched entities once a base entity is chosen,
            // because their data source is that entity's property list.
            if (selectedBaseEntityEditModel != null && SBBE.Behaviour == "Synched")
            {
                builder.OpenElement(86, "div");
                builder.AddAttribute(87, "class", "row mx-0 my-1");
                builder.AddMarkupContent(88, "<label class=\"col-12 col-lg-4\">Synced property</label>");
                builder.OpenElement(89, "div");
                builder.AddAttribute(90, "class", "col-12 col-lg-8");
                builder.OpenComponent<BusinessEntityPropertyDropDown>(91);
                builder.AddAttribute(92, "BusinessEntity", BSE);
                builder.AddAttribute(93, "Value", SyncedProperty);
                builder.AddAttribute(94, "ValueChanged", new Action<string>(value => SyncedProperty = value));
                builder.CloseComponent();
                builder.CloseElement();
                builder.OpenElement(95, "div");
                // Echoes the current synced property name as plain text next to its picker.
                builder.AddContent(96, SyncedProperty);
                builder.CloseElement();
                builder.CloseElement();

                builder.OpenElement(97, "div");
                builder.AddAttribute(98, "class", "row mx-0 my-1");
                builder.AddMarkupContent(99, "<label class=\"col-12 col-lg-4\">BaseEntity Property</label>");
                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "col-12 col-lg-8");
                builder.OpenComponent<SfDropDowns.SfDropDownList<EditModelProperty, EditModelProperty>>(102);
                // Choices are the properties of the base entity picked above, so changing that
                // choice changes this list.
                builder.AddAttribute(103, "DataSource", selectedBaseEntityEditModel.Properties.Property);
                builder.AddAttribute(104, "Value", Property);
                builder.AddAttribute(105, "ValueChanged", EventCallback.Factory.Create<EditModelProperty>(this, value => { Property = value; }));
                builder.AddAttribute(106, "ValueExpression", (Expression<Func<EditModelProperty>>)(() => Property));
                builder.AddAttribute(107, "ChildContent", (RenderFragment)(listBuilder =>
                {
                    listBuilder.OpenComponent<SfDropDowns.DropDownListFieldSettings>(108);
                    listBuilder.AddAttribute(109, "Text", "BaseEntityPropertyName");
                    listBuilder.AddAttribute(110, "Value", "BaseEntityPropertyName");
                    listBuilder.CloseComponent();

                    listBuilder.OpenComponent<SfDropDowns.DropDownListTemplates<EditModelProperty>>(111);
                    listBuilder.AddAttribute(112, "ItemTemplate", (RenderFragment<EditModelProperty>)(item => itemBuilder =>
                    {
                        // Primary-key properties get a key icon before their name.
                        if (item.PrimaryKey)
                        {
                            itemBuilder.AddMarkupContent(113, "<span><i class=\"fas fa-key\"></i></span>");
                        }
                        itemBuilder.OpenElement(114, "span");
                        itemBuilder.AddAttribute(115, "class", "mr-1");
                        itemBuilder.AddContent(116, item.BaseEntityPropertyName);
                        itemBuilder.CloseElement();
                        itemBuilder.OpenElement(117, "span");
                        itemBuilder.AddContent(118, "(");
                        itemBuilder.AddContent(119, item.DataType);
                        itemBuilder.AddContent(120, ")");
                        itemBuilder.CloseElement();
                    }));
                    listBuilder.CloseComponent();
                }));
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(121, "div");
            builder.AddAttribute(122, "class", "row mx-0 my-1");
            builder.AddMarkupContent(123, "<label class=\"col-12 col-lg-4\">Behaviour</label>");
            builder.OpenElement(124, "div");
            builder.AddAttribute(125, "class", "col-12 col-lg-8");
            builder.OpenElement(126, "div");
            // Behaviour is shown read-only; no control in this dialog changes it.
            builder.AddContent(127, SBBE.Behaviour);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(128, "div");
            builder.AddAttribute(129, "class", "row mx-0 my-1");
            builder.AddMarkupContent(130, "<label class=\"col-12 col-lg-4\">Add New Mode</label>");
            builder.OpenElement(131, "div");
            builder.AddAttribute(132, "class", "col-12 col-lg-8");
            builder.OpenComponent<SfSplitButtons.SfButtonGroup>(133);
            builder.AddAttribute(134, "Mode", SfSplitButtons.SelectionMode.Single);
            builder.AddAttribute(135, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                // The base sequence numbers step by 6 (136, 142, 148, 154) because
                // RenderModeButton uses sequence through sequence+5.
                RenderModeButton(groupBuilder, 136, "None", false, SBBE.AddNewMode == "None", x => SelectAddEditMode(x, "None"));
                // A null Security makes these comparisons false, so every button is enabled.
                // "Both" is disabled when either Create or Retrieve is blocked.
                RenderModeButton(groupBuilder, 142, "Create", BSE.Security?.Create == "Block", SBBE.AddNewMode == "Create", x => SelectAddEditMode(x, "Create"));
                RenderModeButton(groupBuilder, 148, "Retrieve", BSE.Security?.Retrieve == "Block", SBBE.AddNewMode == "Retrieve", x => SelectAddEditMode(x, "Retrieve"));
                RenderModeButton(groupBuilder, 154, "Both", BSE.Security?.Create == "Block" || BSE.Security?.Retrieve == "Block", SBBE.AddNewMode == "Both", x => SelectAddEditMode(x, "Both"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(160, "div");
            builder.AddAttribute(161, "class", "row mx-0 my-1");
            builder.AddMarkupContent(162, "<label class=\"col-12 col-lg-4\">Delete Mode</label>");
            builder.OpenElement(163, "div");
            builder.AddAttribute(164, "class", "col-12 col-lg-8");
            builder.OpenComponent<SfSplitButtons.SfButtonGroup>(165);
            builder.AddAttribute(166, "Mode", SfSplitButtons.SelectionMode.Single);
            builder.AddAttribute(167, "ChildContent", (RenderFragment)(groupBuilder =>
            {
                // Delete mode offers only None or Delete. Delete is disabled when security blocks
                // deletes.
                RenderModeButton(groupBuilder, 168, "None", false, SBBE.DeleteMode == "None", x => SelectDeleteMode(x, "None"));
                RenderModeButton(groupBuilder, 174, "Delete", BSE.Security?.Delete == "Block", SBBE.DeleteMode == "Delete", x => SelectDeleteMode(x, "Delete"));
            }));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(180, "div");
            builder.AddAttribute(181, "class", "row mx-0 my-1");
            builder.AddMarkupContent(182, "<label class=\"col-12 col-lg-4\">Crud Position</label>");
            builder.OpenElement(183, "div");
            builder.AddAttribute(184, "class", "col-12 col-lg-8");
            builder.OpenComponent<SfInputs.SfNumericTextBox<int>>(185);
            builder.AddAttribute(186, "Value", SBBE.CrudPosition);
            // Writes straight into the working copy. For an edit it reaches the real entry only
            // through Save.
            builder.AddAttribute(187, "ValueChanged", EventCallback.Factory.Create<int>(this, value => { SBBE.CrudPosition = value; }));
            builder.AddAttribute(188, "ValueExpression", (Expression<Func<int>>)(() => SBBE.CrudPosition));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }

        /// <summary>
        /// Emits one group button using six sequence numbers. For example, with sequence 142 the
        /// component is 142, Disabled 143, SelectedChanged 144, Selected 145, ChildContent 146 and
        /// the text 147. Disabled is added only when true, so the attribute is simply absent
        /// otherwise.
        /// </summary>
        private void RenderModeButton(RenderTreeBuilder builder, int sequence, string text, bool disabled, bool selected, Action<bool> selectedChanged)
        {
            builder.OpenComponent<SfSplitButtons.ButtonGroupButton>(sequence);
            if (disabled)
            {
                builder.AddAttribute(sequence + 1, "Disabled", true);
            }
            // The handler receives the new selected state. The Select handlers ignore false, so
            // deselecting never clears a mode.
            builder.AddAttribute(sequence + 2, "SelectedChanged", EventCallback.Factory.Create<bool>(this, selectedChanged));
            builder.AddAttribute(sequence + 3, "Selected", selected);
            builder.AddAttribute(sequence + 4, "ChildContent", (RenderFragment)(contentBuilder => contentBuilder.AddContent(sequence + 5, text)));
            builder.CloseComponent();
        }

        /// <summary>
        /// Footer with an optional security shortcut and the save button, laid out with flex so the
        /// save button is pushed to the right.
        /// </summary>
        private void RenderDialogFooter(RenderTreeBuilder builder)
        {
            if (SBBE != null)
            {
                builder.OpenElement(200, "div");
                builder.AddAttribute(201, "class", "d-flex");

                if (showSecurityIcon)
                {
                    builder.OpenElement(202, "div");
                    builder.AddAttribute(203, "class");
                    builder.OpenElement(204, "button");
                    builder.AddAttribute(205, "class", "btn btn-sm");
                    builder.AddAttribute(206, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NavigateToSecurity));
                    builder.AddAttribute(207, "title", "Navigate to security");
                    builder.AddMarkupContent(208, "<i class=\"fas fa-eye text-warning\"></i>");
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(209, "button");
                builder.AddAttribute(210, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, Save));
                builder.AddAttribute(211, "class", "e-control e-btn e-primary ms-auto");
                builder.AddAttribute(212, "data-ripple", "true");
                // The label follows MatchingBaseEntity. For a new entry with no name, picking a
                // base entity that is already in the table turns it into "Apply Change", and Save
                // then edits that existing entry.
                builder.AddContent(213, MatchingBaseEntity() != null ? "Apply Change" : "Add BaseEntity");
                builder.CloseElement();

                builder.CloseElement();
            }
        }

        /// <summary>
        /// The list of base entities is reloaded on every parameter set. The security flag follows
        /// the current entity.
        /// </summary>
        protected override void OnParametersSet()
        {
            // Solution comes from the base class. The list is rebuilt on every parameter set, so
            // new base entities in the solution appear in the dropdown.
            baseEntityEditModels = baseEntityEditService.GetBaseEntityList(Solution);

            //Set WarningIcon Icon for security
            showSecurityIcon = BSE != null && (BSE.Security?.Create == "Block" || BSE.Security?.Retrieve == "Block" || BSE.Security?.Delete == "Block");
        }

        private void SelectEntity(BaseEntity be)
        {
            // Edits go to a clone so that the table row stays unchanged until Save copies the
            // values back. The clone gets its own new ChangeTracker.
            SBBE = be.Clone();
            SBBE.AttachTracker(new ChangeTracker(), true);

            // Matched by name; when nothing matches, the synced rows stay hidden and the mapping
            // fields stay null.
            selectedBaseEntityEditModel = baseEntityEditModels.FirstOrDefault(x => x.Name == SBBE.Name);

            if (selectedBaseEntityEditModel != null && SBBE.Behaviour == "Synched")
            {
                // Both names come from the first property that has a mapping. For example, a
                // property with BaseEntityPropertyName "X" and SynchMasterPropertyName "Y" gives
                // Property = the edit-model property named "X" and SyncedProperty = "Y".
                var pKeyName = SBBE.Property.FirstOrDefault(x => x.SynchMasterPropertyName != null)?.BaseEntityPropertyName;
                var syncedName = SBBE.Property.FirstOrDefault(x => x.SynchMasterPropertyName != null)?.SynchMasterPropertyName;

                if (!string.IsNullOrEmpty(pKeyName))
                {
                    // Stays null if the solution's base entity has no property with that name.
                    Property = selectedBaseEntityEditModel.Properties.Property.FirstOrDefault(p => p.BaseEntityPropertyName == pKeyName);
                }

                if (!string.IsNullOrEmpty(syncedName) && BSE != null)
                {
                    SyncedProperty = syncedName;
                }
            }
        }

        /// <summary>
        /// Button-group callback: on selection it records the add-new mode on the working copy.
        /// </summary>
        private void SelectAddEditMode(bool isSelected, string addEditMode)
        {
            if (isSelected)
            {
                SBBE.AddNewMode = addEditMode;
            }
        }

        /// <summary>
        /// Same pattern as SelectAddEditMode, for the delete mode.
        /// </summary>
        private void SelectDeleteMode(bool isSelected, string deleteMode)
        {
            if (isSelected)
            {
                SBBE.DeleteMode = deleteMode;
            }
        }

        /// <summary>
        /// Same pattern as the other Select handlers, for the Behaviour field.
        /// </summary>
        private void SelectBehaviour(bool isSelected, string behaviour)
        {
           
            if (isSelected)
            {
                SBBE.Behaviour = behaviour;
            }
        }

        /// <summary>
        /// The entity's base entity named like the edited entry, for a new entry like the chosen
        /// base entity; null when there is none.
        /// </summary>
        private BaseEntity MatchingBaseEntity() =>
            BSE.BaseEntity.FirstOrDefault(x => x.Name == (SBBE.Name ?? selectedBaseEntityEditModel?.Name));

        /// <summary>
        /// If MatchingBaseEntity finds none, this is an add. Otherwise the edited copy's fields are
        /// written back onto the existing instance.
        /// </summary>
        private void Save()
        {
            // Looks up the entry by the copy's name, or for an unnamed new entry by the dropdown
            // choice.
            var be = MatchingBaseEntity();
            if (be == null)
            {
                // For a new synched entity, the name and domain come from the dropdown choice, and
                // the only property is the one mapping between the base entity property and the
                // synced property. Until both a base entity and its property are chosen, nothing is
                // added and the dialog stays open.
                if(SBBE.Behaviour == "Synched")
                {
                    if (selectedBaseEntityEditModel == null || Property == null)
                    {
                        return;
                    }
                    // The domain is stored as the string that GetDomainType returns, matching what
                    // the dropdown shows.
                    SBBE.Name = selectedBaseEntityEditModel.Name;
                    SBBE.Domain = selectedBaseEntityEditModel.Domain.GetDomainType();
                    // Any properties the new entity had are replaced by the single mapping
                    // property.
                    SBBE.Property = new System.Collections.ObjectModel.ObservableCollection<Property>();

                    SBBE.Property.Add(new Property()
                    {
                        BaseEntityPropertyName = Property.BaseEntityPropertyName,
                        SynchMasterPropertyName = SyncedProperty,
                        Label = new Label() { LabelText = SyncedProperty }
                    });
                }

                // SBBE is not cleared here, so the dialog stays and the properties popup opens.
                // ApplyChange runs only when that popup closes, through HandlePropDialogClose.
                BSE.BaseEntity.Add(SBBE);
                showAvailableProperties = true;
            }
            else
            {
                // A name chosen in the dropdown wins; otherwise the entry keeps the copy's name.
                be.Name = selectedBaseEntityEditModel?.Name ?? SBBE.Name;
                be.CrudPosition = SBBE.CrudPosition;
                be.AddNewMode = SBBE.AddNewMode;
                // A new entry that picks the Main base entity leaves it Main.
                be.Behaviour = be.Behaviour == "Main" ? be.Behaviour : SBBE.Behaviour;
                be.DeleteMode= SBBE.DeleteMode;

                // The mapping is touched only when a base-entity property has been chosen.
                if (Property != null)
                {
                    //ReMap if changed
                    if (be.Property.Any(x => x.SynchMasterPropertyName != null) && be.Property.Any(x => x.SynchMasterPropertyName != SyncedProperty))
                    {
                        // Only the first mapped property is cleared. The second Any also counts
                        // unmapped properties. For example, with A mapped to "Id", B unmapped and
                        // SyncedProperty "Id", B makes the test true, so A's mapping is cleared
                        // before the chosen property is set below.
                        be.Property.First(x => x.SynchMasterPropertyName != null).SynchMasterPropertyName = null;
                    }

                    //Update current.
                    var prop = be.Property.FirstOrDefault(p => p.BaseEntityPropertyName == Property.BaseEntityPropertyName);
                    // If the entry has no property with the chosen name, no mapping is written.
                    if (prop != null)
                    {
                        prop.BaseEntityPropertyName = Property.BaseEntityPropertyName;
                        prop.SynchMasterPropertyName = SyncedProperty;
                        // Assumes the property has a Label; the label text mirrors the synced
                        // name.
                        prop.Label.LabelText = SyncedProperty;
                    }
                }


                // Clearing SBBE closes the dialog on the next render. ApplyChange clears it again
                // together with the other fields.
                SBBE = null;
                appState.InvokeBSEBaseEntityUpdated();
                ApplyChange();
            }
        }

        private void InitiateNewBaseEntity()
        {
            // New entries start as Synched with Create mode and an empty property list.
            // CrudPosition equals the current count, for example 2 when the table has two entries.
            // Name stays null, so MatchingBaseEntity falls back to the dropdown choice.
            SBBE = new BaseEntity() 
            {
                AddNewMode = "Create",
                Behaviour = "Synched",
                CrudPosition = BSE.BaseEntity.Count,
                Version = ConfigurationMaintenance.EntityVersion(),
                Property = new System.Collections.ObjectModel.ObservableCollection<Property>()
            };
        }

        private async Task Delete(BaseEntity be)
        {
            // Waits for a browser confirmation; declining leaves the entity untouched.
            var confirm = await jsHandler.Confirm("This change is irreversible, do you want to continue?");
            if (confirm)
            {
                BSE.BaseEntity.Remove(be);
                appState.InvokeBSEBaseEntityUpdated();
                ApplyChange();
            }
        }

        private void ApplyChange()
        {
            // For example, 2 entries give "SynchedEntity", while 1 or 0 give "SingleEntity".
            BSE.Composition = BSE.BaseEntity.Count > 1 ? "SynchedEntity" : "SingleEntity";
            // Pushes the edited business entity to the editor service, marks the solution as
            // pending, then resets the dialog state.
            editorService.ApplyChange(Solution, BSE);
            appState.AddPendingSolution(Solution);
            ClearMemory();
        }

        /// <summary>
        /// Runs when the properties popup closes after an add. It applies the whole change, and
        /// ClearMemory then removes both the dialog and the popup.
        /// </summary>
        private void HandlePropDialogClose(bool value)
        {
            showAvailableProperties = value;
            ApplyChange();
        }

        private void HandleSBBEDialogClose() 
        { 
            // Discards the working copy and all choices; nothing is written to BSE.
            ClearMemory(); 
        }

        /// <summary>
        /// Resets every dialog field, so the next edit or add starts clean. showAvailableProperties
        /// is not touched here.
        /// </summary>
        private void ClearMemory()
        {
            selectedBaseEntityEditModel = null;
            SBBE = null;
            Property = null;
            SyncedProperty = null;
        }

        private void NavigateToSecurity() 
        {
            // Discards the open dialog, then does a forced full page load of the business entity's
            // security page, built from the solution ID and BSE.Name.
            HandleSBBEDialogClose();
            navManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/BusinessEntities/{BSE.Name}/Security", true);
        }

        /// <summary>
        /// Returns the properties that the business-entity service gives for BSE.
        /// </summary>
        private List<Property> GetDataSource()
        {
            return businessEntityEditService.GetBaseEntity(BSE);
        }

    }
}
