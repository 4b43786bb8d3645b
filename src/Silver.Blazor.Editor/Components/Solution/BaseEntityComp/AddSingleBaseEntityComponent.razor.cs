/*
 * Renders a form for picking a table from an OLE DB database schema, read through
 * Identifier.ConnectionString, and creating a base entity from it. On each parameter set, the
 * existing base entities of Solution are loaded, and tables already used as an entity's data table
 * are left out of the combo box. The name box and create button appear only once a table is
 * selected. The button validates the name, which must be non-empty and not already used by an
 * entity, and only then asks the edit service to create the entity. Two validation fields carry
 * the result into the render tree as a CSS class and a message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Newtonsoft.Json;
using Silver.Blazor.Editor.Services;
using Silver.Models;
using Silver.Models.EditModel;
using Silver.Services;
using Silver.Services.EditorServices;
using Syncfusion.Blazor.DropDowns;
using Syncfusion.Blazor.Inputs;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
    {
        public class AddSingleBaseEntityComponent : SilverSolutionComponentBase
        {
            [Inject] IToastService toastService { get; set; }
            [Inject] IDomainService domainService { get; set; }
            [Inject] IEditorService editorService { get; set; }
            [Inject] IBaseEntityEditService baseEES { get; set; }
            [Inject] IControllerService controllerService { get; set; }
            [Inject] ISolutionService solutionService { get; set; }
            [Parameter] public OleDBEditModel Identifier { get; set; }
            /// <summary>
            /// Starts as an empty list so the combo box has a data source before GetTableNames
            /// fills it.
            /// </summary>
            List<DbTableInfo> TableNames { get; set; } = new List<DbTableInfo>();
            public string BaseEntityName { get; set; }
            public List<BaseEntityEditModel> BaseEntityEditModelList { get; set; }
            /// <summary>
            /// These two fields are set only by ValidateBaseEntityName, and the render tree reads
            /// both.
            /// </summary>
            bool invalidBaseEntityName;
            string baseEntityNameError;
            protected override void BuildRenderTree(RenderTreeBuilder builder)
            {
                // Nothing renders until an OLE DB identifier is supplied.
                if(Identifier != null)
                {
                    builder.OpenElement(0, "div");
                    builder.AddAttribute(1, "class", "form-group");
                    builder.AddMarkupContent(2, "<label>Select Table</label>\n        ");
                    builder.OpenComponent<SfComboBox<string, DbTableInfo>>(3);
                    builder.AddComponentParameter(4, "DataSource", TableNames);
                    // Value, ValueChanged and ValueExpression together bind the combo box two-way
                    // to SelectedTable.
                    builder.AddComponentParameter(5, "Value", SelectedTable);
                    builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => SelectedTable = value));
                    builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<string>>)(() => SelectedTable));
                    builder.AddAttribute(8, "ChildContent", (RenderFragment)(childBuilder =>
                    {
                        childBuilder.OpenComponent<ComboBoxEvents<string, DbTableInfo>>(9);
                        // Choosing a table copies the selected item's name into BaseEntityName, so the
                        // name box starts with the table name and the user can then edit it.
                        childBuilder.AddComponentParameter(10, "OnValueSelect", EventCallback.Factory.Create<SelectEventArgs<DbTableInfo>>(this, (SelectEventArgs<DbTableInfo> x) => BaseEntityName = x.ItemData.TABLE_NAME));
                        childBuilder.CloseComponent();
                    }));
                    builder.CloseComponent();
                    builder.CloseElement();
                    // The name box and create button stay hidden until the combo box holds a
                    // value.
                    if(SelectedTable != null)
                    {
                        builder.OpenElement(11, "div");
                        builder.AddAttribute(12, "class", "form-group");
                        builder.AddMarkupContent(13, "<label for=\"BaseEntityNameTextbox\">Base Entity Name</label>\n            ");
                        builder.OpenComponent<SfTextBox>(14);
                        builder.AddComponentParameter(15, "ID", "BaseEntityNameTextbox");
                        // invalidBaseEntityName starts false, so the box shows e-success until a
                        // validation fails.
                        builder.AddComponentParameter(16, "CssClass", invalidBaseEntityName ? "e-error" : "e-success");
                        builder.AddComponentParameter(17, "Placeholder", "BaseEntity");
                        // ValueChange reruns validation on edits, so the error state follows the
                        // text, while ValueChanged below stores the text itself.
                        builder.AddComponentParameter(18, "ValueChange", EventCallback.Factory.Create<ChangedEventArgs>(this, ValidateBaseEntityName));
                        builder.AddComponentParameter(19, "Value", BaseEntityName);
                        builder.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => BaseEntityName = value));
                        builder.AddComponentParameter(21, "ValueExpression", (Expression<Func<string>>)(() => BaseEntityName));
                        builder.CloseComponent();
                        builder.AddMarkupContent(22, "\n\n            ");
                        builder.OpenElement(23, "div");
                        // The Bootstrap invalid-feedback div is hidden unless d-block is added, so
                        // stale error text stays out of view once the name is valid.
                        builder.AddAttribute(24, "class", "invalid-feedback " + (invalidBaseEntityName ? "d-block" : ""));
                        builder.AddContent(25, baseEntityNameError);
                        builder.CloseElement();
                        builder.CloseElement();
                        builder.OpenElement(26, "button");
                        builder.AddAttribute(27, "class", "btn btn-primary");
                        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ValidateAndCreateBaseEntity));
                        builder.AddContent(29, "Create Base Entity");
                        builder.CloseElement();
                    }
                }
            }
            protected override void OnParametersSet()
            {
                // The entity list must be loaded before GetTableNames, because that method filters
                // tables against it.
                BaseEntityEditModelList = baseEES.GetBaseEntityList(Solution);
                GetTableNames();
            }
            public string SelectedTable { get; set; }
            void GetTableNames()
            {
                if(Identifier != null)
                {
                    // The schema is read again on every parameter set.
                    List<DbTableInfo> tables = domainService.GetOledbDataBaseTableSchema(Identifier.ConnectionString);

                    // A new list is built each time, so earlier results never linger.
                    TableNames = new List<DbTableInfo>();
                    foreach (DbTableInfo table in tables)
                    {
                        // Example: tables A, B and C with an existing entity whose DataTableName
                        // is B leave A and C in the combo box. The match is exact string equality.
                        if(!BaseEntityEditModelList.Any(x=>x.Domain.OleDB.DataTableName == table.TABLE_NAME))
                        TableNames.Add(table);

                    }
                }
            }
            void ValidateAndCreateBaseEntity()
            {
                // Validation runs again on click because the name may come only from the table
                // selection, with no edit that triggered ValueChange.
                ValidateBaseEntityName();
                if(!invalidBaseEntityName)
                {
                    CreateBaseEntity();
                }
            }
            void ValidateBaseEntityName()
            {
                // A null or empty name fails as required. The duplicate check is skipped in that
                // case.
                if(BaseEntityName == null || BaseEntityName.Length == 0)
                {
                    baseEntityNameError = "BaseEntityName is Required";
                    invalidBaseEntityName = true;
                }
                else if (BaseEntityEditModelList.Any(x => x.Name == BaseEntityName))
                {
                    invalidBaseEntityName = true;
                    baseEntityNameError = "Base Entity already exists!";
                }
                else
                    invalidBaseEntityName = false;

            }
            /// <summary>
            /// BaseEntityEditModelList is refreshed here, so a second click with the same name is
            /// seen as a duplicate.
            /// </summary>
            void CreateBaseEntity()
            {
                // Both the identifier and the connection string come from the Identifier
                // parameter, alongside the chosen table and name.
                baseEES.CreateBaseEntity(Solution, Identifier.Identifier, SelectedTable, BaseEntityName, Identifier.ConnectionString);
                BaseEntityEditModelList = baseEES.GetBaseEntityList(Solution);
                toastService.ShowSuccess("BaseEntity " + BaseEntityName + " was created!");
            }
        }
    }
