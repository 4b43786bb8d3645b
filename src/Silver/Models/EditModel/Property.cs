/*
 * Holds the editable settings of one base-entity property: keys, identity, storage, formatting and
 * its Domain, Label, Input and column info. Label, Input and DbColumnInfo start non-null while
 * Domain starts null; BaseEntity and ChangeTracker are kept out of the JSON.
 */
using Newtonsoft.Json;

namespace Silver.Models.EditModel
{
    /// <summary>
    /// A property of a base entity, usually backed by one column of its table.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// A new Guid on each construction; when Newtonsoft deserializes an Id from JSON, that
        /// value replaces it.
        /// </summary>
        public Guid Id { get; set; } = Guid.NewGuid();
        public string BaseEntityPropertyName { get; set; }
        public string DataType { get; set; }
        public string Level { get; set; }
        public bool PrimaryKey { get; set; }
        public string PrimaryKeyComposition { get; set; }
        public bool KeepUnique { get; set; }
        public bool IsIdentity { get; set; }
        public int? IdentityIncrement { get; set; }
        public int? IdentitySeed { get; set; }
        public bool Required { get; set; }
        public bool TreatAsBoolean { get; set; }
        public string InputMask { get; set; }
        public string ValueFormat { get; set; }
        public string BooleanTrueValue { get; set; }
        public string BooleanFalseValue { get; set; }
        public string DataStorageType { get; set; }
        public string DataStorage { get; set; }
        public string DataStorageMethod { get; set; }
        public bool StorageNamingEncryption { get; set; }
        public string FileServerEndpoint { get; set; }
        public string DataStorageFileDirectory { get; set; }
        public string RangeEndProperty { get; set; }
        /// <summary>
        /// Null until set; DomainService.CreateProperty sets one whose OleDB names the mapped
        /// column.
        /// </summary>
        public Domain Domain { get; set; }
        public Label Label { get; set; } = new Label();
        public Input Input { get; set; } = new Input();
        public DbColumnInfo DbColumnInfo { get; set; } = new DbColumnInfo();

        /// <summary>The owning base entity (set when the solution is loaded).</summary>
        [JsonIgnore]
        public BaseEntityEditModel BaseEntity { get; set; }

        /// <summary>
        /// Each property gets its own tracker, and a deserialized property gets a fresh one because
        /// the JSON never holds it.
        /// </summary>
        [JsonIgnore]
        public IChangeTracker ChangeTracker { get; set; } = new ChangeTracker();

        /// <summary>Subscribed by BaseEntityPropertyComponent; nothing in this program asks for revalidation.</summary>
        public event Action RevalidateRequested { add { } remove { } }
    }
}
