/*
 * Renders a button that opens a modal Syncfusion dialog for creating a base entity under the
 * chosen domain, with two text boxes bound to the entity name and the database table name.
 * Pressing Apply runs the validation, which normalizes both names and checks the entity name
 * against the parent's list and the table name against the database schema. A failed check sets an
 * invalid flag and a message, which the next render shows in red. Only when every check passes
 * does Apply build the domain, add the entity to the solution, show a toast and navigate to the
 * new entity's page.
 */
using Blazored.Toast.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Pluralize.NET;
using Silver.Blazor.Editor.Services;
using Silver.Models;
using Silver.Models.EditModel;
using Silver.Services.EditorServices;


namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp.NewBaseEntity
{
    /// <summary>
    /// Solution, read in Apply and in the connection string lookup, comes from
    /// SilverSolutionComponentBase. The parent supplies the existing entities and the chosen domain
    /// as parameters.
    /// </summary>
    public class NewBaseEntityComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Used only after a successful Apply, to open the editor page of the new entity.
        /// </summary>
        [Inject]
        private NavigationManager navManager { get; set; }
        /// <summary>
        /// Drives two opposite rules: the entity name must not be plural, and the table name must
        /// not be singular.
        /// </summary>
        [Inject]
        private IPluralize pluralize { get; set; }
        [Inject]
        private IToastService toastService { get; set; }
        [Inject]
        private IBaseEntityEditService BaseEntityES { get; set; }
        /// <summary>
        /// Supplies the OleDB table schema that is used to reject table names already present in
        /// the database.
        /// </summary>
        [Inject]
        private IDomainService domainService { get; set; }

        /// <summary>
        /// A new name that matches any of these names, ignoring case, is rejected; when the list is
        /// null, that check is skipped.
        /// </summary>
        [Parameter]
        public List<BaseEntityEditModel> BaseEntityEditModelList { get; set; }
        /// <summary>
        /// Shown read-only in the dialog; "OleDB" is the only value for which Apply attaches an
        /// OleDB definition to the new entity.
        /// </summary>
        [Parameter]
        public string SelectedDomain { get; set; }
        /// <summary>
        /// Shown in the dialog, used to pick the connection string, and stored as the
        /// OleDBIdentifier of the new entity.
        /// </summary>
        [Parameter]
        public string SelectedDomainIdentifier { get; set; }

        /// <summary>
        /// Bound two-way to the text boxes; validation writes the normalized form back, so after
        /// Apply the boxes show the trimmed value.
        /// </summary>
        string baseEntityName;
        string dBTableName;
        /// <summary>
        /// Drives the dialog's Visible. The button sets it to true; Cancel, closing, an overlay
        /// click or a successful Apply set it to false.
        /// </summary>
        private bool showDialog = false;
        /// <summary>
        /// Both flags start true, so no error shows before the first Apply; a false flag adds the
        /// red message and the e-error style.
        /// </summary>
        private bool IsBaseEntityNameValid = true;
        private bool IsDatabaseTableNameValid = true;
        private string BENameerrorMessage;
        private string DBTableNameErrorMessage;
        protected override async Task OnParametersSetAsync()
        {
        }

        /// <summary>
        /// The integer sequence numbers let Blazor's diff match frames between renders, so each
        /// must stay unique and keep its fixed position when the markup changes.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "mt-auto");
            __builder.OpenElement(2, "button");
            __builder.AddAttribute(3, "class", "btn btn-lg btn-primary");
            // Opening only sets the flag; the event callback bound to this component re-renders
            // it, which passes the new Visible value to the dialog.
            __builder.AddAttribute(4, "onclick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => showDialog = true));
            __builder.AddContent(5, "New Base Entity");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(6, "\n");
          __builder.OpenComponent<Syncfusion.Blazor.Popups.SfDialog>(7);
            __builder.AddAttribute(8, "Width", "50%");
            __builder.AddAttribute(9, "Header", "New BaseEntity");
            __builder.AddAttribute(10, "IsModal", true);
            __builder.AddAttribute(11, "ShowCloseIcon", true);
            __builder.AddAttribute(12, "Visible", showDialog);
            // Writes the dialog's own visibility back into showDialog, so a close from inside the
            // dialog keeps the field in step.
            __builder.AddAttribute(13, "VisibleChanged", EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => showDialog = __value, showDialog)));
            __builder.AddAttribute(14, "ChildContent", (RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogEvents>(15);
                // Overlay clicks and close events both clear the flag, so the next button click
                // reopens the dialog.
                __builder2.AddAttribute(16, "OnOverlayModalClick", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.OverlayModalClickEventArgs>(this, () => showDialog = false));
                __builder2.AddAttribute(17, "OnClose", EventCallback.Factory.Create<Syncfusion.Blazor.Popups.BeforeCloseEventArgs>(this, () => showDialog = false));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(18, "\n    ");
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogButtons>(19);
                __builder2.AddAttribute(20, "ChildContent", (RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(21);
                    // When validation fails, Apply leaves the dialog open and the error rows
                    // appear.
                    __builder3.AddAttribute(22, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Apply));
                    __builder3.AddAttribute(23, "IsPrimary", true);
                    __builder3.AddAttribute(24, "Content", "Apply");
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(25, "\n        ");
                    __builder3.OpenComponent<Syncfusion.Blazor.Popups.DialogButton>(26);
                    // Cancel only hides the dialog; the typed values and any error flags remain
                    // for the next opening.
                    __builder3.AddAttribute(27, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => showDialog = false));
                    __builder3.AddAttribute(28, "Content", "Cancel");
                    __builder3.CloseComponent();
                } ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(29, "\n    ");
                __builder2.OpenComponent<Syncfusion.Blazor.Popups.DialogTemplates>(30);
                __builder2.AddAttribute(31, "Content", (RenderFragment)((__builder3) => {
                    __builder3.OpenElement(32, "div");
                    __builder3.AddAttribute(33, "class", "d-flex mt-4 flex-column");
                    __builder3.OpenElement(34, "div");
                    __builder3.AddAttribute(35, "class", "base-domain d-flex mb-3");
                    __builder3.AddMarkupContent(36, "<div class=\"d-flex align-items-center\" style=\"width:150px;\">Available Domains</div>\n                    ");
                    __builder3.OpenElement(37, "div");
                    __builder3.AddAttribute(38, "class", "ms-3");
                    __builder3.OpenElement(39, "p");
                    __builder3.AddContent(40, SelectedDomain);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.AddMarkupContent(41, "\n                ");
                    __builder3.OpenElement(42, "div");
                    __builder3.AddAttribute(43, "class", "domain-identifier d-flex mb-3");
                    __builder3.AddMarkupContent(44, "<div class=\"d-flex align-items-center\" style=\"width:150px;\">Domain identifier</div>\n                    ");
                    __builder3.OpenElement(45, "div");
                    __builder3.AddAttribute(46, "class", "ms-3");
                    __builder3.OpenElement(47, "p");
                    __builder3.AddContent(48, SelectedDomainIdentifier);
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    // The error row sits above the name row and exists only while the flag is
                    // false.
                    if (!IsBaseEntityNameValid)
                    {
                        __builder3.OpenElement(49, "div");
                        __builder3.AddAttribute(50, "class", "text-danger");
                        __builder3.AddContent(51, BENameerrorMessage);
                        __builder3.CloseElement();
                    }
                    __builder3.OpenElement(52, "div");
                    __builder3.AddAttribute(53, "class", "domain-name d-flex mb-3");
                    __builder3.AddMarkupContent(54, "<div class=\"d-flex align-items-center\" style=\"width:150px;\">Base Entity name</div>\n                    ");
                    __builder3.OpenElement(55, "div");
                    __builder3.AddAttribute(56, "class", "ms-3 w-50");
                    __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(57);
                    __builder3.AddAttribute(58, "CssClass", IsBaseEntityNameValid ? "" : "e-error");
                    __builder3.AddAttribute(59, "Value", baseEntityName);
                    __builder3.AddAttribute(60, "ValueChanged", EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => baseEntityName = __value, baseEntityName)));
                    __builder3.AddAttribute(61, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => baseEntityName));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    if (!IsDatabaseTableNameValid)
                    {
                        __builder3.OpenElement(62, "div");
                        __builder3.AddAttribute(63, "class", "text-danger");
                        __builder3.AddContent(64, DBTableNameErrorMessage);
                        __builder3.CloseElement();
                    }
                    __builder3.OpenElement(65, "div");
                    __builder3.AddAttribute(66, "class", "domain-name d-flex");
                    __builder3.AddMarkupContent(67, "<div class=\"d-flex align-items-center\" style=\"width:150px;\">Database table name</div>\n                    ");
                    __builder3.OpenElement(68, "div");
                    __builder3.AddAttribute(69, "class", "ms-3 w-50");
                    __builder3.OpenComponent<Syncfusion.Blazor.Inputs.SfTextBox>(70);
                    __builder3.AddAttribute(71, "CssClass", IsDatabaseTableNameValid ? "" : "e-error");
                    __builder3.AddAttribute(72, "Value", dBTableName);
                    __builder3.AddAttribute(73, "ValueChanged", EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => dBTableName = __value, dBTableName)));
                    __builder3.AddAttribute(74, "ValueExpression", (System.Linq.Expressions.Expression<Func<string>>)(() => dBTableName));
                    __builder3.CloseComponent();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                    __builder3.CloseElement();
                } ));
                __builder2.CloseComponent();
            } ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Entity name checks run first, then table name checks; the first failure sets its flag
        /// and message, re-renders and returns false. Because the table flag is reset at the start,
        /// an early entity name failure also clears any old table error. For example, with an
        /// existing entity "Order", the input " order " normalizes to "order", matches when
        /// lowercased and gives "Name exist".
        /// </summary>
        private bool CheckBaseEntityNameValidation()
        {
           // The schema is fetched on every call, before any check, even when the entity name
           // fails early.
           var databaseTablelist = domainService.GetOledbDataBaseTableSchema(GetDataBaseConnectionString());
            // The table name is marked again only if its own checks below fail.
            IsDatabaseTableNameValid = true;
            // Both names are normalized and written back to the bound fields; " Order Item "
            // becomes "OrderItem".
            baseEntityName = NormalizeBaseEntityName(baseEntityName);
            dBTableName= NormalizeBaseEntityName(dBTableName);
            if (string.IsNullOrEmpty(baseEntityName))
            {
                IsBaseEntityNameValid = false;
                BENameerrorMessage = "Name field is empty";
                StateHasChanged();
                return false;
            }
            else if (BaseEntityEditModelList != null && BaseEntityEditModelList.Any(be => be.Name.ToLower()== baseEntityName.ToLower()))
            {
                IsBaseEntityNameValid = false;
                BENameerrorMessage = "Name exist";
                StateHasChanged();
                return false;
            }
            else if (pluralize.IsPlural(baseEntityName))
            {
                IsBaseEntityNameValid = false;
                BENameerrorMessage = "BaseEntity name must be singluar";
                StateHasChanged();
                return false;
            }
            else
            {
                // The entity name is now accepted; only the table name can still fail.
                IsBaseEntityNameValid = true;
                // Database Tablename
                if (string.IsNullOrEmpty(dBTableName))
                {
                    IsDatabaseTableNameValid = false;
                    DBTableNameErrorMessage = "Name field is empty";
                    StateHasChanged();
                    return false;
                }
                else if (databaseTablelist!=null && databaseTablelist.Any(dbinfo => dbinfo.TABLE_NAME.ToLower()== dBTableName.ToLower()))
                {
                    IsDatabaseTableNameValid = false;
                    DBTableNameErrorMessage = "Name exist in Database";
                    StateHasChanged();
                    return false;
                }
                else if (pluralize.IsSingular(dBTableName))
                {
                    IsDatabaseTableNameValid = false;
                    DBTableNameErrorMessage = "Database table name must be plural";
                    StateHasChanged();
                    return false;
                }
                else 
                {
                    return true;
                }
            }
        }
        /// <summary>
        /// Null becomes an empty string, so the emptiness checks catch it. Otherwise whitespace is
        /// trimmed from both ends and every space character is removed: "  Sales Order " becomes
        /// "SalesOrder".
        /// </summary>
        string NormalizeBaseEntityName(string name)
        {
            if (name == null)
            {
                name = "";
            }
            else
            {
                name = name.Trim().Replace(" ", "");
            }
            return name;
        }
        void Apply()
        {

            if (CheckBaseEntityNameValidation())
            {
                // The domain stays empty unless the selected domain is exactly "OleDB"; the
                // comparison is case-sensitive.
                var domain = new Domain();

                if (SelectedDomain == "OleDB" )
                {
                    domain.OleDB = new OleDB {
                        OleDBIdentifier= SelectedDomainIdentifier,
                        DataTableName=dBTableName
                    };
                }
                // The entity is added under the normalized name before the toast and the
                // navigation, which use the same name.
                BaseEntityES.AddNewBaseEntity(Solution, baseEntityName, domain);
                toastService.ShowSuccess("New BaseEntity added");
                showDialog = false;
                // The flags are reset so that a reopened dialog starts without errors.
                IsBaseEntityNameValid = true;
                IsDatabaseTableNameValid = true;
                // The route combines the configuration ID and the normalized name, for example
                // /Editor/{ID}/BaseEntities/OrderItem.
                navManager.NavigateTo($"/Editor/{Solution.Configuration.ID}/BaseEntities/{baseEntityName}");
            }
        }

        /// <summary>
        /// Looks up the connection string of the selected OleDB domain. A missing identifier yields
        /// no connection string.
        /// </summary>
        private string GetDataBaseConnectionString()
        {
            // Identifiers are compared by exact string equality; if several OleDB domains share
            // one identifier, the first wins.
            var database = Solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == SelectedDomainIdentifier);
            return database?.ConnectionString;
        }
    }
}
