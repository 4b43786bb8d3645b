/*
 * Drives BusinessEntityPage for Customers through its Quick editor, Actions and Info tabs, and
 * renders the list picker, property multi-select and ListColumnField warning on their own. Page
 * renders first move the NavigationManager to the same address they pass in as Rest, so the page
 * and the address agree. The quick editor's group change re-renders after the event returns, so
 * lookups, events and checks on it run inside WaitForAssertion retries. The chosen group is
 * observed through JSInterop.Invocations for setCookie calls and fed back through a stubbed
 * getCookie result.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Blazor.Editor.Pages;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services;
using Xunit;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>
    /// The business entity page's Quick editor, Actions and Info tabs, and the list
    /// picker, property multi-select and ListColumnField warning, on the demo entity Customers.
    /// </summary>
    public class QuickEditorTests : EditorTestContext
    {
        /// <summary>
        /// No trailing slash; RenderPage adds it before the rest.
        /// </summary>
        private const string Page = "/Editor/7/BusinessEntities/Customers";
        /// <summary>
        /// The group buttons are the direct button children of this button bar.
        /// </summary>
        private const string GroupButtons = "div.btn-group.py-2 > button";
        /// <summary>
        /// The group names in the order the button bar shows them.
        /// </summary>
        private static readonly string[] Groups = { "Attributes", "Label", "Input", "List", "Search", "Source" };
        private readonly SilverSolution solution;
        private readonly BusinessEntityEditModel customers;

        public QuickEditorTests()
        {
            solution = Services.GetRequiredService<ISolutionService>().Solution;
            customers = solution.BusinessEntities.Single(b => b.Name == "Customers");
            // As in the browser after prerendering: the page shows the quick editor only then.
            Renderer.SetRendererInfo(new RendererInfo("Server", true));
        }

        private IRenderedComponent<BusinessEntityPage> RenderPage(string rest)
        {
            Services.GetRequiredService<NavigationManager>().NavigateTo(Page + "/" + rest);
            // SolutionId "7" and Name "Customers" match the address in Page, and Rest repeats what
            // follows it, e.g. "QuickEditor/Label".
            return Render<BusinessEntityPage>(p => p.Add(c => c.SolutionId, "7").Add(c => c.Name, "Customers").Add(c => c.Rest, rest));
        }

        /// <summary>
        /// RenderQuick("/search") opens the address ".../QuickEditor/search".
        /// </summary>
        private IRenderedComponent<QuickEditorTabCompnent> RenderQuick(string rest) =>
            RenderPage("QuickEditor" + rest).FindComponent<QuickEditorTabCompnent>();

        /// <summary>
        /// Null while no button is active; SingleOrDefault throws if two are.
        /// </summary>
        private static string ActiveGroup(IRenderedComponent<QuickEditorTabCompnent> cut) =>
            cut.FindAll(GroupButtons + ".active").SingleOrDefault()?.TextContent.Trim();

        /// <summary>
        /// Triggers an event on elements found anew, again if a late render (the group change
        /// finishes after a delay) replaced them before the event arrived.
        /// </summary>
        private static void Act(IRenderedComponent<QuickEditorTabCompnent> cut, Action trigger) => cut.WaitForAssertion(trigger);

        private static void ClickGroup(IRenderedComponent<QuickEditorTabCompnent> cut, string group) =>
            Act(cut, () => cut.FindAll(GroupButtons).Single(b => b.TextContent.Trim() == group).Click());

        /// <summary>
        /// Rows marked drag-zone are drop targets added while a drag runs, not properties.
        /// </summary>
        private static List<IElement> Rows(IRenderedComponent<QuickEditorTabCompnent> cut) =>
            cut.FindAll("tbody tr").Where(r => !r.ClassList.Contains("drag-zone")).ToList();

        /// <summary>
        /// Only the first child node of the first cell is read, so other content in that cell is
        /// left out of the name.
        /// </summary>
        private static List<string> RowNames(IRenderedComponent<QuickEditorTabCompnent> cut) =>
            Rows(cut).Select(r => r.Children[0].ChildNodes[0].TextContent).ToList();

        /// <summary>
        /// Finds the property in Customers' own base entities, the objects the quick editor edits.
        /// </summary>
        private Property Prop(string baseEntity, string name) =>
            customers.BaseEntity.Single(b => b.Name == baseEntity).Property.Single(p => p.BaseEntityPropertyName == name);

        private string Address => Services.GetRequiredService<NavigationManager>().Uri;

        private void AssertCookie(string group) =>
            Assert.Contains(JSInterop.Invocations, i => i.Identifier == "silverJs.setCookie" && (string)i.Arguments[1] == group);

        [Fact]
        public void QuickEditorShowsEveryPropertyInEachGroupWithHeadersAsWideAsTheRowsAndEditsWriteTheModel()
        {
            var cut = RenderQuick("");
            // With no group in the address or cookie the editor starts on Attributes.
            cut.WaitForAssertion(() => Assert.Equal("Attributes", ActiveGroup(cut)));
            Assert.Equal(Groups, cut.FindAll(GroupButtons).Select(b => b.TextContent.Trim()));
            // The rows hold the properties of both base entities in one table.
            Assert.Equal(new[] { "Id", "Name", "Email", "CreatedOn", "CustomerId", "Street", "City", "PostalCode" }, RowNames(cut));

            foreach (var group in Groups)
            {
                ClickGroup(cut, group);
                cut.WaitForAssertion(() => Assert.Equal(group, ActiveGroup(cut)));
                // The group header spans, and the column headers name, exactly the cells of each row.
                int cells = Rows(cut)[0].Children.Length - 1;
                Assert.Equal(cells.ToString(), cut.Find("thead th[colspan]").GetAttribute("colspan"));
                Assert.Equal(cells + 1, cut.FindAll("thead tr")[1].Children.Length);
                Assert.All(Rows(cut), r => Assert.Equal(cells + 1, r.Children.Length));
            }

            ClickGroup(cut, "Attributes");
            // Row 6 is City; its first textbox edits the business entity property name.
            Act(cut, () => Rows(cut)[6].QuerySelector("input.e-textbox").Change("Town"));
            Assert.Equal("Town", Prop("CustomerAddress", "City").BusinessEntityPropertyName);

            ClickGroup(cut, "Input");
            // Flipping the current value keeps the check independent of what the demo stores.
            bool shown = Prop("Customer", "Email").Input.ShowOnAddNew;
            Act(cut, () => Rows(cut)[2].QuerySelector("input.e-switch").Change(!shown));
            Assert.Equal(!shown, Prop("Customer", "Email").Input.ShowOnAddNew);

            ClickGroup(cut, "List");
            // Row 1 is Name; its "False" button stores the string "false" in ListColumnField.
            Act(cut, () => Rows(cut)[1].QuerySelectorAll("button").First(b => b.TextContent == "False").Click());
            Assert.Equal("false", Prop("Customer", "Name").List.ListColumnField);
        }

        [Fact]
        public void TheGroupIsKeptInTheAddressAndTheCookieAndComesBackFromEither()
        {
            var cut = RenderQuick("");
            ClickGroup(cut, "Label");
            cut.WaitForAssertion(() => AssertCookie("Label"));
            // Choosing a group writes it both to the cookie and to the address.
            Assert.EndsWith(Page + "/QuickEditor/Label", Address);

            // From the address (any case), which is then written to the cookie.
            cut = RenderQuick("/search");
            cut.WaitForAssertion(() => Assert.Equal("Search", ActiveGroup(cut)));
            cut.WaitForAssertion(() => AssertCookie("Search"));

            // From the cookie when the address names no group.
            JSInterop.Setup<string>("silverJs.getCookie", "BeQuickEditorDisplayRole").SetResult("Source");
            cut = RenderQuick("");
            cut.WaitForAssertion(() => Assert.Equal("Source", ActiveGroup(cut)));
            // A group taken from the cookie is also written back into the address.
            cut.WaitForAssertion(() => Assert.EndsWith(Page + "/QuickEditor/Source", Address));
        }

        [Fact]
        public void DragAndDropMovesThePropertyAmongTheRowsDrawnAndRenumbersTheOrdinalPositions()
        {
            // Street is drawn first, though its base entity comes second.
            Prop("CustomerAddress", "Street").OrdinalPosition = 1;
            var cut = RenderQuick("");
            // Rows are drawn by ordinal position across both base entities, so Street, set to 1,
            // comes first.
            Assert.Equal(new[] { "Street", "Id", "Name", "Email", "CreatedOn", "CustomerId", "City", "PostalCode" }, RowNames(cut));

            // City dropped on Id lands before Id.
            Act(cut, () => Rows(cut)[6].Children[0].Drag());
            // Starting the drag on City adds 7 drop-zone rows between the drawn rows.
            Assert.Equal(7, cut.FindAll("tbody tr.drag-zone").Count);
            // Row 1 is Id; dropping on a row places the dragged property before it.
            Act(cut, () => Rows(cut)[1].Children[0].Drop());

            var moved = new[] { "Street", "City", "Id", "Name", "Email", "CreatedOn", "CustomerId", "PostalCode" };
            Assert.Equal(moved, RowNames(cut));
            var all = customers.BaseEntity.SelectMany(b => b.Property);
            Assert.Equal(moved, all.OrderBy(p => p.OrdinalPosition).Select(p => p.BaseEntityPropertyName));
            // After a drop the positions are renumbered 100 to 107 in the drawn row order.
            Assert.Equal(Enumerable.Range(100, 8), all.Select(p => p.OrdinalPosition).Order());

            // Id dropped on the zone below Email lands after Email.
            Act(cut, () => Rows(cut)[2].Children[0].Drag());
            Act(cut, () =>
            {
                // SkipWhile stops at the Email row, so ElementAt(1) is the row right below it,
                // which must be a drop zone.
                var zone = cut.FindAll("tbody tr").SkipWhile(r => !r.TextContent.StartsWith("Email")).ElementAt(1);
                Assert.Contains("drag-zone", zone.ClassName);
                zone.Drop();
            });
            Assert.Equal(new[] { "Street", "City", "Name", "Email", "Id", "CreatedOn", "CustomerId", "PostalCode" }, RowNames(cut));
            // Id is now fifth of the eight rows, so its position is 100 + 4.
            Assert.Equal(104, Prop("Customer", "Id").OrdinalPosition);
        }

        [Fact]
        public void ActionsAndInfoTabsOpenFromTheAddressAndTheTabBar()
        {
            var page = RenderPage("Actions");
            Assert.NotNull(page.FindComponent<ActionTabComponent>());
            Assert.Contains("Actions of ", page.Find(".main-action-page h4").TextContent);
            // The address alone selects the tab and marks its link active.
            Assert.Equal("Actions", page.Find("a.nav-link.active").TextContent);

            page = RenderPage("Info");
            Assert.NotNull(page.FindComponent<InfoTabCompnent>());
            Assert.Contains("Under development", page.Markup);
            // The Info tab shows only placeholder text and no action page.
            Assert.Empty(page.FindAll(".main-action-page"));
            Assert.Equal("Info", page.Find("a.nav-link.active").TextContent);
        }

        [Fact]
        public void ListPickerReportsThePickedListAndRefusesAVetoedOne()
        {
            // CustomerSchedule is passed as disabled, so the picker must refuse it.
            var vetoed = solution.BusinessEntityLists.Single(l => l.Name == "CustomerSchedule");
            var values = new List<string>();
            var selected = new List<BusinessEntityListEditModel>();
            var cut = Render<BusinessEntityListDropDownComponent>(p => p
                .Add(c => c.BusinessEntityName, "Customers")
                .Add(c => c.DisableItemList, new List<BusinessEntityListEditModel> { vetoed })
                .Add(c => c.ValueChanged, v => values.Add(v))
                .Add(c => c.OnEditModelSelect, l => selected.Add(l)));

            // Opens the popup and clicks the item whose text matches exactly.
            void Pick(string name)
            {
                cut.Find("button.e-ddl-toggle").Click();
                cut.FindAll("li.e-list-item").Single(li => li.TextContent == name).Click();
            }

            // Options, a local function declared below, opens the popup, reads the item names and
            // closes it again.
            Assert.Equal(new[] { "CustomerList", "CustomerSchedule" }, Options());
            Pick("CustomerList");
            Pick("CustomerSchedule");

            // Picking the disabled list fired neither callback and left the shown value at
            // CustomerList.
            Assert.Equal(new[] { "CustomerList" }, values);
            Assert.Equal(new[] { "CustomerList" }, selected.Select(l => l.Name));
            Assert.Equal("CustomerList", cut.Find("button.e-ddl-toggle").TextContent);

            List<string> Options()
            {
                cut.Find("button.e-ddl-toggle").Click();
                var names = cut.FindAll("li.e-list-item").Select(li => li.TextContent).ToList();
                cut.Find("button.e-ddl-toggle").Click();
                return names;
            }
        }

        [Fact]
        public void PropertyMultiSelectGroupsByBaseEntityFiltersAndQualifiesPropertiesOutsideTheMainEntity()
        {
            // Stays null until the component reports its first change.
            List<string> value = null;
            var cut = Render<BusinessEntityPropertyDropDownMultiSelect>(p => p
                .Add(c => c.BusinessEntity, customers)
                .Add(c => c.OnlySearchableFields, true)
                .Add(c => c.ExcludedProperties, new List<string> { "Street" })
                .Add(c => c.IncludeBeName, true)
                .Add(c => c.ValueChanged, v => value = v));

            cut.Find("button.e-ddl-toggle").Click();
            // Items are grouped under one header per base entity.
            Assert.Equal(new[] { "Customer", "CustomerAddress" }, cut.FindAll("li.e-list-group-item").Select(li => li.TextContent));
            // Id is not searchable and Street is excluded.
            Assert.Equal(new[] { "Customer: Name", "Customer: Email", "Customer: CreatedOn", "CustomerAddress: CustomerId", "CustomerAddress: City", "CustomerAddress: PostalCode" },
                cut.FindAll("li.e-list-item").Select(li => li.TextContent.Trim()));

            cut.FindAll("li.e-list-item").Single(li => li.TextContent.Trim() == "Customer: Email").QuerySelector("input").Change(true);
            cut.FindAll("li.e-list-item").Single(li => li.TextContent.Trim() == "CustomerAddress: City").QuerySelector("input").Change(true);

            // A property of the main base entity is reported bare, one from another base entity as
            // "Base.Property", though both show as "Base: Property" chips.
            Assert.Equal(new[] { "Email", "CustomerAddress.City" }, value);
            Assert.Equal(new[] { "Customer: Email", "CustomerAddress: City" }, cut.FindAll(".e-chips").Select(c => c.TextContent));
        }

        [Fact]
        public void ListColumnFieldWarningContinuesOrOpensTheQuickEditorListGroup()
        {
            BusinessEntityEditModel continued = null;
            // Counts OnClose calls so the test can check the dialog closes once.
            int closed = 0;
            var cut = Render<ListColumnFieldConfirmationComponent>(p => p
                .Add(c => c.IsVisible, true)
                .Add(c => c.BSE, customers)
                .Add(c => c.Continue, b => continued = b)
                .Add(c => c.OnClose, () => closed++));
            // The text is joined across all nodes because the message can span several elements.
            Assert.Contains("There is no ListColumnField in Customers main BaseEntity properties.", string.Concat(cut.Nodes.Select(n => n.TextContent)));

            cut.FindAll("button").Single(b => b.TextContent.Trim() == "Continue anyway").Click();
            // Continue hands back the entity the warning was opened for.
            Assert.Same(customers, continued);

            cut.FindAll("button").Single(b => b.TextContent.Trim() == "Add Column").Click();
            Assert.EndsWith(Page + "/QuickEditor/List", Address);
            // Add Column moves the address to the quick editor's List group and closes the dialog
            // once.
            Assert.Equal(1, closed);

            // Without inclusive navigation the button is a link to the same address.
            cut.Render(p => p.Add(c => c.InclusiveNavigation, false));
            Assert.Equal(Page + "/QuickEditor/List", cut.Find("a.btn").GetAttribute("href"));
        }
    }
}
