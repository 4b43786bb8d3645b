/*
 * Holds one column's schema facts; DomainService.GetColumns fills the first six, and
 * AddNewProperty sets IsNewColumn for columns the table doesn't have yet.
 */
namespace Silver.Models.EditModel
{
    /// <summary>A table column as INFORMATION_SCHEMA.COLUMNS describes it.</summary>
    public class DbColumnInfo
    {
        public string COLUMN_NAME { get; set; }
        public string DATA_TYPE { get; set; }
        /// <summary>
        /// GetColumns stores -1 for a length beyond int range and leaves null for types without a
        /// character length.
        /// </summary>
        public int? CHARACTER_MAXIMUM_LENGTH { get; set; }
        public bool IsKey { get; set; }
        public bool IsNullable { get; set; }
        public bool IsIdentity { get; set; }
        public bool IsNewColumn { get; set; }
    }
}
