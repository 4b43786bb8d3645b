/*
 * Drives the editor's base-entity screens through the router with bUnit and checks both the
 * rendered markup and the solution model behind it. Each test reaches a screen by navigating and
 * rendering Routes, then acts through helpers that find an element and fire its event inside one
 * dispatcher turn. Assertions read the model back through Solution and Names, so a test proves
 * that a UI action changed the shared SilverSolution and not only the page. Tests that add or
 * delete entries rely on the demo counts: four Customer properties and three base entities.
 */
using System.Reflection;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor.Components.Solution.BaseEntityComp;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel;
using Silver.Services;
using Syncfusion.Blazor.Navigations;
using Xunit;
using BusinessBaseEntity = Silver.Models.EditModel.BusinessEntity.BaseEntity;
using BusinessEntityEditModel = Silver.Models.EditModel.BusinessEntity.BusinessEntityEditModel;
using BusinessProperty = Silver.Models.EditModel.BusinessEntity.Property;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>
    /// The base-entity screens through the program's router: the base entity page and "/".
    /// The database ones read the demo database (silver_demo) that .ci/run loads.
    /// </summary>
    public class BaseEntityTests : EditorTestContext
    {
        /// <summary>
        /// Customer's base entity page; other tests append /Properties/{name} and a section such as
        /// /Attributes or /Input to reach a property editor.
        /// </summary>
        private const string CustomerPage = "/Editor/7/BaseEntities/Customer";

        /// <summary>
        /// Resolved on each access, so assertions see the service's current Solution after a
        /// component has changed it.
        /// </summary>
        private SilverSolution Solution => Services.GetRequiredService<ISolutionService>().Solution;
        private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

        /// <summary>
        /// Property names in list order, so tests can check where inserts and moves put a property;
        /// First throws when no base entity has the name.
        /// </summary>
        private List<string> Names(string baseEntity) =>
            Solution.BaseEntities.First(x => x.Name == baseEntity).Properties.Property.Select(p => p.BaseEntityPropertyName).ToList();

        /// <summary>
        /// The demo business entity that references Customer; tests check that base-entity edits
        /// carry into its references.
        /// </summary>
        private BusinessEntityEditModel Customers => Solution.BusinessEntities.First(x => x.Name == "Customers");

        private IRenderedComponent<Routes> Open(string path)
        {
            // Navigating before rendering lets the router open the addressed page on its first
            // render; the returned router is the root every helper searches.
            Navigation.NavigateTo(path);
            return Render<Routes>();
        }

        /// <summary>Opens a base entity page once its header has read the table's columns.</summary>
        private IRenderedComponent<Routes> OpenPage(string path)
        {
            var app = Open(path);
            var header = app.FindComponent<AddPropertyDialog>();
            // RenderCount includes the first render, so > 1 waits for at least one render after
            // it; WaitForState throws on timeout, failing the test instead of letting it race the
            // read.
            header.WaitForState(() => header.RenderCount > 1);
            return app;
        }

        /// <summary>
        /// Matches on BaseEntityPropertyName and throws when the row is absent, so a call also
        /// proves the row is drawn.
        /// </summary>
        private static IRenderedComponent<BaseEntityPropertyListRowComponent> Row(IRenderedComponent<Routes> app, string property) =>
            app.FindComponents<BaseEntityPropertyListRowComponent>().First(r => r.Instance.Property.BaseEntityPropertyName == property);

        /// <summary>
        /// The header reads the table again (async) whenever the page renders, so a find and its event
        /// run in one dispatcher turn, before another render can change the handlers.
        /// </summary>
        private static void On(IRenderedComponent<Routes> app, Action act) => app.InvokeAsync(act).GetAwaiter().GetResult();

        /// <summary>
        /// Takes the first element under the selector whose trimmed text equals text; finding and
        /// clicking inside On means both see the same render, and First throws when nothing
        /// matches.
        /// </summary>
        private static void Click(IRenderedComponent<Routes> app, string selector, string text) =>
            On(app, () => app.FindAll(selector).First(b => b.TextContent.Trim() == text).Click());

        /// <summary>Right-clicks a row (the menu's JS calls OpenMenu) and picks an item.</summary>
        private static void RowMenu(IRenderedComponent<Routes> app, string property, string item)
        {
            // Each row carries its own SfContextMenu, so the menu is found inside that row.
            var menu = Row(app, property).FindComponent<SfContextMenu<MenuItem>>();
            // OpenMenu runs on the renderer's dispatcher and is waited for, so the menu items are
            // in the markup before the click looks for them.
            menu.InvokeAsync(() => menu.Instance.OpenMenu(0, 0)).GetAwaiter().GetResult();
            // Items are matched by exact trimmed text, such as "Add", "Add From Database",
            // "Delete", "Move Up" or "Move Down".
            Click(app, "li.e-menu-item", item);
        }

        private static void AddNewProperty(IRenderedComponent<Routes> app, string name, string dataType)
        {
            // The dialog is found again for every step rather than held once: each Change
            // re-renders it, and an element from an earlier render may carry handlers that are no
            // longer current.
            On(app, () => app.FindComponent<AddNewPropertyDialog>().Find("input").Change(name));
            // The select takes a data type's option value, such as "string".
            On(app, () => app.FindComponent<AddNewPropertyDialog>().Find("select").Change(dataType));
            // Add either stores the property and removes the dialog, or leaves the dialog open
            // with an error, as the first test shows.
            On(app, () => app.FindComponent<AddNewPropertyDialog>().FindAll("button").First(b => b.TextContent.Trim() == "Add").Click());
        }

        [Fact]
        public void AddsAPropertyFromTheHeader_AndRefusesADuplicateName()
        {
            var app = OpenPage(CustomerPage);
            // The split button's main part opens the add-new dialog from the page header.
            On(app, () => app.Find("button.e-split-btn").Click());

            // The leading space and lower case are expected to resolve to the existing Email, so
            // the dialog shows its duplicate message and Customer keeps its four properties.
            AddNewProperty(app, " e mail", "string");
            Assert.Contains("Name does existed!", app.FindComponent<AddNewPropertyDialog>().Markup);
            Assert.Equal(4, Names("Customer").Count);

            // The space is dropped, so the stored name is "NickName"; the Single below throws
            // unless exactly one property has that name.
            AddNewProperty(app, "Nick Name", "string");
            // BaseEntities[0] is Customer in the demo data.
            var added = Solution.BaseEntities[0].Properties.Property.Single(p => p.BaseEntityPropertyName == "NickName");
            Assert.Equal(("string", true), (added.DataType, added.DbColumnInfo.IsNewColumn));
            // A successful add removes the dialog component from the tree, not only hides it.
            Assert.Empty(app.FindComponents<AddNewPropertyDialog>());
            Assert.NotNull(Row(app, "NickName"));
        }

        [Fact]
        public void AddsAPropertyAfterTheRowFromItsMenu()
        {
            var app = OpenPage(CustomerPage);
            // Add from a row's menu inserts after that row instead of appending: with Id, Name,
            // Email, CreatedOn, adding after Name gives the order asserted below.
            RowMenu(app, "Name", "Add");
            AddNewProperty(app, "Nickname", "string");

            Assert.Equal(new[] { "Id", "Name", "Nickname", "Email", "CreatedOn" }, Names("Customer"));
            // The list redraws from the model, so one row per property.
            Assert.Equal(5, app.FindComponents<BaseEntityPropertyListRowComponent>().Count);
        }

        [Fact]
        public void AddsADatabaseColumnToTheBaseEntityAndTheCheckedBusinessEntities()
        {
            var app = OpenPage(CustomerPage);
            // The header's "From Database" tab lists table columns that no property uses yet;
            // Phone is one in the demo database.
            Click(app, "li.e-item", "From Database");
            // The list fills asynchronously, so the test waits for Phone rather than asserting at
            // once.
            app.WaitForAssertion(() => Assert.Contains("Phone", app.FindComponent<AddPropertyDialog>().Markup));

            // The primary button starts adding Phone, and the next dialog lists the business
            // entities that use Customer.
            On(app, () => app.FindComponent<AddPropertyToBusinessEntityDialog>().Find("button.btn-primary").Click());
            Assert.Contains("Customers", app.FindComponent<AddPropertyToBusinessEntityDialog>().Markup);
            // Checking the first box opts Customers in; without it only the base entity gains the
            // property, as the row-menu test below shows.
            On(app, () => app.FindComponent<AddPropertyToBusinessEntityDialog>().Find("input[type=checkbox]").Change(true));
            Click(app, "button", "Continue");

            Assert.Contains("Phone", Names("Customer"));
            // A reference added this way is hidden on add and on update and is read-only; ReadOnly
            // is a string in this model, so the tuple compares "true".
            var reference = Customers.BaseEntity.First(x => x.Name == "Customer").Property.Single(p => p.BaseEntityPropertyName == "Phone");
            Assert.Equal((false, false, "true"), (reference.Input.ShowOnAddNew, reference.Input.ShowOnUpdate, reference.Input.ReadOnly));
            // Once Phone is used the header's list has no columns left and shows its empty
            // message.
            app.WaitForAssertion(() => Assert.Contains("No available property found!", app.FindComponent<AddPropertyDialog>().Markup));
        }

        [Fact]
        public void RowMenuAddFromDatabaseOpensTheSameListForThatBaseEntity()
        {
            var app = OpenPage(CustomerPage);
            // The row menu opens its own AddPropertyDialog inside the Email row, filled from the
            // same column list as the header.
            RowMenu(app, "Email", "Add From Database");
            var fromDb = Row(app, "Email").FindComponent<AddPropertyDialog>();
            fromDb.WaitForAssertion(() => Assert.Contains("Phone", fromDb.Markup));

            On(app, () => fromDb.Find("button.btn-primary").Click());
            // Continue with no business entity checked adds Phone to Customer only.
            Click(app, "button", "Continue");

            Assert.Contains("Phone", Names("Customer"));
            Assert.DoesNotContain(Customers.BaseEntity[0].Property, p => p.BaseEntityPropertyName == "Phone");
            // Closing the dialog removes it from the row, which the next assertion checks.
            On(app, () => app.Find("button.e-dlg-closeicon-btn").Click());
            Assert.Empty(Row(app, "Email").FindComponents<AddPropertyDialog>());
        }

        /// <summary>A second business entity on Customer, listed last, with Name alone.</summary>
        private void AddContacts()
        {
            var contacts = new BusinessEntityEditModel { Name = "Contacts" };
            contacts.BaseEntity.Add(new BusinessBaseEntity { Name = "Customer" });
            contacts.BaseEntity[0].Property.Add(new BusinessProperty { BaseEntityPropertyName = "Name" });
            // Listed after Customers and without Email or CreatedOn, so deletion has to pass over
            // an entity that holds no reference to the deleted property.
            Solution.BusinessEntities.Add(contacts);
        }

        [Fact]
        public void DeletesFromTheRowButton_AndRemovesTheReferences_EvenWhenTheLastBusinessEntityLacksIt()
        {
            // Added before rendering so the page sees Contacts on its first load.
            AddContacts();
            var app = OpenPage(CustomerPage);

            // Id's remove button is drawn with the disabled style.
            Assert.NotNull(Row(app, "Id").Find("button.disabled-button"));
            // The row button asks first; the warning says listed references go too, and only
            // "Delete anyway!" carries out the delete.
            On(app, () => Row(app, "Email").Find("button[title='Remove property']").Click());
            Assert.Contains("Its reference in listed BusinessEntities will be removed", app.Markup);
            Click(app, "button", "Delete anyway!");

            Assert.DoesNotContain("Email", Names("Customer"));
            Assert.DoesNotContain(Customers.BaseEntity[0].Property, p => p.BaseEntityPropertyName == "Email");
            // Four rows less the deleted Email leaves three.
            Assert.Equal(3, app.FindComponents<BaseEntityPropertyListRowComponent>().Count);
        }

        [Fact]
        public void DeletesFromTheRowMenu_AndTheRowLeavesTheList_ButASystemPropertyHasNoDelete()
        {
            AddContacts();
            var app = OpenPage(CustomerPage);
            // The row-menu delete goes through the same confirmation as the row button.
            RowMenu(app, "CreatedOn", "Delete");
            Click(app, "button", "Delete anyway!");

            Assert.DoesNotContain("CreatedOn", Names("Customer"));
            Assert.DoesNotContain(Customers.BaseEntity[0].Property, p => p.BaseEntityPropertyName == "CreatedOn");
            Assert.DoesNotContain(app.FindComponents<BaseEntityPropertyListRowComponent>(), r => r.Instance.Property.BaseEntityPropertyName == "CreatedOn");

            // Id's menu is built without a Delete item, so a system property can't be removed this
            // way either.
            var menu = Row(app, "Id").FindComponent<SfContextMenu<MenuItem>>();
            Assert.DoesNotContain(menu.Instance.Items, i => i.Id == "Delete");
        }

        [Fact]
        public void SelectingARowShowsItsEditorAndAddress_AndTheMenuMovesIt()
        {
            var app = OpenPage(CustomerPage);
            // Clicking a row's tr selects it: the address gains /Properties/Email and the property
            // editor receives the same object, not a copy.
            On(app, () => Row(app, "Email").Find("tr").Click());

            Assert.EndsWith("/Editor/7/BaseEntities/Customer/Properties/Email", Navigation.Uri);
            Assert.Same(Row(app, "Email").Instance.Property, app.FindComponent<BaseEntityPropertyComponent>().Instance.Property);
            Assert.Contains("active", Row(app, "Email").Find("tr").ClassName);

            // Moves reorder the model list itself: Email goes from index 2 to 1, then Id from 0 to
            // 1.
            RowMenu(app, "Email", "Move Up");
            Assert.Equal(new[] { "Id", "Email", "Name", "CreatedOn" }, Names("Customer"));
            RowMenu(app, "Id", "Move Down");
            Assert.Equal(new[] { "Email", "Id", "Name", "CreatedOn" }, Names("Customer"));
        }

        [Fact]
        public void KeepsIdentityIncrementAndSeed_AndRefusesADatabaseColumnName()
        {
            // The address can open a property's section directly; here Id's Attributes.
            var app = OpenPage(CustomerPage + "/Properties/Id/Attributes");
            var editor = app.FindComponent<BaseEntityPropertyComponent>();
            var id = editor.Instance.Property;

            // Identity increment and seed are kept.
            Assert.True(id.IsIdentity);
            // The first numeric box is the increment and the second the seed.
            On(app, () => editor.FindAll("input.e-numerictextbox")[0].Change("2"));
            On(app, () => editor.FindAll("input.e-numerictextbox")[1].Change("100"));
            Assert.Equal((2, 100), (id.IdentityIncrement, id.IdentitySeed));

            // The lock opens the name; a database column's name is refused on focus-out.
            On(app, () => editor.Find("button.btn-sm").Click());
            // Phone is a column of the demo table that has no property yet, so it counts as a
            // database name.
            On(app, () => editor.Find("input.e-textbox").Change("Phone"));
            On(app, () => editor.Find("input.e-textbox").FocusOut());
            Assert.Contains("Name Exists in Database", editor.Markup);
        }

        [Fact]
        public void ANewColumnNameClashIsShown_AndMaxLengthIsBound()
        {
            var app = OpenPage(CustomerPage);
            // Code goes after Name, then Extra after Code, so both exist only in the model and not
            // in the table.
            RowMenu(app, "Name", "Add");
            AddNewProperty(app, "Code", "string");
            RowMenu(app, "Code", "Add");
            AddNewProperty(app, "Extra", "string");
            var code = Solution.BaseEntities[0].Properties.Property.Single(p => p.BaseEntityPropertyName == "Code");
            // The storage type is set on the model before navigation, so the Input section renders
            // for Database storage.
            code.DataStorageType = "Database";
            // Navigation runs on the dispatcher so the already rendered router switches property
            // instead of a new render.
            On(app, () => Navigation.NavigateTo(CustomerPage + "/Properties/Code/Input"));
            var editor = app.FindComponent<BaseEntityPropertyComponent>();

            // "Max Length" edits MaxLength, not the file size.
            On(app, () => editor.FindAll("label").First(l => l.TextContent == "Max Length").ParentElement.QuerySelector("input").Change("40"));
            Assert.Equal((40, 0), (code.Input.MaxLength, code.Input.MaxFileSize));

            On(app, () => Navigation.NavigateTo(CustomerPage + "/Properties/Extra/Attributes"));
            editor = app.FindComponent<BaseEntityPropertyComponent>();
            On(app, () => editor.Find("button.btn-sm").Click());
            On(app, () => editor.Find("input.e-textbox").Change("Code"));
            On(app, () => editor.Find("input.e-textbox").FocusOut());
            // Code is another property of the model, so this is the model clash message rather
            // than the database one from the identity test.
            Assert.Contains("Name Exists!", editor.Markup);

            // The next property opens locked, without the last one's message.
            On(app, () => Navigation.NavigateTo(CustomerPage + "/Properties/Code/Attributes"));
            editor = app.FindComponent<BaseEntityPropertyComponent>();
            Assert.DoesNotContain("Name Exists!", editor.Markup);
            // An unlocked name box shows fa-lock-open, so an empty find means Code opened locked.
            Assert.Empty(editor.FindAll("i.fa-lock-open"));
        }

        [Fact]
        public void AClearedControlTypeCountsAsNone_AndTheEditorKeepsOneDataTypeHandler()
        {
            // Both states are set before rendering, so the page starts from a null control type on
            // Name and FileServer storage on Email.
            Solution.BaseEntities[0].Properties.Property.Single(p => p.BaseEntityPropertyName == "Name").Input.ControlType = null;
            Solution.BaseEntities[0].Properties.Property.Single(p => p.BaseEntityPropertyName == "Email").DataStorageType = "FileServer";
            var app = OpenPage(CustomerPage + "/Properties/Email/Input");
            var editor = app.FindComponent<BaseEntityPropertyComponent>();
            var storage = editor.FindAll("label").First(l => l.TextContent == "Data Storage").ParentElement;
            On(app, () => storage.QuerySelector("button.e-ddl-toggle").Click());
            // The list opened beside Data Storage is expected to offer Name, whose cleared control
            // type counts as none.
            Assert.Contains("Name", editor.FindAll("label").First(l => l.TextContent == "Data Storage").ParentElement.QuerySelector("ul").TextContent);

            // Each parameter set must leave the one handler that Dispose removes, not one more.
            On(app, () => Navigation.NavigateTo(CustomerPage + "/Properties/Email/Attributes"));
            // Returning to Input sets the editor's parameters again; the check below counts the
            // subscriptions left after that.
            On(app, () => Navigation.NavigateTo(CustomerPage + "/Properties/Email/Input"));
            var state = Services.GetRequiredService<IEditorAppState>();
            // The event's backing field is private, so reflection reads the delegate from the
            // state's concrete type; its invocation list has one entry per subscribed handler.
            var handlers = (Delegate)state.GetType().GetField(nameof(IEditorAppState.DataTypeChanged), BindingFlags.NonPublic | BindingFlags.Instance).GetValue(state);
            Assert.Single(handlers.GetInvocationList());
        }

        [Fact]
        public void RowsOfAPropertyWithoutInputAreDrawn()
        {
            // A null Input must not stop the row from drawing; all four rows are expected.
            Solution.BaseEntities[0].Properties.Property.Single(p => p.BaseEntityPropertyName == "Name").Input = null;
            var app = OpenPage(CustomerPage);
            Assert.Equal(4, app.FindComponents<BaseEntityPropertyListRowComponent>().Count);
        }

        [Fact]
        public void TheNavigatorLinkShowsOnceItsPairIsComplete()
        {
            var customer = Solution.BaseEntities[0];
            // Rendered alone with only the base entity, the button has no property to link to and
            // shows the ban icon.
            var button = Render<BaseEntityNavigatorButton>(p => p.Add(c => c.BaseEntityEditModel, customer));
            Assert.NotNull(button.Find("i.fa-ban"));
            // Property[1] is Name; once both parameters are set the button renders a link to that
            // property's page.
            button.Render(p => p.Add(c => c.BaseProperty, customer.Properties.Property[1]));
            Assert.Equal("/Editor/7/BaseEntities/Customer/Properties/Name", button.Find("a").GetAttribute("href"));
        }

        [Fact]
        public void CreatesABaseEntityFromAnUnmappedTable_WithItsNameChecks()
        {
            // The home page's single-entity form lists tables no base entity maps yet; Invoice is
            // the only one in the demo database.
            var app = Open("/");
            var single = app.FindComponent<AddSingleBaseEntityComponent>();
            Assert.Equal(new[] { "Invoice" }, single.FindAll("datalist option").Select(o => o.GetAttribute("value")));

            // Choosing a table copies its name into the name box.
            On(app, () => single.Find("span.e-combobox input").Change("Invoice"));
            Assert.Equal("Invoice", single.Find("#BaseEntityNameTextbox").GetAttribute("value"));
            On(app, () => single.Find("#BaseEntityNameTextbox").Change(""));
            Click(app, "button", "Create Base Entity");
            // An empty name is refused on create, while Customer is refused as soon as it is
            // typed, before any click.
            Assert.Contains("BaseEntityName is Required", single.Markup);
            On(app, () => single.Find("#BaseEntityNameTextbox").Change("Customer"));
            Assert.Contains("Base Entity already exists!", single.Markup);

            On(app, () => single.Find("#BaseEntityNameTextbox").Change("Invoice"));
            Click(app, "button", "Create Base Entity");
            // The new base entity takes the table's columns in the order asserted.
            Assert.Equal(new[] { "Id", "CustomerId", "Total", "IssuedOn" }, Names("Invoice"));
            app.WaitForAssertion(() => Assert.Contains("BaseEntity Invoice was created!", app.Markup));
        }

        private static void NewBaseEntity(IRenderedComponent<Routes> app, string name, string table)
        {
            // The dialog's first input is the base entity name and the second the table name.
            var dialog = app.FindComponent<Components.Solution.BaseEntityComp.NewBaseEntity.NewBaseEntityComponent>();
            On(app, () => dialog.FindAll("input")[0].Change(name));
            On(app, () => dialog.FindAll("input")[1].Change(table));
            Click(app, "button", "Apply");
        }

        /// <summary>
        /// Each case breaks one rule: an empty name, a name already used (compared without regard
        /// to case), a plural entity name, a blank table name (one space counts as empty), a table
        /// already in the database, and a singular table name.
        /// </summary>
        [Theory]
        [InlineData("", "Orders", "Name field is empty")]
        [InlineData("customer", "Orders", "Name exist")]
        [InlineData("Orders", "Orders", "BaseEntity name must be singluar")]
        [InlineData("Order", " ", "Name field is empty")]
        [InlineData("Order", "product", "Name exist in Database")]
        [InlineData("Order", "Order", "Database table name must be plural")]
        public void NewBaseEntityRefuses(string name, string table, string message)
        {
            var app = Open("/");
            Click(app, "button", "New Base Entity");
            NewBaseEntity(app, name, table);

            Assert.Contains(message, app.Find(".e-dialog .text-danger").TextContent);
            // Three is the demo's base-entity count, so nothing was added.
            Assert.Equal(3, Solution.BaseEntities.Count);
        }

        [Fact]
        public void CreatesANewBaseEntityAndOpensItsPage()
        {
            var app = Open("/");
            Click(app, "button", "New Base Entity");
            // Spaces are dropped from both names: "Sales Order" becomes SalesOrder and the table
            // SalesOrders.
            NewBaseEntity(app, "Sales Order", "Sales Orders");

            var created = Solution.BaseEntities.Single(x => x.Name == "SalesOrder");
            // The domain's OleDB data carries the demo identifier and the chosen table name.
            Assert.Equal(("SilverDemo", "SalesOrders"), (created.Domain.OleDB.OleDBIdentifier, created.Domain.OleDB.DataTableName));
            Assert.EndsWith("/Editor/7/BaseEntities/SalesOrder", Navigation.Uri);
            app.WaitForAssertion(() => Assert.Contains("New BaseEntity added", app.Markup));
            // The new page opens with its add-property dialog in place.
            Assert.NotNull(app.FindComponent<AddPropertyDialog>());
        }

        [Fact]
        public void AnEntityOfAnotherDomainIsAddedWithAnEmptyDomain_AndItsScriptNamesNoDatabase()
        {
            // Rendered directly, outside the router, with a domain other than the demo's, so its
            // events fire without On.
            var dialog = Render<Components.Solution.BaseEntityComp.NewBaseEntity.NewBaseEntityComponent>(p => p
                .Add(c => c.BaseEntityEditModelList, Solution.BaseEntities).Add(c => c.SelectedDomain, "Other").Add(c => c.SelectedDomainIdentifier, "Other"));
            // The first button opens the dialog; its inputs then take the name and the table.
            dialog.Find("button").Click();
            dialog.FindAll("input")[0].Change("Order");
            dialog.FindAll("input")[1].Change("Orders");
            dialog.FindAll("button").First(b => b.TextContent.Trim() == "Apply").Click();
            // An entity of another domain keeps OleDB null.
            Assert.Null(Solution.BaseEntities.Single(x => x.Name == "Order").Domain.OleDB);

            var app = Open("/Editor/7/BaseEntities/Order");
            // With no database attached the script starts with the quoted table name and nothing
            // before it.
            Assert.Contains("CREATE TABLE `Order`", app.FindComponent<Components.Solution.BaseEntityComp.SourceComponents.BaseEntitySourceComponent>().Markup);
        }

        [Fact]
        public void ShowsTheTableScriptOfTheBaseEntity()
        {
            var app = OpenPage(CustomerPage);
            var source = app.FindComponent<Components.Solution.BaseEntityComp.SourceComponents.BaseEntitySourceComponent>().Markup;
            Assert.Contains("CREATE TABLE", source);
            // The Customer script names the demo database and includes the Email column.
            Assert.Contains("silver_demo", source);
            Assert.Contains("Email", source);
        }
    }
}
