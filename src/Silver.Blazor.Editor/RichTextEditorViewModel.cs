// In Silver.Models, which its caller (BaseEntityPropertyComponent) imports.
namespace Silver.Models
{
    /// <summary>Settings of the rich-text (Html box) input.</summary>
    public static class RichTextEditorViewModel
    {
        /// <summary>The tools a new Html box shows.</summary>
        public static List<string> GetDefaultToolbar() => new List<string>
        {
            "Bold", "Italic", "Underline", "StrikeThrough", "|",
            "FontName", "FontSize", "FontColor", "BackgroundColor", "|",
            "Formats", "Alignments", "OrderedList", "UnorderedList", "Outdent", "Indent", "|",
            "CreateLink", "Image", "CreateTable", "|",
            "ClearFormat", "SourceCode", "Undo", "Redo"
        };
    }
}
