using MySqlConnector;
using Silver.Application;
using Silver.Models;
using Silver.Models.EditModel;
using Silver.Services.EditorServices;

// The editor's components import this namespace for the domain service; it lives in this assembly
// because IBaseEntityEditService.CreateBaseEntity reads a table's columns through it.
namespace Silver.Blazor.Editor.Services
{
    /// <summary>Reads the tables and columns of an OleDB domain's database (MariaDB, INFORMATION_SCHEMA).</summary>
    public interface IDomainService
    {
        /// <summary>The database's tables; empty when the database can't be reached.</summary>
        List<DbTableInfo> GetOledbDataBaseTableSchema(string connectionString);

        /// <summary>The columns of the entity's table that no property of it maps yet, as new properties.</summary>
        Task<List<Property>> GetAvailablePropertyListAsync(SilverSolution solution, BaseEntityEditModel baseEntity);

        /// <summary>A table's columns, in their order in the table.</summary>
        List<DbColumnInfo> GetColumns(string connectionString, string tableName);

        /// <summary>A new property for a column, named, typed and mapped after it.</summary>
        Property CreateProperty(DbColumnInfo column);
    }

    public class DomainService : IDomainService
    {
        public List<DbTableInfo> GetOledbDataBaseTableSchema(string connectionString)
        {
            var tables = new List<DbTableInfo>();
            try
            {
                using var connection = new MySqlConnection(connectionString);
                connection.Open();
                using var command = new MySqlCommand(
                    "SELECT TABLE_NAME FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE = @type ORDER BY TABLE_NAME",
                    connection);
                command.Parameters.AddWithValue("@type", "BASE TABLE");
                using var reader = command.ExecuteReader();
                while (reader.Read())
                    tables.Add(new DbTableInfo { TABLE_NAME = reader.GetString(0) });
            }
            catch (MySqlException)
            {
                // The callers list what they get: an unreachable database lists no tables.
            }
            return tables;
        }

        public List<DbColumnInfo> GetColumns(string connectionString, string tableName)
        {
            var columns = new List<DbColumnInfo>();
            using var connection = new MySqlConnection(connectionString);
            connection.Open();
            using var command = new MySqlCommand(
                "SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH, COLUMN_KEY, IS_NULLABLE, EXTRA FROM INFORMATION_SCHEMA.COLUMNS " +
                "WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @table ORDER BY ORDINAL_POSITION",
                connection);
            command.Parameters.AddWithValue("@table", tableName);
            using var reader = command.ExecuteReader();
            while (reader.Read())
            {
                int? length = null;
                if (!reader.IsDBNull(2))
                {
                    var value = Convert.ToInt64(reader.GetValue(2));
                    // Longer than an int (the long text and blob types) counts as MAX, i.e. -1.
                    length = value > int.MaxValue ? -1 : (int)value;
                }
                columns.Add(new DbColumnInfo
                {
                    COLUMN_NAME = reader.GetString(0),
                    DATA_TYPE = reader.GetString(1),
                    CHARACTER_MAXIMUM_LENGTH = length,
                    IsKey = reader.GetString(3) == "PRI",
                    IsNullable = reader.GetString(4) == "YES",
                    IsIdentity = reader.GetString(5).Contains("auto_increment")
                });
            }
            return columns;
        }

        public async Task<List<Property>> GetAvailablePropertyListAsync(SilverSolution solution, BaseEntityEditModel baseEntity)
        {
            var oleDb = baseEntity?.Domain?.OleDB;
            var domain = oleDb == null ? null : solution.Configuration.Domains.OleDB.FirstOrDefault(d => d.Identifier == oleDb.OleDBIdentifier);
            if (domain == null || string.IsNullOrEmpty(oleDb.DataTableName))
                return new List<Property>();
            List<DbColumnInfo> columns;
            try
            {
                columns = await Task.Run(() => GetColumns(domain.ConnectionString, oleDb.DataTableName));
            }
            catch (MySqlException)
            {
                return new List<Property>();
            }
            return columns
                .Where(c => !baseEntity.Properties.Property.Any(p => string.Equals(p.BaseEntityPropertyName, c.COLUMN_NAME, StringComparison.OrdinalIgnoreCase)))
                .Select(c =>
                {
                    var property = CreateProperty(c);
                    property.BaseEntity = baseEntity;
                    return property;
                })
                .ToList();
        }

        public Property CreateProperty(DbColumnInfo column)
        {
            var dataType = DataTypeMap.FromColumn(column);
            return new Property
            {
                BaseEntityPropertyName = column.COLUMN_NAME,
                DataType = dataType,
                PrimaryKey = column.IsKey,
                IsIdentity = column.IsIdentity,
                Required = !column.IsNullable,
                TreatAsBoolean = column.DATA_TYPE == "tinyint",
                Label = new Label { LabelText = column.COLUMN_NAME },
                Domain = new Domain { OleDB = new OleDB { DataColumnName = column.COLUMN_NAME } },
                DbColumnInfo = column
            };
        }
    }
}
