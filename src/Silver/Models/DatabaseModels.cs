namespace Silver.Models
{
    /// <summary>A table as INFORMATION_SCHEMA.TABLES describes it.</summary>
    public class DbTableInfo
    {
        public string TABLE_NAME { get; set; }
    }

    /// <summary>An OleDB domain of the solution: its identifier and connection string.</summary>
    public class OleDBEditModel
    {
        public string Identifier { get; set; }
        public string ConnectionString { get; set; }
    }

    public class ConnectionStringBuilderModel
    {
        public string DatabaseName { get; set; }
    }
}
