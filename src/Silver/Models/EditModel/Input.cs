/*
 * Holds how one base-entity property is edited: the control type plus settings for text boxes,
 * file uploads, images, lookups and rich text, and offers, per data type, the controls that can be
 * chosen.
 */
using System.Collections.ObjectModel;

namespace Silver.Models.EditModel
{
    /// <summary>Input settings of a base-entity property.</summary>
    public class Input
    {
        /// <summary>
        /// Starts empty rather than null, so string comparisons on it need no null check.
        /// </summary>
        public string ControlType { get; set; } = "";
        public bool TextBoxMultiLine { get; set; }
        public bool ShowTimestamp { get; set; }
        public int TextBoxRows { get; set; }
        public int MaxFileSize { get; set; }
        public string AllowedFileExtensions { get; set; }
        public bool AllowDownload { get; set; }
        public bool ShowPreview { get; set; }
        public bool InlinePreview { get; set; }
        public int MaxLength { get; set; }
        public string ControllerName { get; set; }
        public string LookupName { get; set; }
        public bool AutoCompelete { get; set; }
        public bool AllowCustom { get; set; }
        public bool ReadOnly { get; set; }
        public bool TextBoxPassword { get; set; }
        public int MaxWidth { get; set; }
        public int MaxHeight { get; set; }
        public int Quality { get; set; }
        public ObservableCollection<string> RichTextEditorTools { get; set; }

        /// <summary>
        /// The input controls offered for a data type (key: control type, value: display text).
        /// A new dictionary on each call, since callers add and remove entries.
        /// </summary>
        public static Dictionary<string, string> GetInputControlTypeList(string dataType)
        {
            var list = new Dictionary<string, string> { { "TextBox", "Text Box" } };
            // The type is lowercased, so "String" and "string" match; a null or unknown type falls
            // through with only the text box.
            switch (dataType?.ToLower())
            {
                case "string":
                    list.Add("SilverHtmlBox", "Html Box");
                    list.Add("SilverFileUploader", "File Uploader");
                    list.Add("CSSilverControllerInput", "Controller Input");
                    list.Add("CSSilverDropDownList", "Drop Down List");
                    list.Add("CSSilverCombobox", "Combo Box");
                    break;
                // For example "int" gives four entries: Text Box, Controller Input, Drop Down List
                // and Combo Box.
                case "int":
                case "float":
                    list.Add("CSSilverControllerInput", "Controller Input");
                    list.Add("CSSilverDropDownList", "Drop Down List");
                    list.Add("CSSilverCombobox", "Combo Box");
                    break;
                // Both spellings of a GUID type get the same five extra controls, among them the
                // browser and panel inputs that only GUIDs are offered.
                case "guid":
                case "uniqueidentifier":
                    list.Add("CSSilverControllerInput", "Controller Input");
                    list.Add("CSSilverDropDownList", "Drop Down List");
                    list.Add("CSSilverBrowserInput", "Browser Input");
                    list.Add("CSSilverCombobox", "Combo Box");
                    list.Add("CSSilverPanelInput", "Panel Input");
                    break;
                case "oledbimage":
                    // An image type drops the text box: it is the one type whose list does not
                    // start with "TextBox", giving exactly File Uploader and Thumbnail.
                    list.Clear();
                    list.Add("SilverFileUploader", "File Uploader");
                    list.Add("Thumbnail", "Thumbnail");
                    break;
            }
            return list;
        }
    }
}
