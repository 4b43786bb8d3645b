/*
 * Turns a base entity's edit model into a CREATE TABLE script, and separately pulls the database
 * name out of a connection string. CreateTableQuery wraps every identifier with Quote and takes
 * each column's type from ColumnType. It writes one line per property and then a table-level
 * PRIMARY KEY line. All members are static and share no state, so calls may come in any order.
 */
using System.Data.Common;
using System.Text;
using Silver.Models;
using Silver.Models.EditModel;

namespace Silver.Services
{
    /// <summary>SQL scripts and connection-string parsing for base entities (MariaDB/MySQL syntax).</summary>
    public static class SqlBuilder
    {
        /// <summary>The CREATE TABLE script of the entity's table, one column per property.</summary>
        public static string CreateTableQuery(BaseEntityEditModel baseEntity, string databaseName)
        {
            // The table's data-table name wins over the entity name. With databaseName "shop" and
            // entity name "Order" and no data-table name, the result is `shop`.`Order`.
            var table = Quote(baseEntity.Domain?.OleDB?.DataTableName ?? baseEntity.Name);
            if (!string.IsNullOrEmpty(databaseName))
                table = Quote(databaseName) + "." + table;
            var lines = new List<string>();
            foreach (var p in baseEntity.Properties.Property)
            {
                // A primary-key column is written NOT NULL even when Required is false.
                var line = $"  {Quote(p.BaseEntityPropertyName)} {ColumnType(p)}{(p.Required || p.PrimaryKey ? " NOT NULL" : " NULL")}";
                if (p.IsIdentity)
                    line += " AUTO_INCREMENT";
                // UNIQUE is left off key columns because the PRIMARY KEY clause already makes them
                // unique.
                if (p.KeepUnique && !p.PrimaryKey)
                    line += " UNIQUE";
                lines.Add(line);
            }
            var keys = baseEntity.Properties.Property.Where(p => p.PrimaryKey).Select(p => Quote(p.BaseEntityPropertyName)).ToList();
            // With no key property the clause is omitted. Two keys a and b give PRIMARY KEY (`a`,
            // `b`).
            if (keys.Count > 0)
                lines.Add($"  PRIMARY KEY ({string.Join(", ", keys)})");
            var sql = new StringBuilder();
            sql.Append("CREATE TABLE ").Append(table).Append(" (\n");
            // Joining with ",\n" puts commas only between lines, so the last column or key line
            // has no trailing comma.
            sql.Append(string.Join(",\n", lines));
            sql.Append("\n);");
            return sql.ToString();
        }

        /// <summary>Reads the database name ("Database" or "Initial Catalog") of a connection string.</summary>
        public static ConnectionStringBuilderModel TryParsConnectionString(string connectionString)
        {
            var model = new ConnectionStringBuilderModel();
            try
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                // "Database" is tried before "Initial Catalog", and the first key found wins.
                // DbConnectionStringBuilder matches keys without regard to case.
                foreach (var key in new[] { "Database", "Initial Catalog" })
                {
                    if (builder.TryGetValue(key, out var value))
                    {
                        model.DatabaseName = value?.ToString();
                        break;
                    }
                }
            }
            catch (ArgumentException)
            {
                // A malformed string yields no database name.
            }
            return model;
        }

        /// <summary>
        /// Backticks inside a name are doubled, so a`b becomes `a``b`.
        /// </summary>
        private static string Quote(string name) => "`" + name?.Replace("`", "``") + "`";

        /// <summary>The column's own type when it exists in the database, else one for the DataType.</summary>
        private static string ColumnType(Property p)
        {
            var column = p.DbColumnInfo;
            // A column that already exists in the database keeps its own type. New columns, or
            // columns with no DATA_TYPE, fall through to the DataType mapping below.
            if (column != null && !column.IsNewColumn && !string.IsNullOrEmpty(column.DATA_TYPE))
            {
                var length = column.CHARACTER_MAXIMUM_LENGTH;
                var binary = column.DATA_TYPE.Contains("binary");
                // Types without "char" or "binary" come back bare, such as int or datetime, with
                // no length.
                if (!binary && !column.DATA_TYPE.Contains("char"))
                    return column.DATA_TYPE;
                // A length of -1 stands for MAX, which MariaDB spells as a long type.
                return length > 0 ? $"{column.DATA_TYPE}({length})" : binary ? "longblob" : "longtext";
            }
            // DataType is matched ignoring case, and a null DataType goes to the default branch.
            switch (p.DataType?.ToLower())
            {
                case "int": return "int";
                case "float": return "double";
                case "guid":
                case "uniqueidentifier": return "char(36)";
                case "datetime": return "datetime";
                case "oledbimage": return "longblob";
                // Any other type becomes text: an Input.MaxLength of 40 gives varchar(40), and no
                // Input or a MaxLength of 0 gives varchar(255).
                default: return p.Input != null && p.Input.MaxLength > 0 ? $"varchar({p.Input.MaxLength})" : "varchar(255)";
            }
        }
    }
}
