namespace Silver.Models.EditModel
{
    /// <summary>Where an entity's data lives. An OleDB domain has <see cref="OleDB"/> set.</summary>
    public class Domain
    {
        public OleDB OleDB { get; set; }

        public string GetDomainType() => OleDB != null ? "OleDb" : "OData";
    }

    public class OleDB
    {
        public string OleDBIdentifier { get; set; }
        public string DataTableName { get; set; }
        public string DataColumnName { get; set; }
        public QueryExtensions QueryExtensions { get; set; }
    }

    public class QueryExtensions
    {
        public Where Where { get; set; } = new Where();
        public OrderBy OrderBy { get; set; } = new OrderBy();
    }

    public class Where
    {
        /// <summary>The condition the list query adds, e.g. "Status = 'Open'".</summary>
        public string Clause { get; set; }
    }

    public class OrderBy
    {
        public string PropertyName { get; set; }
        public Silver.Models.Enums.OrderModes Mode { get; set; }
    }
}
