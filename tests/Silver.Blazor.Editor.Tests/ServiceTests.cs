/*
 * Checks the editor services directly against the demo solution held by the registered
 * ISolutionService. Each test resolves the service it needs, calls it, and asserts on the returned
 * values or on the solution it changed. The save test registers a SolutionService over a temp copy
 * of the demo JSON and reads the file back with a second one. The domain tests read the demo
 * database through the connection string in the solution's configuration. Most tests edit the
 * solution in place and assert on the same objects.
 */
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Silver.Application;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Layout;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Services;
using Silver.Services.EditorServices;
using Xunit;
using static Silver.Blazor.Editor.Data.UriInfo;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>The services' rules, on the demo solution loaded by the registered ISolutionService.</summary>
    public class ServiceTests : EditorTestContext
    {
        private T Get<T>() => Services.GetRequiredService<T>();

        /// <summary>
        /// Resolved on every access rather than cached.
        /// </summary>
        private SilverSolution Solution => Get<ISolutionService>().Solution;

        [Fact]
        public void Save_WritesAnEditNothingMarkedPending()
        {
            // Works on a temp copy so the save never writes to the demo file in the output folder.
            var file = Path.GetTempFileName();
            File.Copy(Path.Combine(AppContext.BaseDirectory, "SolutionData", "demo-solution.json"), file, true);
            Services.AddSingleton<ISolutionService>(new SolutionService(file));
            // MainLayout hosts the save button; a plain text body is enough here.
            var layout = Render<MainLayout>(p => p.Add(x => x.Body, (RenderFragment)(b => b.AddContent(0, "page"))));

            Solution.Name = "Saved demo";
            layout.Find("button.save-solution").Click();

            // A fresh SolutionService reads the file, so the name matches only if the click wrote
            // it to disk.
            Assert.Equal("Saved demo", new SolutionService(file).Solution.Name);
            File.Delete(file);
        }

        [Fact]
        public void ApplyChange_ReplacesByName_OrAdds()
        {
            var editor = Get<IEditorService>();
            var solution = Solution;
            var edited = new BaseEntityEditModel { Name = "Product" };
            edited.Properties.Property.Add(new Property { BaseEntityPropertyName = "Id" });
            var count = solution.BaseEntities.Count;

            // A base entity with an existing name replaces the old one, a list with a new name is
            // added, and an entity already present is applied onto itself.
            editor.ApplyChange(solution, edited);
            editor.ApplyChange(solution, new BusinessEntityListEditModel { Name = "ProductCards", BusinessEntityName = "Products" });
            var products = solution.BusinessEntities.Single(x => x.Name == "Products");
            editor.ApplyChange(solution, products);

            Assert.Equal(count, solution.BaseEntities.Count);
            Assert.Same(edited, solution.BaseEntities.Single(x => x.Name == "Product"));
            // Replacing keeps the count and points each property of the new model back to it
            // through BaseEntity.
            Assert.Same(edited, edited.Properties.Property[0].BaseEntity);
            Assert.Contains(solution.BusinessEntityLists, x => x.Name == "ProductCards");
            // Applying an entity that is already there does not duplicate it.
            Assert.Single(solution.BusinessEntities, x => x.Name == "Products");
        }

        [Fact]
        public void GetAvailableProperties_AreTheBasePropertiesNotYetReferenced()
        {
            var customers = Get<IBusinessEntityEditService>().Get(Solution, "Customers");
            var address = customers.BaseEntity.Single(x => x.Name == "CustomerAddress");

            var available = Get<IBusinessEntityEditService>().GetAvailableProperties(Solution, address);

            // Id is the only base property that CustomerAddress does not reference yet; once it is
            // added, nothing is left to offer.
            Assert.Equal(new[] { "Id" }, available.Select(x => x.BaseEntityPropertyName));
            Assert.DoesNotContain(available[0], address.Property);
            address.Property.Add(available[0]);
            Assert.Empty(Get<IBusinessEntityEditService>().GetAvailableProperties(Solution, address));
        }

        [Fact]
        public void AddNewProperty_InsertsANewColumnAtTheIndex()
        {
            var service = Get<IBaseEntityEditService>();
            var customer = service.GetBaseEntity(Solution, "Customer");

            // Each index is a position at the time of the call: Id, Name, Email, CreatedOn becomes
            // Id, Name, Phone, ..., and Code at 0 then pushes Phone to index 3.
            service.AddNewProperty(Solution, customer, "Phone", "string", 2);
            service.AddNewProperty(Solution, customer, "Code", "string", 0);

            Assert.Equal(new[] { "Code", "Id", "Name", "Phone", "Email", "CreatedOn" }, customer.Properties.Property.Select(x => x.BaseEntityPropertyName));
            var phone = customer.Properties.Property[3];
            // The inserted property is flagged as a new column and keeps the given type and a
            // back-reference to the entity.
            Assert.True(phone.DbColumnInfo.IsNewColumn);
            Assert.Equal("string", phone.DataType);
            Assert.Same(customer, phone.BaseEntity);
        }

        [Fact]
        public void ListService_GetListIsACopy_AndDeleteRemovesByName()
        {
            var lists = Get<IBusinessEntityListEditService>();
            var copy = lists.GetList(Solution);
            copy.Add(new BusinessEntityListEditModel { Name = "Extra" });
            // GetList returns a separate list, so adding to it leaves the solution unchanged.
            Assert.DoesNotContain(Solution.BusinessEntityLists, x => x.Name == "Extra");

            lists.Delete(Solution, "CustomerSchedule");

            Assert.Equal(new[] { "CustomerList" }, lists.GetByBusinessEntityName(Solution, "Customers").Select(x => x.Name));
            // The copy taken before Delete still holds three lists besides Extra, so the removal
            // does not reach it.
            Assert.Equal(3, copy.Count(x => x.Name != "Extra"));
        }

        [Theory]
        [InlineData("int", "tinyint", false, 0, true)]
        [InlineData("int", "tinyint", true, 0, false)]
        [InlineData("string", "char", false, 2, true)]
        [InlineData("string", "char", false, 1, false)]
        [InlineData("int", "varchar", false, 0, true)]
        [InlineData("string", "varchar", false, 50, false)]
        [InlineData("guid", "char", false, 0, false)]
        public void DataTypeValidation_StartsWithInvalid_WhenTypeAndColumnDisagree(string dataType, string column, bool treatAsBoolean, int maxLength, bool invalid)
        {
            // Each case uses a column length of 36; only the row's values vary.
            var property = new Property { DataType = dataType, TreatAsBoolean = treatAsBoolean, DbColumnInfo = new DbColumnInfo { DATA_TYPE = column, CHARACTER_MAXIMUM_LENGTH = 36 } };
            property.Input.MaxLength = maxLength;

            var message = Get<IDataTypeService>().DataTypeValidation(property, Solution);

            Assert.Equal(invalid, message.StartsWith("Invalid"));
            // A pass returns the empty string, and a failure returns a message starting with
            // Invalid.
            if (!invalid) Assert.Equal("", message);
        }

        [Fact]
        public void IsDataStorage_IsTheStringPropertyAnUploaderStoresIn()
        {
            var service = Get<IBaseModelDataStorageService>();
            var customer = Solution.BaseEntities.Single(x => x.Name == "Customer");
            var email = customer.Properties.Property.Single(x => x.BaseEntityPropertyName == "Email");
            email.Input.ControlType = "SilverFileUploader";
            // Email becomes an uploader that stores into Name, so Name counts as data storage and
            // Email does not.
            email.DataStorage = "Name";
            var customers = Solution.BusinessEntities.Single(x => x.Name == "Customers");

            Assert.True(service.IsDataStorage(customer, customers.GetBaseProperty("Customer.Name")));
            Assert.False(service.IsDataStorage(customer, email));
            Assert.True(service.IsDataStorage(Solution, customers, customers.GetBaseProperty("Customer.Name")));
            // A null property gives false.
            Assert.False(service.IsDataStorage(Solution, customers, null));
            email.DataStorage = "Id";
            // Even with storage pointed at Id, Id is not reported.
            Assert.False(service.IsDataStorage(customer, customers.GetBaseProperty("Customer.Id")));
        }

        [Fact]
        public void UriUpdates_NavigateToTheEntityPaths()
        {
            var uriUpdate = Get<IAppUriUpdate>();
            var navigation = Get<NavigationManager>();
            UriInfo listUri = null;
            uriUpdate.BSEListUriUpdate += x => listUri = x;

            var info = new UriInfo(isAction: false, isList: false, entityType: UriEntityType.BseProperty, entityName: "Customers", relativePath: ["Properties", "Name"]);
            info.Layers.Add("Label");
            uriUpdate.InvokeBSEUriUpdate(info);
            Assert.Equal("http://localhost/Editor/7/BusinessEntities/Customers/Properties/Name/Label", navigation.Uri);
            // A property entity type builds the path from the entity name, relative path and
            // layers, and does not raise the list event.
            Assert.Null(listUri);

            uriUpdate.InvokeBaseEntityUriUpdate(new UriInfo(false, false, UriEntityType.None, "Customer", ["Properties", "Email"]));
            // Base entity updates use the BaseEntities segment.
            Assert.Equal("http://localhost/Editor/7/BaseEntities/Customer/Properties/Email", navigation.Uri);

            uriUpdate.InvokeBSEUriUpdate(new UriInfo(false, false, UriEntityType.BusinessEntityList, "Customers", ["List", "CustomerList"]));
            // A BusinessEntityList entity type raises BSEListUriUpdate with the relative UriPath
            // and also navigates.
            Assert.Equal("BusinessEntities/Customers/List/CustomerList", listUri.UriPath);
            Assert.Equal("http://localhost/Editor/7/BusinessEntities/Customers/List/CustomerList", navigation.Uri);
        }

        [Fact]
        public async Task DomainService_ReadsTheDemoDatabase()
        {
            var domain = Get<IDomainService>();
            var connection = Solution.Configuration.Domains.OleDB.Single().ConnectionString;

            Assert.Equal(new[] { "Customer", "CustomerAddress", "Invoice", "Product" }, domain.GetOledbDataBaseTableSchema(connection).Select(x => x.TABLE_NAME));
            var customer = Solution.BaseEntities.Single(x => x.Name == "Customer");
            var phone = Assert.Single(await domain.GetAvailablePropertyListAsync(Solution, customer));
            // Phone is the Customer column that has no property yet; it is offered as a string
            // over varchar(50) and is not required.
            Assert.Equal(("Phone", "string", "varchar", 50, false), (phone.BaseEntityPropertyName, phone.DataType, phone.DbColumnInfo.DATA_TYPE, phone.DbColumnInfo.CHARACTER_MAXIMUM_LENGTH, phone.Required));
            // An unreachable server gives an empty schema rather than an exception.
            Assert.Empty(domain.GetOledbDataBaseTableSchema("Server=localhost;Port=1;Database=none;User ID=none;Connection Timeout=2"));
        }

        [Fact]
        public void CreateBaseEntity_MapsEachColumnOfTheTable()
        {
            var connection = Solution.Configuration.Domains.OleDB.Single().ConnectionString;

            Get<IBaseEntityEditService>().CreateBaseEntity(Solution, "SilverDemo", "Invoice", "Invoice", connection);

            var invoice = Get<IBaseEntityEditService>().GetBaseEntity(Solution, "Invoice");
            Assert.Equal(("SilverDemo", "Invoice"), (invoice.Domain.OleDB.OleDBIdentifier, invoice.Domain.OleDB.DataTableName));
            // Each column of Invoice becomes a property in column order, with the database types
            // mapped to editor data types.
            Assert.Equal(new[] { "Id:int", "CustomerId:int", "Total:float", "IssuedOn:datetime" },
                invoice.Properties.Property.Select(x => x.BaseEntityPropertyName + ":" + x.DataType));
            Assert.Equal(new[] { "Id:True:True", "CustomerId:False:True" },
                invoice.Properties.Property.Take(2).Select(x => $"{x.Domain.OleDB.DataColumnName}:{x.IsIdentity}:{x.Required}"));
            Assert.True(invoice.Properties.Property[0].PrimaryKey);
            Assert.All(invoice.Properties.Property, x => Assert.Same(invoice, x.BaseEntity));
            // The mapped IssuedOn property passes data type validation.
            Assert.Equal("", Get<IDataTypeService>().DataTypeValidation(invoice.Properties.Property[3], Solution));
        }
    }
}
