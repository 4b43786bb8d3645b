/*
 * Checks model rules directly on objects read from the demo solution JSON, without rendering
 * anything. Each test deserializes its own copy with Newtonsoft, so changes such as attaching a
 * change tracker or toggling order stay inside that test. The assertions pin the lookups, copies
 * and serialized form that the editor's screens and saving rely on, down to reserializing a loaded
 * solution and comparing the text.
 */
using Newtonsoft.Json;
using Silver.Application;
using Silver.Extensions;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.Enums;
using Xunit;
using Input = Silver.Models.EditModel.Input;
using Property = Silver.Models.EditModel.BusinessEntity.Property;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>The model rules the editor's jobs rest on, on the demo solution.</summary>
    public class ModelTests : EditorTestContext
    {
        /// <summary>
        /// The file must be present under SolutionData in the test output directory; ReadAllText
        /// throws otherwise.
        /// </summary>
        private static string DemoJson() =>
            File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "SolutionData", "demo-solution.json"));

        /// <summary>
        /// Every call builds a new object graph, so tests never share model instances.
        /// </summary>
        private static SilverSolution LoadDemo() => JsonConvert.DeserializeObject<SilverSolution>(DemoJson());

        [Fact]
        public void GetBaseProperty_FindsTheSolutionsBaseProperty_InBothForms()
        {
            var solution = LoadDemo();
            var customers = solution.BusinessEntities.Single(x => x.Name == "Customers");
            var city = solution.BaseEntities.Single(x => x.Name == "CustomerAddress").Properties.Property.Single(x => x.BaseEntityPropertyName == "City");

            // Customers draws on two base entities, in this order.
            Assert.Equal(new[] { "Customer", "CustomerAddress" }, customers.BaseEntities.Select(x => x.Name));
            // The property editor passes a leading space.
            Assert.Same(city, customers.GetBaseProperty(" CustomerAddress.City"));
            // The two-argument form finds the same instance as the dotted string.
            Assert.Same(city, customers.GetBaseProperty("CustomerAddress", "City"));
            Assert.True(customers.GetBaseProperty("Customer", "Name").Required);
            // Null when the base entity is part of Customers but lacks the property, when it is
            // not one of Customers' base entities, and when the name has no base entity part.
            Assert.Null(customers.GetBaseProperty("Customer.Phone"));
            Assert.Null(customers.GetBaseProperty("Product.Name"));
            Assert.Null(customers.GetBaseProperty("City"));
        }

        [Fact]
        public void Clone_KeepsTheGraph_AndDropsTrackers()
        {
            var customers = LoadDemo().BusinessEntities.Single(x => x.Name == "Customers");
            // The business entity's own base entity, whose Property list the clone is checked
            // against.
            var baseEntity = customers.BaseEntity[0];
            // A tracker is attached before cloning so the test can show that the copy does not
            // carry it.
            baseEntity.AttachTracker(new ChangeTracker(), true);
            var property = baseEntity.Property.Single(x => x.BaseEntityPropertyName == "Name");

            var copy = baseEntity.Clone();
            // Distinct property objects, yet identical JSON, show a deep copy.
            Assert.NotSame(baseEntity.Property[0], copy.Property[0]);
            Assert.Equal(JsonConvert.SerializeObject(baseEntity), JsonConvert.SerializeObject(copy));
            // Neither the copied base entity nor any of its properties keeps a tracker.
            Assert.Null(copy.ChangeTracker);
            Assert.All(copy.Property, p => Assert.Null(p.ChangeTracker));

            var tracker = new ChangeTracker();
            // This overload hands its tracker argument to the clone; the call without a tracker
            // gives a clone with none.
            var clone = property.Clone(new JsonSerializerSettings(), null, tracker);
            // Even nested objects such as the label are new instances in the copy.
            Assert.NotSame(property.Label, clone.Label);
            Assert.Equal(JsonConvert.SerializeObject(property), JsonConvert.SerializeObject(clone));
            Assert.Same(tracker, clone.ChangeTracker);
            Assert.Null(property.Clone(new JsonSerializerSettings()).ChangeTracker);
        }

        [Fact]
        public void ToggleOrderMode_CyclesNoneAscendingDescending()
        {
            // A new property starts with no Order at all.
            var property = new Property();
            property.ToggleOrderMode();
            Assert.Equal(OrderModes.Ascending, property.Order.OrderMode);
            property.ToggleOrderMode();
            Assert.Equal(OrderModes.Descending, property.Order.OrderMode);
            property.ToggleOrderMode();
            // The third toggle removes Order instead of storing a "none" mode.
            Assert.Null(property.Order);
        }

        [Fact]
        public void GetInputControlTypeList_IsNewOnEachCall_AndLeavesTheDbTypeControlsToTheCaller()
        {
            foreach (var dataType in new[] { "string", "int", "float", "datetime", "guid", "oledbimage" })
            {
                // The three entries added here are the caller's; a later call for the same type
                // must not contain them, so each call returns a new dictionary.
                var list = Input.GetInputControlTypeList(dataType);
                list.Add("DateRangePicker", "Date Range Picker");
                list.Add("Slider", "Slider");
                list.Add("SliderRange", "Slider range");
                Assert.False(Input.GetInputControlTypeList(dataType).ContainsKey("Slider"));
            }
            // The HTML box is offered for string data only.
            Assert.Contains("SilverHtmlBox", Input.GetInputControlTypeList("string").Keys);
            Assert.DoesNotContain("SilverHtmlBox", Input.GetInputControlTypeList("int").Keys);
        }

        [Fact]
        public void DemoSolution_HoldsWhatTheScreensList_AndSurvivesASaveRoundTrip()
        {
            var solution = LoadDemo();

            // The demo holds exactly one OleDB domain, and every base entity refers to it by
            // identifier.
            var domain = Assert.Single(solution.Configuration.Domains.OleDB);
            Assert.Contains("Server=localhost", domain.ConnectionString);
            Assert.True(solution.BaseEntities.Count >= 3);
            foreach (var baseEntity in solution.BaseEntities)
            {
                Assert.Equal(domain.Identifier, baseEntity.Domain.OleDB.OleDBIdentifier);
                Assert.All(baseEntity.Properties.Property, p =>
                {
                    // Deserialization leaves each property pointing back at its owning base
                    // entity, and its column info names the same column as the property name.
                    Assert.Same(baseEntity, p.BaseEntity);
                    Assert.Contains(baseEntity.DbColumnInfos, c => c.COLUMN_NAME == p.DbColumnInfo.COLUMN_NAME && c.COLUMN_NAME == p.BaseEntityPropertyName);
                });
            }
            // At least one base entity has a database column with no property, which the screens
            // list as available.
            Assert.Contains(solution.BaseEntities, b => b.DbColumnInfos.Any(c => !b.Properties.Property.Any(p => p.BaseEntityPropertyName == c.COLUMN_NAME)));

            // The one business entity built on two base entities carries filled, non-default
            // security; others have none.
            var security = solution.BusinessEntities.Single(x => x.BaseEntity.Count == 2).Security;
            Assert.NotEmpty(security.PreChecks.PreCheck);
            Assert.NotEmpty(security.Filters.Filter);
            Assert.NotEmpty(security.Exceptions.Exception);
            Assert.False(security.IsDefault());
            Assert.Contains(solution.BusinessEntities, x => x.Security == null);
            Assert.NotEmpty(solution.BusinessEntityLists);
            Assert.NotEmpty(solution.Controllers);
            Assert.NotEmpty(solution.Lookups);
            Assert.NotEmpty(solution.Configuration.DirectoryManagement.Directories);

            var saved = JsonConvert.SerializeObject(solution, Formatting.Indented);
            // Trackers never reach the saved JSON.
            Assert.DoesNotContain("ChangeTracker", saved);
            // Loading the saved text and saving it again yields the same text, so a save round
            // trip loses nothing.
            Assert.Equal(saved, JsonConvert.SerializeObject(JsonConvert.DeserializeObject<SilverSolution>(saved), Formatting.Indented));
        }
    }
}
