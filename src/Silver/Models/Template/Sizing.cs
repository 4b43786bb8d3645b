using System.Globalization;

namespace Silver.Models.Template
{
    /// <summary>A CSS length: a number and its unit.</summary>
    public class Sizing
    {
        public double Value { get; set; }
        public string Type { get; set; }

        /// <summary>The CSS value, e.g. "200px".</summary>
        public string GetStyleValueString() => Value.ToString(CultureInfo.InvariantCulture) + Type;
    }
}
