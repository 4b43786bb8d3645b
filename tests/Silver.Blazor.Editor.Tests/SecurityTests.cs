/*
 * Exercises the Security section of the business entity editor through bUnit. Each test takes an
 * entity from the solution held by the registered ISolutionService and renders BusinessEntityPage
 * at a Security tab address. It then clicks or changes elements and checks both the markup and the
 * edit model. Model objects are read before rendering and asserted on afterwards, so the tests
 * need the page to change those same instances. Deletes go through a JavaScript confirm that bUnit
 * intercepts; until that confirm has a true result, the click removes nothing.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor.Pages;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services;
using Xunit;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>The Security section of a business entity and its shield indicator.</summary>
    public class SecurityTests : EditorTestContext
    {
        /// <summary>
        /// Read once in the constructor; xUnit builds a new test class instance for each test.
        /// </summary>
        private readonly SilverSolution solution;

        public SecurityTests()
        {
            solution = Services.GetRequiredService<ISolutionService>().Solution;
        }

        /// <summary>
        /// Single throws when no entity, or more than one, has the name, so a wrong name fails the
        /// test at lookup.
        /// </summary>
        private BusinessEntityEditModel Entity(string name) => solution.BusinessEntities.Single(b => b.Name == name);

        /// <summary>
        /// Path("Customers", "Filters") gives
        /// /Editor/7/BusinessEntities/Customers/Security/Filters; the 7 matches the SolutionId that
        /// RenderSecurity passes.
        /// </summary>
        private static string Path(string entity, string rest) => $"/Editor/7/BusinessEntities/{entity}/Security/{rest}";

        /// <summary>The business entity page at an address in the entity's Security section.</summary>
        private IRenderedComponent<BusinessEntityPage> RenderSecurity(BusinessEntityEditModel bse, string tab)
        {
            // Navigates before rendering so the NavigationManager already holds the Security
            // address when the page renders; Rest repeats the same tail as a parameter.
            Services.GetRequiredService<NavigationManager>().NavigateTo(Path(bse.Name, tab));
            return Render<BusinessEntityPage>(p => p.Add(c => c.SolutionId, "7").Add(c => c.Name, bse.Name).Add(c => c.Rest, "Security/" + tab));
        }

        /// <summary>
        /// Takes the first row whose text contains the value, so a name contained in an earlier
        /// row's text would pick that earlier row.
        /// </summary>
        private static IElement Row(IRenderedComponent<BusinessEntityPage> cut, string text) =>
            cut.FindAll("tbody tr").First(r => r.TextContent.Contains(text));

        /// <summary>
        /// Scoped to the open dialog's content so inputs on the page behind it are not matched.
        /// </summary>
        private static void Change(IRenderedComponent<BusinessEntityPage> cut, string selector, string value) =>
            cut.Find(".e-dlg-content " + selector).Change(value);

        /// <summary>
        /// Compares trimmed text for equality, so the label must match exactly apart from
        /// surrounding whitespace.
        /// </summary>
        private static void ClickButton(IRenderedComponent<BusinessEntityPage> cut, string text) =>
            cut.FindAll("button").First(b => b.TextContent.Trim() == text).Click();

        /// <summary>
        /// The handler is answered true up front, so confirms raised after this call resolve at
        /// once; tests call it only after checking that an unanswered delete removes nothing.
        /// </summary>
        private void AcceptConfirms() => JSInterop.Setup<bool>("confirm", _ => true).SetResult(true);

        [Fact]
        public void AddSecurityGivesDefaultRulesAndADimmedShield()
        {
            var products = Entity("Products");
            var cut = RenderSecurity(products, "Attribute");
            // Products starts without a Security block, and the page says so in its markup.
            Assert.Contains("Security is null", cut.Markup);

            ClickButton(cut, "Add Security");

            // The new block holds Allow for create, retrieve and update, and Block for delete.
            Assert.Equal(new[] { "Allow", "Allow", "Allow", "Block" },
                new[] { products.Security.Create, products.Security.Retrieve, products.Security.Update, products.Security.Delete });
            // With these defaults the shield is dimmed by the opacity-2 class.
            Assert.Contains("opacity-2", cut.Find("i.fa-shield-alt").ClassName);
            // One rule button group for each of the four operations.
            Assert.Equal(4, cut.FindAll(".state-method-buttons").Count);
        }

        [Fact]
        public void AttributeTabSetsRulesAndFlagsAndTheShieldFollows()
        {
            var customers = Entity("Customers");
            var cut = RenderSecurity(customers, "Attribute");
            // The shield's link goes to the Security root, without a tab segment.
            Assert.Equal("/Editor/7/BusinessEntities/Customers/Security", cut.Find("a:has(i.fa-shield-alt)").GetAttribute("href"));
            // Customers starts with mixed rules, and the shield carries text-orange.
            Assert.Contains("text-orange", cut.Find("i.fa-shield-alt").ClassName);
            // Each row shows the entity's current rule.
            Assert.Equal(new[] { "Allow", "PreCheck", "PreCheck", "Block" },
                cut.FindAll(".state-method-buttons .active").Select(b => b.TextContent.Trim()));

            // Queries the groups again on each pass, so every click uses the markup after the
            // previous click's re-render.
            void SetAll(string rule)
            {
                for (var i = 0; i < 4; i++)
                    cut.FindAll(".state-method-buttons")[i].QuerySelectorAll("button").First(b => b.TextContent == rule).Click();
            }

            SetAll("Allow");
            Assert.Equal("Allow", customers.Security.Delete);
            // Four Allow rules give text-green; four Block rules, set below, give text-danger.
            Assert.Contains("text-green", cut.Find("i.fa-shield-alt").ClassName);

            // The switch and the confirmation text box write straight to the model, with no dialog
            // or save step.
            cut.FindAll("tbody tr").First(r => r.TextContent.Contains("Allow External User")).QuerySelector("input.e-switch").Change(true);
            cut.Find("input.e-textbox").Change("Really delete?");
            Assert.True(customers.Security.AllowExternalUser);
            Assert.Equal("Really delete?", customers.Security.DeleteConfirmation);

            SetAll("Block");
            Assert.Contains("text-danger", cut.Find("i.fa-shield-alt").ClassName);
        }

        [Fact]
        public void PreChecksAreAddedEditedAndReprioritised()
        {
            // Customers starts with OwnCustomersOnly at priority 1 and NoUpdateOfOldCustomers at
            // priority 2.
            var prechecks = Entity("Customers").Security.PreChecks.PreCheck;
            var cut = RenderSecurity(Entity("Customers"), "Prechecks");

            // The green header button opens an empty pre-check dialog.
            cut.Find(".card-header button.text-success").Click();
            Change(cut, "input.e-textbox", "OnlyWeekdays");
            ClickButton(cut, "Add");
            var added = prechecks.Single(p => p.Name == "OnlyWeekdays");
            // With priorities 1 and 2 taken, the new pre-check gets 3.
            Assert.Equal(3, added.Priority);
            Assert.Contains("OnlyWeekdays", cut.Markup);

            // The pencil and a double-click open the row's dialog; edits land on the pre-check.
            Row(cut, "OnlyWeekdays").QuerySelector("button.text-primary .fa-edit").ParentElement.Click();
            Change(cut, "input.e-textbox", "Weekdays");
            ClickButton(cut, "Update");
            // Update renames the same object that Add created, so the earlier reference sees the
            // change.
            Assert.Equal("Weekdays", added.Name);
            // A double-click opens the dialog with the pre-check's name in its header.
            Row(cut, "OwnCustomersOnly").DoubleClick();
            Assert.Contains("OwnCustomersOnly", cut.Find(".e-dlg-header-content").TextContent);

            // The down arrow of priority 1 swaps it with the next one; the table follows the order.
            Row(cut, "OwnCustomersOnly").QuerySelector(".fa-arrow-alt-circle-down").ParentElement.Click();
            Assert.Equal(2, prechecks.Single(p => p.Name == "OwnCustomersOnly").Priority);
            Assert.Equal(1, prechecks.Single(p => p.Name == "NoUpdateOfOldCustomers").Priority);
            Assert.StartsWith("NoUpdateOfOldCustomers", cut.FindAll("tbody tr")[0].TextContent.Trim());
        }

        [Fact]
        public void PreCheckArrowsFollowTheOrderAndAllowGaps()
        {
            var prechecks = Entity("Customers").Security.PreChecks.PreCheck;
            // Leaves a gap: the priorities are now 1 and 3.
            prechecks[1].Priority = 3;
            var cut = RenderSecurity(Entity("Customers"), "Prechecks");

            // No up arrow on the first priority, no down arrow on the last.
            Assert.Contains("invisible", Row(cut, "OwnCustomersOnly").QuerySelector(".fa-arrow-alt-circle-up").ParentElement.ClassName);
            // NoUpdateOfOldCustomers at 3 is still last, so the arrows follow the order, not
            // consecutive numbers.
            Assert.Contains("invisible", Row(cut, "NoUpdateOfOldCustomers").QuerySelector(".fa-arrow-alt-circle-down").ParentElement.ClassName);

            Row(cut, "NoUpdateOfOldCustomers").QuerySelector(".fa-arrow-alt-circle-up").ParentElement.Click();

            // The two priority values trade, 1 and 3 becoming 3 and 1, while the list order in the
            // model stays the same.
            Assert.Equal(new[] { 3, 1 }, prechecks.Select(p => p.Priority));
        }

        [Fact]
        public void DeletingAPreCheckNeedsTheConfirmAndKeepsTheOtherRowsEditable()
        {
            var prechecks = Entity("Customers").Security.PreChecks.PreCheck;
            var cut = RenderSecurity(Entity("Customers"), "Prechecks");

            // No confirm answer is set yet, so this click leaves both pre-checks.
            Row(cut, "OwnCustomersOnly").QuerySelector("button.text-danger").Click();
            Assert.Equal(2, prechecks.Count);

            // This handler stays pending until SetResult answers it; the removal then finishes
            // asynchronously, hence WaitForAssertion.
            var confirm = JSInterop.Setup<bool>("confirm", _ => true);
            Row(cut, "OwnCustomersOnly").QuerySelector("button.text-danger").Click();
            confirm.SetResult(true);

            cut.WaitForAssertion(() => Assert.DoesNotContain("OwnCustomersOnly", cut.Markup));
            Assert.Equal("NoUpdateOfOldCustomers", prechecks.Single().Name);
            // The remaining row's edit button still opens its own dialog after the removal
            // re-render.
            Row(cut, "NoUpdateOfOldCustomers").QuerySelector(".fa-edit").ParentElement.Click();
            Assert.Contains("NoUpdateOfOldCustomers", cut.Find(".e-dlg-header-content").TextContent);
        }

        [Fact]
        public void FiltersAreAddedWithALookupEditedAndDeleted()
        {
            var filters = Entity("Customers").Security.Filters.Filter;
            var cut = RenderSecurity(Entity("Customers"), "Filters");

            cut.Find(".card-header button.text-success").Click();
            Change(cut, "input.e-textbox", "ManagersOnly");
            // The In-Lookup row is absent until the operator is set.
            Assert.DoesNotContain("In-Lookup", cut.Find(".e-dlg-content").TextContent);
            // Index 1 is the dialog's second dropdown toggle.
            PickInDialog(cut, 1, "In lookup");
            cut.FindAll(".e-dlg-content tr").Single(r => r.TextContent.StartsWith("In-Lookup")).QuerySelector("select").Change("ManagerEmails");
            ClickButton(cut, "Add");
            var added = filters.Single(f => f.Name == "ManagersOnly");
            // Choosing "In lookup" stores the operator as In, and the chosen lookup goes to
            // InLookUp.
            Assert.Equal(("In", "ManagerEmails"), (added.Operator, added.InLookUp));

            Row(cut, "BerlinOnly").DoubleClick();
            Change(cut, "input.e-textbox", "HamburgOnly");
            ClickButton(cut, "Update");
            Assert.Contains("HamburgOnly", Row(cut, "HamburgOnly").TextContent);

            // Customers starts with one filter, BerlinOnly, so after the rename and delete only
            // the added one is left.
            AcceptConfirms();
            Row(cut, "HamburgOnly").QuerySelector("button.text-danger").Click();
            Assert.Equal("ManagersOnly", filters.Single().Name);
        }

        [Fact]
        public void ExceptionsAreAddedEditedAndDeleted()
        {
            // Customers starts with one exception, ManagerEmails, stored with the In operator.
            var exceptions = Entity("Customers").Security.Exceptions.Exception;
            var cut = RenderSecurity(Entity("Customers"), "Exceptions");

            // A stored "In" operator shows the lookup the exception uses.
            Row(cut, "ManagerEmails").QuerySelector("button.text-primary").Click();
            Assert.Contains("In-Lookup", cut.Find(".e-dlg-content").TextContent);
            Change(cut, "input.e-textbox", "Managers");
            ClickButton(cut, "Update");
            Assert.Equal("Managers", exceptions.Single().Name);

            cut.Find(".card-header button.text-success").Click();
            Change(cut, "input.e-textbox", "Admins");
            ClickButton(cut, "Add");
            // Add appends, so the new exception follows the existing one.
            Assert.Equal(new[] { "Managers", "Admins" }, exceptions.Select(e => e.Name));

            Row(cut, "Managers").QuerySelector("button.text-danger").Click();
            // Without a confirm answer the first delete click removes nothing.
            Assert.Equal(2, exceptions.Count);
            AcceptConfirms();
            Row(cut, "Managers").QuerySelector("button.text-danger").Click();
            Assert.Equal("Admins", exceptions.Single().Name);
        }

        [Fact]
        public void TabsFollowTheAddressAndChoosingOneUpdatesIt()
        {
            var cut = RenderSecurity(Entity("Customers"), "Filters");
            Assert.Contains("BerlinOnly", cut.Markup);

            // Choosing a toolbar tab updates the address and renders that tab's content.
            cut.Find(".e-toolbar-item#Exceptions").Click();

            var navigation = Services.GetRequiredService<NavigationManager>();
            Assert.EndsWith(Path("Customers", "Exceptions"), navigation.Uri);
            Assert.Contains("ManagerEmails", cut.Markup);
        }

        /// <summary>Opens the dialog's n-th dropdown list and picks the item with the given text.</summary>
        private static void PickInDialog(IRenderedComponent<BusinessEntityPage> cut, int index, string text)
        {
            // Counts toggles in document order within the dialog; the items are searched after the
            // toggle click.
            cut.FindAll(".e-dlg-content .e-ddl-toggle")[index].Click();
            cut.FindAll(".e-dlg-content .e-list-item").First(i => i.TextContent.Trim() == text).Click();
        }
    }
}
