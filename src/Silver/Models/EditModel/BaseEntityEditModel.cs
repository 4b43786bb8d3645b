namespace Silver.Models.EditModel
{
    /// <summary>
    /// A base entity: one database table (or other data source) and its column-level properties.
    /// </summary>
    public class BaseEntityEditModel
    {
        public string Name { get; set; }

        public Domain Domain { get; set; }

        public BaseEntityProperties Properties { get; set; } = new BaseEntityProperties();

        /// <summary>The columns of the entity's table as last read from the database.</summary>
        public List<DbColumnInfo> DbColumnInfos { get; set; } = new List<DbColumnInfo>();

        /// <summary>Points every property back to this entity; called after loading or adding properties.</summary>
        public void AttachProperties()
        {
            foreach (var property in Properties.Property)
            {
                property.BaseEntity = this;
            }
        }
    }

    /// <summary>The container of a base entity's properties.</summary>
    public class BaseEntityProperties
    {
        public List<Property> Property { get; set; } = new List<Property>();
    }
}
