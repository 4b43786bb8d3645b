/*
 * Models one business-entity property: the base property it maps to, its names and data type, and
 * nested label, input, source, domain, search, list and validation settings, each created as an
 * empty instance. Order holds the list-column sort, and ToggleOrderMode steps it through its
 * states. A change tracker can be attached, but it is never serialized.
 */
using Newtonsoft.Json;
using Silver.Models.Actions;
using Silver.Models.Enums;

namespace Silver.Models.EditModel.BusinessEntity
{
    /// <summary>
    /// A property of a business entity: the UI settings of one base property, named by
    /// <see cref="BaseEntityPropertyName"/>.
    /// </summary>
    public class Property
    {
        public string BaseEntityPropertyName { get; set; }
        public string BusinessEntityPropertyName { get; set; }
        public string DataType { get; set; }
        public string SynchMasterPropertyName { get; set; }
        public Label Label { get; set; } = new Label();
        public Input Input { get; set; } = new Input();
        public Source Source { get; set; } = new Source();
        public Domain Domain { get; set; } = new Domain();
        public Search Search { get; set; } = new Search();
        public List List { get; set; } = new List();
        public Validators Validators { get; set; } = new Validators();
        public string HideFromUI { get; set; }
        public MethodCallerAction HideFromUiMethod { get; set; }
        public int OrdinalPosition { get; set; }
        public int IdentifierPart { get; set; }
        public int UiPriority { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }

        /// <summary>The sort of the list column; null means no sort.</summary>
        public Order Order { get; set; }

        /// <summary>
        /// Because this is JsonIgnore, a JSON clone comes back without a tracker, and
        /// PropertyExtensions.Clone assigns one afterwards.
        /// </summary>
        [JsonIgnore]
        public IChangeTracker ChangeTracker { get; set; }

        /// <summary>Cycles the sort: none, ascending, descending, none.</summary>
        public void ToggleOrderMode()
        {
            // Example: starting from null, three calls give Ascending, then Descending, then null
            // again.
            if (Order == null)
            {
                Order = new Order { OrderMode = OrderModes.Ascending };
            }
            else if (Order.OrderMode == OrderModes.Ascending)
            {
                Order.OrderMode = OrderModes.Descending;
            }
            else
            {
                // Any mode other than Ascending, including a Descending value loaded from JSON,
                // resets to null here.
                Order = null;
            }
        }
    }

    public class Order
    {
        /// <summary>
        /// StringEnumConverter writes the mode by name, for example "Descending", instead of as a
        /// number, and reads names back.
        /// </summary>
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public OrderModes OrderMode { get; set; }
    }
}
