/*
 * Carries one dropdown entry; the constructors fill value, text and group, while StringValue,
 * LongDescription and AdditionalData are set only through their properties.
 */
namespace Silver.Models.ViewModels
{
    /// <summary>An item of a dropdown: value, text and optional group.</summary>
    public class SilverComboBoxModel
    {
        public SilverComboBoxModel()
        {
        }

        public SilverComboBoxModel(string value, string text)
        {
            Value = value;
            Text = text;
        }

        /// <summary>
        /// Chains to the two-argument constructor, so Value and Text are set before GroupBy.
        /// </summary>
        public SilverComboBoxModel(string value, string text, string groupBy) : this(value, text)
        {
            GroupBy = groupBy;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string GroupBy { get; set; }
        public string StringValue { get; set; }
        public string LongDescription { get; set; }
        public Dictionary<string, object> AdditionalData { get; set; }
    }
}
