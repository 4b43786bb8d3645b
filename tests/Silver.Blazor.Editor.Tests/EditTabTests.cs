/*
 * Exercises the business entity page of the demo solution through the router: its address-driven
 * accordion sections, the Edit tab's composition dialogs, the property list and each property
 * editor section. Tests navigate to an address, render Routes, then click, change or pick through
 * helpers that query the DOM again each time, and finally read the changed values back from the
 * shared SilverSolution. JavaScript confirms are answered through bUnit's JS interop mock set by
 * ConfirmWith, and Pending checks that an edit marked the solution in the app state. Events here
 * fire directly, not wrapped in a dispatcher call.
 */
using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;
using Silver.Blazor.Editor.Components.Solution.Cards.Utils;
using Silver.Blazor.Editor.Data;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Services;
using Syncfusion.Blazor.Navigations;
using Xunit;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>
    /// The business entity page and its Edit tab, through the program's router on the demo
    /// solution: Customers (Main Customer + synched CustomerAddress, with Security) and Products
    /// (Main Product only, no Security).
    /// </summary>
    public class EditTabTests : EditorTestContext
    {
        /// <summary>
        /// Addresses of the two demo business entities; sections and property names are appended as
        /// path segments.
        /// </summary>
        private const string Customers = "/Editor/7/BusinessEntities/Customers";
        private const string Products = "/Editor/7/BusinessEntities/Products";

        private SilverSolution Solution => Services.GetRequiredService<ISolutionService>().Solution;
        private NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();
        /// <summary>
        /// The unescaped path of the current address, without host or query, so it compares with
        /// the constants plus plain section names.
        /// </summary>
        private string Address => Uri.UnescapeDataString(new Uri(Navigation.Uri).AbsolutePath);
        /// <summary>
        /// True when the app state's PendingSolution is the loaded solution; tests expect it after
        /// edits that change the composition.
        /// </summary>
        private bool Pending => Services.GetRequiredService<IEditorAppState>().PendingSolution == Solution;

        private BusinessEntityEditModel Entity(string name) => Solution.BusinessEntities.First(x => x.Name == name);
        /// <summary>
        /// Property names of one base entity inside one business entity, in list order; First
        /// throws if either name is missing.
        /// </summary>
        private List<string> Names(string entity, string baseEntity) =>
            Entity(entity).BaseEntity.First(x => x.Name == baseEntity).Property.Select(p => p.BaseEntityPropertyName).ToList();

        private IRenderedComponent<Routes> Open(string path)
        {
            // Navigating before rendering lets the router open the addressed section on its first
            // render.
            Navigation.NavigateTo(path);
            return Render<Routes>();
        }

        /// <summary>
        /// Clicks directly, with no dispatcher wrapper; First throws if no element's trimmed text
        /// matches.
        /// </summary>
        private static void Click(IRenderedComponent<Routes> app, string selector, string text) =>
            app.FindAll(selector).First(e => e.TextContent.Trim() == text).Click();

        /// <summary>
        /// The header text must match exactly, untrimmed; the click goes to the parent of the
        /// header content.
        /// </summary>
        private static void Header(IRenderedComponent<Routes> app, string header) =>
            app.FindAll(".e-acrdn-header-content").First(e => e.TextContent == header).ParentElement.Click();

        private static IRenderedComponent<PropertyListRowComponent> Row(IRenderedComponent<Routes> app, string property) =>
            app.FindComponents<PropertyListRowComponent>().First(r => r.Instance.Property.BaseEntityPropertyName == property);

        /// <summary>Right-clicks a property row (the menu's JS calls OpenMenu) and picks an item.</summary>
        private static void RowMenu(IRenderedComponent<Routes> app, string property, string item)
        {
            var menu = Row(app, property).FindComponent<SfContextMenu<MenuItem>>();
            // OpenMenu is handed to the renderer's dispatcher; the next line then looks for its
            // items.
            menu.InvokeAsync(() => menu.Instance.OpenMenu(0, 0));
            // Items are compared by untrimmed text, so item must be the item's exact text.
            app.FindAll("li.e-menu-item").First(li => li.TextContent == item).Click();
        }

        /// <summary>Opens the index-th SfDropDownList under the selector (-1: the last) and picks the item whose text starts so.</summary>
        private static void Pick(IRenderedComponent<Routes> app, string selector, int index, string item)
        {
            // Found again on each use because the toggle click re-renders the list; with three
            // drop-downs, index -1 gives all[2].
            IElement DropDown() { var all = app.FindAll(selector + " .e-ddl"); return all[index < 0 ? all.Count - 1 : index]; }
            DropDown().QuerySelector("button.e-ddl-toggle").Click();
            // Takes the first item whose text starts with item and throws if none does.
            DropDown().QuerySelectorAll("li.e-list-item").First(li => li.TextContent.StartsWith(item)).Click();
        }

        /// <summary>"Add BaseEntity", then the base entity and the property synched to the entity's Id.</summary>
        private static void NewEntry(IRenderedComponent<Routes> app, string baseEntity, string property)
        {
            Click(app, "button", "Add BaseEntity");
            // The trailing "(" picks Customer and not CustomerAddress, whose text also starts with
            // "Customer".
            Pick(app, ".e-dialog", 0, baseEntity + "(");
            // The plain select chooses the entity's own property, Id here, that the entry is
            // synched to.
            app.Find(".e-dialog select").Change("Id");
            // The second drop-down names the base entity's property to synch, such as Id for
            // Customer or Street for CustomerAddress.
            Pick(app, ".e-dialog", 1, property);
        }

        /// <summary>Adds a property from the open "Add Available Properties" dialog.</summary>
        private static void AddAvailable(IRenderedComponent<Routes> app, string property) =>
            app.FindComponents<AvailablePropertiesComponent>().Single(d => d.Instance.IsVisible)
                .FindAll("tr").First(r => r.TextContent.Trim().StartsWith(property)).QuerySelector("button").Click();

        /// <summary>
        /// Answers every JS confirm call with answer whatever its arguments; tests call it before
        /// the click that asks.
        /// </summary>
        private void ConfirmWith(bool answer) => JSInterop.Setup<bool>("confirm", _ => true).SetResult(answer);

        [Fact]
        public void TheAddressOpensASection_AndExpandingOrCollapsingRewritesIt()
        {
            // Opening at a property's Label section makes Name the active row and shows its label
            // box.
            var app = Open(Customers + "/Properties/Name/Label");
            Assert.Equal("Name", app.Find("tr.active div[title]").GetAttribute("title"));
            Assert.NotNull(app.Find("input[placeholder='(Name) from BaseEntity Property Label']"));

            // Opening this section writes it into the address with its spaces removed and
            // collapses the Properties section.
            Header(app, "Attributes & Composition");
            Assert.Equal(Customers + "/Attributes&Composition", Address);
            Assert.Contains("Main Attributes", app.Markup);
            Assert.Empty(app.FindComponents<PropertiesComponent>());

            // A second click collapses it, and the address drops back to the entity's own.
            Header(app, "Attributes & Composition");
            Assert.Equal(Customers, Address);
            Assert.DoesNotContain("Main Attributes", app.Markup);

            // List opens the same way, at /List.
            Header(app, "List");
            Assert.Equal(Customers + "/List", Address);
            Assert.Contains("CustomerList", app.Markup);
        }

        [Fact]
        public void MainAttributesAndCardTemplateWriteTheEntity()
        {
            var app = Open(Customers + "/Attributes&Composition");
            // The Ui Name and Description boxes write to the entity on change, with no save step.
            app.Find("input[placeholder='Ui Name']").Change("Clients");
            app.Find("textarea[placeholder=Description]").Change("All clients.");
            var card = app.FindComponent<CardDropDownComponent>().Find("select");
            // The demo's card template is preselected before it is changed.
            Assert.True(card.QuerySelectorAll("option").Single(o => o.TextContent == "Customer contact card").HasAttribute("selected"));
            card.Change("Simple card");

            Assert.Equal("Clients", Entity("Customers").UiName);
            Assert.Equal("All clients.", Entity("Customers").Description);
            Assert.Equal("Simple card", Entity("Customers").CardTemplate);
        }

        [Fact]
        public void ReplyModeIsSetUpStepByStep()
        {
            var app = Open(Customers + "/Attributes&Composition");
            Click(app, "button", "Setup Reply Mode");
            var reply = app.FindComponent<ReplyModeComponent>();
            // Filled in order: controller, main key, then the inline switch, after which a second
            // property drop-down takes the inline parent.
            reply.FindComponent<ControllerDropDownComponent>().Find("select").Change("ProductController");
            reply.FindComponents<BusinessEntityPropertyDropDown>()[0].Find("select").Change("Id");
            reply.Find("input.e-switch").Change(true);
            reply.FindComponents<BusinessEntityPropertyDropDown>()[1].Find("select").Change("Name");

            var config = Entity("Customers").ReplyModeConfiguration;
            Assert.Equal(("ProductController", "Id", true, "Name"), (config.ControllerName, config.MainKeyProperty, config.EnableInline, config.InlineParentId));
        }

        [Fact]
        public void AddsASynchedBaseEntityAndItsProperties_ToAnEntityWithoutSecurity()
        {
            var app = Open(Products + "/Attributes&Composition");
            NewEntry(app, "Customer", "Id");
            // button.ms-auto is the dialog's save button.
            app.Find("button.ms-auto").Click();

            // A new entry is appended after the main base entity, with Create mode, Synched
            // behaviour and one property synched to Id.
            var added = Entity("Products").BaseEntity.Last();
            Assert.Equal(("Customer", "Create", "Synched"), (added.Name, added.AddNewMode, added.Behaviour));
            Assert.Equal("Id", added.Property.Single().SynchMasterPropertyName);

            AddAvailable(app, "Name");
            // The last close icon in the markup closes the available-properties dialog.
            app.FindAll(".e-dlg-closeicon-btn").Last().Click();
            Assert.Equal(new[] { "Id", "Name" }, Names("Products", "Customer"));
            // With a second base entity the composition becomes SynchedEntity.
            Assert.Equal("SynchedEntity", Entity("Products").Composition);
            Assert.True(Pending);
            // The composition table shows the entry's name followed by its mode.
            Assert.Contains(app.FindAll("tbody tr"), r => r.TextContent.StartsWith("CustomerCreate"));
        }

        [Fact]
        public void SavingANewEntryBeforeItsChoicesAddsNothing()
        {
            var app = Open(Products + "/Attributes&Composition");
            Click(app, "button", "Add BaseEntity");
            // Saving first with nothing chosen, then with only the base entity, leaves Products
            // with its single entry and the dialog still open.
            app.Find("button.ms-auto").Click();
            Pick(app, ".e-dialog", 0, "Customer(");
            app.Find("button.ms-auto").Click();

            Assert.Single(Entity("Products").BaseEntity);
            Assert.NotEmpty(app.FindAll(".e-dialog"));
        }

        [Fact]
        public void ANewEntryForABaseEntityAlreadyThereUpdatesIt()
        {
            var app = Open(Customers + "/Attributes&Composition");
            // CustomerAddress is already an entry, so the choice updates it instead of adding a
            // third.
            NewEntry(app, "CustomerAddress", "Street");
            Click(app, "button", "Apply Change");

            Assert.Equal(new[] { "Customer", "CustomerAddress" }, Entity("Customers").BaseEntity.Select(x => x.Name));
            // Single requires exactly one property synched to Id, so Street takes over from
            // CustomerId, which the demo synchs to Id.
            Assert.Equal("Street", Entity("Customers").BaseEntity[1].Property.Single(p => p.SynchMasterPropertyName == "Id").BaseEntityPropertyName);
        }

        [Fact]
        public void EditsModesAndCrudPosition_AndShowsTheWayToABlockingSecurity()
        {
            var app = Open(Customers + "/Attributes&Composition");
            // The first button of the CustomerAddress row opens its edit dialog.
            app.FindAll("tbody tr").First(r => r.TextContent.StartsWith("CustomerAddress")).QuerySelector("button").Click();
            // Delete mode starts disabled for this entry.
            Assert.True(app.FindAll(".e-btn-group button").Single(b => b.TextContent == "Delete").HasAttribute("disabled"));
            Click(app, ".e-btn-group button", "Both");
            // The numeric box sets CrudPosition.
            app.Find(".e-dialog input.e-numerictextbox").Change("5");
            Click(app, "button", "Apply Change");

            var address = Entity("Customers").BaseEntity.First(x => x.Name == "CustomerAddress");
            Assert.Equal(("Both", 5), (address.AddNewMode, address.CrudPosition));
            // Saving the other fields keeps CustomerId's synch to Id.
            Assert.Equal("Id", address.Property.First(p => p.BaseEntityPropertyName == "CustomerId").SynchMasterPropertyName);
            Assert.True(Pending);
            Assert.Empty(app.FindAll(".e-dialog"));

            app.FindAll("tbody tr").First(r => r.TextContent.StartsWith("CustomerAddress")).QuerySelector("button").Click();
            // Reopened, the dialog offers a button to the Security section, which rewrites the
            // address.
            app.Find("button[title='Navigate to security']").Click();
            Assert.Equal(Customers + "/Security", Address);
        }

        [Fact]
        public void AnUnmappedBaseEntityTakesTheChosenBaseEntityOnSave()
        {
            // Clearing every synch leaves CustomerAddress unmapped before the page renders.
            foreach (var p in Entity("Customers").BaseEntity[1].Property)
                p.SynchMasterPropertyName = null;
            var app = Open(Customers + "/Attributes&Composition");
            app.FindAll("tbody tr").First(r => r.TextContent.StartsWith("CustomerAddress")).QuerySelector("button").Click();
            // Picking Product replaces the unmapped entry rather than adding one.
            Pick(app, ".e-dialog", 0, "Product(");
            Click(app, "button", "Apply Change");

            Assert.Equal(new[] { "Customer", "Product" }, Entity("Customers").BaseEntity.Select(x => x.Name));
        }

        [Fact]
        public void RemovesANonMainBaseEntityAfterTheConfirm_TheMainOneIsLocked()
        {
            var app = Open(Customers + "/Attributes&Composition");
            // The main entry's row text starts with its name and mode, "CustomerBoth"; its second
            // button, remove, is disabled.
            var main = app.FindAll("tbody tr").First(r => r.TextContent.StartsWith("CustomerBoth"));
            Assert.True(main.QuerySelectorAll("button")[1].HasAttribute("disabled"));

            ConfirmWith(false);
            app.FindAll("tbody tr").First(r => r.TextContent.StartsWith("CustomerAddress")).QuerySelectorAll("button")[1].Click();
            // A declined confirm leaves both entries.
            Assert.Equal(2, Entity("Customers").BaseEntity.Count);

            ConfirmWith(true);
            app.FindAll("tbody tr").First(r => r.TextContent.StartsWith("CustomerAddress")).QuerySelectorAll("button")[1].Click();
            // Accepted, only Customer remains and the composition falls back to SingleEntity.
            Assert.Equal("Customer", Entity("Customers").BaseEntity.Single().Name);
            Assert.Equal("SingleEntity", Entity("Customers").Composition);
            Assert.True(Pending);
        }

        [Fact]
        public void SelectingARowShowsItsEditorAndRewritesTheAddress()
        {
            var app = Open(Customers + "/Properties");
            // Clicking a row writes its name into the address and opens its editor.
            Row(app, "Email").Find("tr").Click();

            Assert.Equal(Customers + "/Properties/Email", Address);
            Assert.Equal("Email", app.Find("tr.active div[title]").GetAttribute("title"));
            Assert.Contains("Attribute: Email", app.Markup);

            // Editor sections toggle the same way: opening appends /Validators, closing drops it.
            Header(app, "Validators");
            Assert.Equal(Customers + "/Properties/Email/Validators", Address);
            Header(app, "Validators");
            Assert.Equal(Customers + "/Properties/Email", Address);
            // Selecting another row keeps the address at the property level.
            Row(app, "City").Find("tr").Click();
            Assert.Equal(Customers + "/Properties/City", Address);
        }

        [Fact]
        public void ACollapsedSectionOpensAgainFromTheAddress()
        {
            var app = Open(Customers + "/Properties");
            Header(app, "Properties");
            // Collapsing Properties removes its component from the tree.
            Assert.Empty(app.FindComponents<PropertiesComponent>());

            // Navigating to the same address reopens it, so the section follows the address and
            // not only clicks.
            Navigation.NavigateTo(Customers + "/Properties");
            Assert.NotEmpty(app.FindComponents<PropertiesComponent>());
        }

        [Fact]
        public void AnEntityShownAfterASystemOneMayRemoveProperties()
        {
            // A System-level entity locks property removal.
            Entity("Customers").Level = "System";
            // Builds the cascading value the page supplies, so one PropertiesComponent can be
            // rendered for either entity.
            Action<ComponentParameterCollectionBuilder<CascadingValue<BusinessEntityEditModel>>> Show(string entity) => p => p
                .Add(c => c.Name, "BusinessEntity").Add(c => c.Value, Entity(entity))
                .AddChildContent<PropertiesComponent>(c => c.Add(x => x.Uri, "/Editor/7/BusinessEntities/" + entity + "/Properties"));
            var cut = Render(Show("Customers"));
            Assert.Contains("disabled-button", cut.Find("#delete-property-button-email").ClassName);

            // Rendering the same instance again with Products must not keep the lock from
            // Customers.
            cut.Render(Show("Products"));
            Assert.DoesNotContain("disabled-button", cut.Find("#delete-property-button-price").ClassName);
        }

        [Fact]
        public void AddsAvailablePropertiesFromTheHeaderAndFromARowMenu()
        {
            var app = Open(Customers + "/Properties");
            app.Find("button[title='Add more properties of Customer']").Click();
            // Customer already uses every property of its base entity, so the list is empty.
            Assert.Contains("No available property found!", app.Markup);
            app.Find(".e-dlg-closeicon-btn").Click();

            // Removing index 1 takes Street out of CustomerId, Street, City, PostalCode; Id is
            // also unused, and the header adds it at the end.
            Entity("Customers").BaseEntity[1].Property.RemoveAt(1);
            app.Find("button[title='Add more properties of CustomerAddress']").Click();
            AddAvailable(app, "Id");
            Assert.Equal(new[] { "CustomerId", "City", "PostalCode", "Id" }, Names("Customers", "CustomerAddress"));
            app.Find(".e-dlg-closeicon-btn").Click();

            // Index 3 is the Id just added; from a row menu, Street then goes right after
            // CustomerId instead of at the end.
            Entity("Customers").BaseEntity[1].Property.RemoveAt(3);
            RowMenu(app, "CustomerId", "Add");
            AddAvailable(app, "Street");
            Assert.Equal(new[] { "CustomerId", "Street", "City", "PostalCode" }, Names("Customers", "CustomerAddress"));
        }

        [Fact]
        public void RemovesAReferenceOnlyAfterTheConfirm()
        {
            var app = Open(Customers + "/Properties");
            ConfirmWith(false);
            app.Find("#delete-property-button-email").Click();
            // Declined, Email stays.
            Assert.Contains("Email", Names("Customers", "Customer"));

            ConfirmWith(true);
            app.Find("#delete-property-button-email").Click();
            // The confirm stays set to true, so the row-menu delete goes through as well.
            RowMenu(app, "City", "Delete");
            Assert.DoesNotContain("Email", Names("Customers", "Customer"));
            Assert.DoesNotContain("City", Names("Customers", "CustomerAddress"));
            // The removed row's delete button leaves the page.
            Assert.Empty(app.FindAll("#delete-property-button-email"));
        }

        [Fact]
        public void MovesPropertiesAndLinksToTheBaseProperty()
        {
            var app = Open(Customers + "/Properties");
            RowMenu(app, "City", "Move Up");
            RowMenu(app, "CustomerId", "Move Down");
            // From CustomerId, Street, City, PostalCode: City up gives CustomerId, City, Street,
            // PostalCode, then CustomerId down gives the order asserted.
            Assert.Equal(new[] { "City", "CustomerId", "Street", "PostalCode" }, Names("Customers", "CustomerAddress"));
            // The first row's menu has no Move Up item.
            Assert.DoesNotContain(Row(app, "City").FindComponent<SfContextMenu<MenuItem>>().Instance.Items, i => i.Id == "MoveUp");

            // A row links to its base entity property's own page.
            Assert.Equal("/Editor/7/BaseEntities/Customer/Properties/Email", Row(app, "Email").Find("a").GetAttribute("href"));
        }

        /// <summary>
        /// Opens one section of a Customers property editor by address.
        /// </summary>
        private IRenderedComponent<Routes> OpenSection(string property, string section) =>
            Open(Customers + "/Properties/" + property + "/" + section);

        [Fact]
        public void AttributesWriteTheProperty()
        {
            var app = OpenSection("Email", "Attribute");
            // Email belongs to Customer, the first base entity of Customers.
            var email = Entity("Customers").BaseEntity[0].Property.First(p => p.BaseEntityPropertyName == "Email");
            app.Find(".e-acrdn-content input.e-textbox").Change("Mail");
            Click(app, ".e-acrdn-content button", "True");
            // The third numeric box is the UI priority.
            app.FindAll(".e-acrdn-content input.e-numerictextbox")[2].Change("3");
            // The null-conditional read allows a property with no Order yet; the order button has
            // to change the mode either way.
            var order = email.Order?.OrderMode;
            app.Find(".e-acrdn-content button.order-btn").Click();

            // HideFromUI is a string in this model, so True is stored as "true".
            Assert.Equal(("Mail", "true", 3), (email.BusinessEntityPropertyName, email.HideFromUI, email.UiPriority));
            Assert.NotEqual(order, email.Order?.OrderMode);
        }

        [Fact]
        public void LabelEditsAndBarcodeOrQrCodeSettings()
        {
            var app = OpenSection("Name", "Label");
            // Label is read once and checked after each edit, so the editors write into this
            // object.
            var label = Entity("Customers").BaseEntity[0].Property.First(p => p.BaseEntityPropertyName == "Name").Label;
            app.Find("input[placeholder='(Name) from BaseEntity Property Label']").Change("Full name");
            app.Find("input[list]").Change("Contact");
            app.Find("input[placeholder='fab fa-accusoft']").Change("fas fa-user");
            // The last drop-down in the section is the view type; "Barcode" is stored as "BarCode"
            // and gets a default width of 200px.
            Pick(app, ".e-acrdn-content", -1, "Barcode");
            Assert.Equal(("Full name", "Contact", "fas fa-user", "BarCode"), (label.LabelText, label.HeaderText, label.Icon, label.ViewType));
            Assert.Equal("200px", label.BarcodeSettings.Witdh.GetStyleValueString());

            // The barcode type is stored with its enum prefix.
            Pick(app, ".e-acrdn-content", -1, "Code128");
            Assert.Equal("BarcodeType.Code128", label.BarcodeSettings.Type);
            Click(app, "button", "Preview Barcode");
            Assert.NotNull(app.Find(".e-dialog [class*=barcode]"));

            // Barcode settings add drop-downs after the view type, so it is reached here by index
            // 0.
            Pick(app, ".e-acrdn-content", 0, "QR Code");
            Click(app, "button", "Preview QrCode");
            Assert.Equal("QRCode", label.ViewType);
            Assert.NotNull(app.Find(".e-dialog [class*=qrcode]"));
        }

        [Fact]
        public void InputValidatorsSourceAndDomainSections()
        {
            var app = Open(Products + "/Properties/Price/Input");
            var price = Entity("Products").BaseEntity[0].Property.First(p => p.BaseEntityPropertyName == "Price");
            // The first switch of the Input section sets ShowOnAddNew.
            app.FindAll(".e-acrdn-content input.e-switch")[0].Change(false);
            Assert.False(price.Input.ShowOnAddNew);

            Header(app, "Validators");
            // Required is stored as the string "true"; the switch turns server validation on and
            // the text box holds its message.
            Click(app, ".e-acrdn-content button", "True");
            app.Find(".e-acrdn-content input.e-switch").Change(true);
            app.Find(".e-acrdn-content input.e-textbox").Change("Too cheap");
            Assert.Equal(("true", true, "Too cheap"), (price.Validators.RequiredField, price.Validators.ServerValidation, price.Validators.ServerValidationErrorMessage));

            Header(app, "Source");
            // Typing a default value is expected to set its type to "dynamic".
            app.Find(".e-acrdn-content input[placeholder=Value]").Change("9.99");
            Assert.Equal(("9.99", "dynamic"), (price.Source.DefaultValue, price.Source.DefaultValueType));

            Header(app, "Domain");
            // The Domain section is only a placeholder.
            Assert.Contains("Under development", app.Markup);
        }
    }
}
