/*
 * Holds how a base-entity property is shown read-only: the text, a control type that defaults to
 * "Label", a lookup and a style.
 */
namespace Silver.Models.EditModel
{
    /// <summary>Label settings of a base-entity property.</summary>
    public class Label
    {
        public string LabelText { get; set; }
        public string ControlType { get; set; } = "Label";
        public string LookupName { get; set; }
        public string ControlStyleAttribute { get; set; }

        /// <summary>
        /// A new list on every read, so changing it affects nothing else.
        /// </summary>
        public static List<string> ListOfControlTypes => new List<string> { "Label", "LookUpLabel" };
    }
}
