/*
 * Exercises the List section of a business entity by rendering ListTabComponent under the cascaded
 * Customers edit model and driving it the way a user would, by finding table rows, tabs and
 * buttons by their text. Clicks change the solution held by the editor's services, so each test
 * afterwards reads the same model objects back and compares them. Row helpers match on a row's
 * second cell, whose first cell holds the expand arrow, and the address the component writes is
 * read from the NavigationManager. The last test renders Routes instead, so the router chooses
 * list and tab from a prior NavigateTo.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.ListTab;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services;
using Xunit;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>The List section of a business entity, on the demo entity Customers.</summary>
    public class ListTabTests : EditorTestContext
    {
        /// <summary>
        /// The solution object the editor's services hold; tests change it through the UI and then
        /// assert on these same instances.
        /// </summary>
        private readonly SilverSolution solution;

        public ListTabTests()
        {
            // xUnit builds a new instance, and with it a new service collection, for each test, so
            // each test starts from the solution the service loads.
            solution = Services.GetRequiredService<ISolutionService>().Solution;
            var customers = solution.BusinessEntities.Single(b => b.Name == "Customers");
            // Adding the cascade to RenderTree wraps every later Render call in it, under the name
            // "BusinessEntity" that the component reads.
            RenderTree.Add<CascadingValue<BusinessEntityEditModel>>(p => p.Add(c => c.Name, "BusinessEntity").Add(c => c.Value, customers));
        }

        /// <summary>
        /// The rest starts with a slash, e.g. Path("/CustomerList/Attribute") gives
        /// "/Editor/7/BusinessEntities/Customers/List/CustomerList/Attribute".
        /// </summary>
        private static string Path(string rest) => "/Editor/7/BusinessEntities/Customers/List" + rest;

        /// <summary>
        /// With the default empty rest the address names neither a list nor a tab.
        /// </summary>
        private IRenderedComponent<ListTabComponent> RenderList(string rest = "") =>
            Render<ListTabComponent>(p => p.Add(c => c.Uri, Path(rest)));

        /// <summary>
        /// Null when no list has that name, which is how the delete tests check that a list is
        /// gone.
        /// </summary>
        private BusinessEntityListEditModel List(string name) => solution.BusinessEntityLists.SingleOrDefault(l => l.Name == name);

        /// <summary>The names of the lists in the table (rows with a delete button).</summary>
        private static List<string> ListNames(IRenderedComponent<ListTabComponent> cut) =>
            cut.FindAll(".custom-hoverable-table tbody tr").Where(r => r.QuerySelector("button") != null).Select(r => r.Children[1].TextContent.Trim()).ToList();

        /// <summary>
        /// The length check skips rows with only one cell; First throws if no row carries the name,
        /// so a failed lookup fails the test at once.
        /// </summary>
        private static IElement Row(IRenderedComponent<ListTabComponent> cut, string name) =>
            cut.FindAll(".custom-hoverable-table tbody tr").First(r => r.Children.Length > 1 && r.Children[1].TextContent.Trim() == name);

        /// <summary>
        /// Tabs are found by their ARIA role and exact header text, not by their position.
        /// </summary>
        private static void ClickTab(IRenderedComponent<ListTabComponent> cut, string header) =>
            cut.FindAll("[role=tab]").First(t => t.TextContent.Trim() == header).Click();

        /// <summary>
        /// First throws when no button's trimmed text matches exactly, e.g. "Add".
        /// </summary>
        private static void ClickButton(IRenderedComponent<ListTabComponent> cut, string text) =>
            cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click();

        /// <summary>
        /// The matcher accepts any arguments, so every confirm prompt during the test gets the same
        /// answer.
        /// </summary>
        private void ConfirmWith(bool answer) => JSInterop.Setup<bool>("confirm", _ => true).SetResult(answer);

        /// <summary>
        /// An absolute URI, which is why the tests compare only its end with EndsWith.
        /// </summary>
        private string Address => Services.GetRequiredService<NavigationManager>().Uri;

        [Fact]
        public void AddNamesTheListAfterTheEntityTakesTheNextFreeNameAndMarksTheSolutionPending()
        {
            var cut = RenderList();
            // The demo solution holds two lists for Customers, in this order.
            Assert.Equal(new[] { "CustomerList", "CustomerSchedule" }, ListNames(cut));

            ClickButton(cut, "Add");
            // The first Add takes Customers_list; the second finds that name taken and appends 1.
            ClickButton(cut, "Add");

            Assert.Equal(new[] { "CustomerList", "CustomerSchedule", "Customers_list", "Customers_list1" }, ListNames(cut));
            Assert.Equal("Customers", List("Customers_list1").BusinessEntityName);
            // Adding a list marks this very solution as pending in the app state.
            Assert.Same(solution, Services.GetRequiredService<IEditorAppState>().PendingSolution);

            // The new list shows its properties at once.
            Row(cut, "Customers_list1").Children[0].Click();
            // PostalCode comes from the second base entity, so the expanded new list covers both
            // of the entity's base entities.
            Assert.Contains(cut.FindAll(".custom-hoverable-table tbody tr"), r => r.TextContent.Trim() == "PostalCode");
        }

        [Fact]
        public void DeleteAfterTheConfirmRemovesTheListsOneAfterAnother()
        {
            // The confirm answer is set up before rendering, so the first delete already gets it.
            ConfirmWith(true);
            var cut = RenderList();

            Row(cut, "CustomerSchedule").QuerySelector("button").Click();
            // The two deletes run one after another on the same rendered component, each asking
            // for confirmation.
            Row(cut, "CustomerList").QuerySelector("button").Click();

            Assert.Empty(ListNames(cut));
            // With no rows left the table shows this placeholder text.
            Assert.Contains("No BEList", cut.Markup);
            Assert.Null(List("CustomerList"));
            // ProductList belongs to another entity and survives, so a delete removes only the
            // list clicked.
            Assert.NotNull(List("ProductList"));
            Assert.Same(solution, Services.GetRequiredService<IEditorAppState>().PendingSolution);
        }

        [Fact]
        public void ADeclinedConfirmKeepsTheListAndASystemListCannotBeDeleted()
        {
            // Setting Level before rendering draws CustomerList as a system list whose delete
            // button has no click handler, so bunit throws MissingEventHandlerException.
            List("CustomerList").Level = "System";
            ConfirmWith(false);
            var cut = RenderList();

            Row(cut, "CustomerSchedule").QuerySelector("button").Click();
            Assert.Throws<MissingEventHandlerException>(() => Row(cut, "CustomerList").QuerySelector("button").Click());

            // Only the declined delete of CustomerSchedule asks; the system list never reaches the
            // confirm prompt.
            Assert.Single(JSInterop.Invocations, i => i.Identifier == "confirm");
            Assert.Contains("disabled-button", Row(cut, "CustomerList").QuerySelector("button").ClassName);
            Assert.Equal(new[] { "CustomerList", "CustomerSchedule" }, ListNames(cut));
            Assert.NotNull(List("CustomerSchedule"));
            // With nothing deleted the solution is not marked pending.
            Assert.Null(Services.GetRequiredService<IEditorAppState>().PendingSolution);
        }

        [Fact]
        public void SelectingAListOrTabWritesTheAddressAndTheAddressSelectsListAndTab()
        {
            var cut = RenderList("/CustomerSchedule/OptimizedQueries");
            // An address ending in the OptimizedQueries tab opens that tab, which only shows
            // placeholder text.
            Assert.Contains("Under Development", cut.Markup);

            // The address the Attributes tab writes selects it again.
            cut.Render(p => p.Add(c => c.Uri, Path("/CustomerSchedule/Attribute")));
            // The attribute input uses the list's name as its placeholder and shows the list's UI
            // name as its value.
            Assert.Equal("Customers by date", cut.Find("input[placeholder=CustomerSchedule]").GetAttribute("value"));

            Row(cut, "CustomerList").Click();
            // Selecting a list by its row writes the Attribute tab into the address.
            Assert.EndsWith("/Editor/7/BusinessEntities/Customers/List/CustomerList/Attribute", Address);
            Assert.Contains("active", Row(cut, "CustomerList").ClassName);
            Assert.NotNull(cut.Find("input[placeholder=CustomerList]"));

            ClickTab(cut, "Query Extensions");
            // The "Query Extensions" header maps to the QueryExtensions address segment.
            Assert.EndsWith("/List/CustomerList/QueryExtensions", Address);
        }

        [Fact]
        public void TheArrowExpandsAListIntoItsPropertiesGroupedByBaseEntity()
        {
            // CustomerSchedule is the selected list, so the test can check that the arrow on
            // another row leaves the selection alone.
            var cut = RenderList("/CustomerSchedule/Attribute");

            Row(cut, "CustomerList").Children[0].Click();

            var texts = cut.FindAll(".custom-hoverable-table tbody tr").Select(r => r.TextContent.Trim()).ToList();
            // Expanded rows: the list, a header per base entity followed by that entity's
            // properties, then the next list.
            Assert.Equal(new[] { "CustomerList", "Customer", "Id", "Name", "Email", "CreatedOn", "CustomerAddress", "CustomerId", "Street", "City", "PostalCode", "CustomerSchedule" }, texts);
            // The arrow does not select the list.
            Assert.DoesNotContain("active", Row(cut, "CustomerList").ClassName);
        }

        [Fact]
        public void ListAttributesAreWrittenToTheList()
        {
            // The reference is taken before rendering; the edits below must land in this same
            // object.
            var list = List("CustomerList");
            var cut = RenderList("/CustomerList/Attribute");

            cut.Find("input[placeholder=CustomerList]").Change("Our customers");
            // The second textbox of the attribute form edits EditedName, so this lookup depends on
            // field order.
            cut.FindAll("input.e-textbox")[1].Change("Customers2");
            cut.Find(".silver-dynamic-variable-textbox input").Change("/customers/{Id}");
            // The first three switches map, in order, to AllowListEdit (a bool) and to ShowTitle
            // and AllowSearch (stored as the strings "true"/"false").
            for (int i = 0; i < 3; i++)
                cut.FindAll("input.e-switch")[i].Change(false);
            // The only "True" button on the form sets AllowExcelExportFunction to the string
            // "true".
            ClickButton(cut, "True");

            Assert.Equal("Our customers", list.UiName);
            Assert.Equal("Customers2", list.EditedName);
            Assert.Equal("/customers/{Id}", list.NavigationUrl);
            Assert.False(list.AllowListEdit);
            Assert.Equal("false", list.ShowTitle);
            Assert.Equal("false", list.AllowSearch);
            Assert.Equal("true", list.AllowExcelExportFunction);
        }

        [Fact]
        public void QueryExtensionsEditTheListsWhereAndOptimizedQueriesIsUnderDevelopment()
        {
            var cut = RenderList("/CustomerList/QueryExtensions");

            // The where text goes straight into the list's OleDB query extensions.
            cut.Find(".query-where textarea").Change("Name <> ''");

            Assert.Equal("Name <> ''", List("CustomerList").Domain.OleDB.QueryExtensions.Where.Clause);
            Assert.NotNull(cut.Find(".query-order-by"));

            ClickTab(cut, "Optimized Queries");
            Assert.Contains("Under Development", cut.Markup);
        }

        [Fact]
        public void AColumnOverrideEditsTheListsCopyOfThePropertyAndUseDefaultsRestoresIt()
        {
            var cut = RenderList("/CustomerList");
            // The arrow expands the list; then selecting the Email row opens its column override.
            Row(cut, "CustomerList").Children[0].Click();
            Row(cut, "Email").Click();
            // The list's own entry for Email, whose Property is a copy of the entity's property.
            var email = List("CustomerList").Properties.Single(p => p.Property.BaseEntityPropertyName == "Email");

            // Turning the first switch on sets Override on the list's entry.
            cut.Find("input.e-switch").Change(true);
            Assert.True(email.Override);
            // Selecting the row again redraws it with the clone icon that marks an override.
            Row(cut, "Email").Click();
            Assert.NotNull(Row(cut, "Email").QuerySelector(".fa-clone"));
            ClickButton(cut, "False");
            Assert.Equal("false", email.Visible);

            // Opening the List accordion section of the override must not move the address to a
            // /Properties/ path.
            cut.FindAll(".e-acrdn-header").First(h => h.TextContent.Contains("List")).Click();
            Assert.DoesNotContain("/Properties/", Address);
            cut.Find("input[placeholder='E.g. 100px']").Change("120px");
            Assert.Equal("120px", email.Property.List.ColumnWidth);

            var entityProperty = solution.BusinessEntities.Single(b => b.Name == "Customers").BaseEntity.SelectMany(b => b.Property).Single(p => p.BaseEntityPropertyName == "Email");
            // The entity's own Email property keeps its width, so the override edited only the
            // list's copy.
            Assert.NotEqual("120px", entityProperty.List?.ColumnWidth);

            // Use Defaults puts a fresh copy of the entity's property in place: a different
            // instance with the same column width.
            ClickButton(cut, "Use Defaults");
            Assert.NotSame(entityProperty, email.Property);
            Assert.Equal(entityProperty.List?.ColumnWidth, email.Property.List?.ColumnWidth);
        }

        [Fact]
        public void ThroughTheRouterTheAddressOpensListAndTabAndTheListSectionKeepsItsAddress()
        {
            var navigation = Services.GetRequiredService<NavigationManager>();
            // The address is set before Routes renders, so the router opens CustomerSchedule on
            // the QueryExtensions tab.
            navigation.NavigateTo(Path("/CustomerSchedule/QueryExtensions"));
            var app = Render<Routes>();

            Assert.Contains("active", app.FindAll(".custom-hoverable-table tbody tr").First(r => r.TextContent.Trim() == "CustomerSchedule").ClassName);
            Assert.NotNull(app.Find(".query-where textarea"));

            app.FindAll(".custom-hoverable-table tbody tr").First(r => r.TextContent.Trim() == "CustomerList").Click();
            // Clicking a list through the router writes the Attribute tab, as in the standalone
            // component.
            Assert.EndsWith(Path("/CustomerList/Attribute"), navigation.Uri);
            Assert.Equal("All customers", app.Find("input[placeholder=CustomerList]").GetAttribute("value"));

            // Opening a section of a column override stays in the List section.
            app.FindAll(".custom-hoverable-table tbody tr").First(r => r.TextContent.Trim() == "CustomerList").Children[0].Click();
            // Expanding CustomerList and selecting City opens the column override for City.
            app.FindAll(".custom-hoverable-table tbody tr").First(r => r.TextContent.Trim() == "City").Click();
            app.Find(".e-switch").Change(true);
            // Last, together with the "Searches" filter, picks the Search section header of the
            // override.
            app.FindAll(".e-acrdn-header").Last(h => h.TextContent.Trim().StartsWith("Search")
                && !h.TextContent.Contains("Searches")).Click();
            // Opening that section leaves the address at the list's Attribute tab.
            Assert.EndsWith(Path("/CustomerList/Attribute"), navigation.Uri);
            Assert.Contains("Search Operator", app.Markup);
        }
    }
}
