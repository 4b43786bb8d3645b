/*
 * Validates a base-entity property against its database column and maps MariaDB column types to
 * the model's data types. DataTypeValidation tries three checks in order and returns the first
 * failure's message, using DataTypeMap to turn the column type and the property type into
 * comparable lowercase names.
 */
using Silver.Application;
using Silver.Models.EditModel;

namespace Silver.Services.EditorServices
{
    /// <summary>Checks a base property's DataType against the type of its database column.</summary>
    public interface IDataTypeService
    {
        /// <summary>A message starting with "Invalid" when the two don't fit; "" otherwise.</summary>
        string DataTypeValidation(Property property, SilverSolution solution);
    }

    public class DataTypeService : IDataTypeService
    {
        public string DataTypeValidation(Property property, SilverSolution solution)
        {
            var column = property?.DbColumnInfo;
            // There is nothing to compare yet: no column info, a column still to be created, or no
            // column type gives a valid result.
            if (column == null || column.IsNewColumn || string.IsNullOrEmpty(column.DATA_TYPE))
                return "";
            var columnType = column.DATA_TYPE.ToLower();
            if (columnType == "tinyint" && !property.TreatAsBoolean)
                return "Invalid: a tinyint column must be treated as boolean.";
            // MaxLength 0 or 1 passes; 2 or more on a char or nchar column fails.
            if ((columnType == "char" || columnType == "nchar") && property.Input != null && property.Input.MaxLength > 1)
                return $"Invalid: a {columnType} column holds one character, but MaxLength is {property.Input.MaxLength}.";
            // Compares the mapped column type with the normalized property type. For example a
            // char(36) column maps to "guid", so DataType "String" differs, but the char exception
            // lets it pass; a varchar column with DataType "Int" gives "string" against "int" and
            // fails.
            if (!string.IsNullOrEmpty(property.DataType) && DataTypeMap.FromColumn(column) != DataTypeMap.Normalize(property.DataType)
                && !(columnType.Contains("char") && DataTypeMap.Normalize(property.DataType) == "string"))
                return $"Invalid: data type {property.DataType} does not fit the {columnType} column.";
            return "";
        }
    }

    /// <summary>How database column types map to the model's data types.</summary>
    internal static class DataTypeMap
    {
        public static string Normalize(string dataType)
        {
            var type = dataType?.ToLower();
            // Lowercases and folds "uniqueidentifier" into "guid", so "Guid" and
            // "UniqueIdentifier" compare equal.
            return type == "uniqueidentifier" ? "guid" : type;
        }

        public static string FromColumn(DbColumnInfo column)
        {
            switch (column.DATA_TYPE?.ToLower())
            {
                case "int":
                case "bigint":
                case "smallint":
                case "mediumint":
                case "tinyint":
                    return "int";
                case "float":
                case "double":
                case "decimal":
                case "real":
                    return "float";
                case "datetime":
                case "date":
                case "time":
                case "timestamp":
                    return "datetime";
                case "uniqueidentifier":
                    return "guid";
                case "char":
                    // A 36-character char column maps to "guid"; any other length, or none, maps
                    // to "string".
                    return column.CHARACTER_MAXIMUM_LENGTH == 36 ? "guid" : "string";
                case "binary":
                case "varbinary":
                case "image":
                case "blob":
                case "mediumblob":
                case "longblob":
                    return "oledbimage";
                default:
                    return "string";
            }
        }
    }
}
