using Silver.Models.Template;

namespace Silver.Models.EditModel
{
    /// <summary>Barcode or QR code settings of a business-entity property's label.</summary>
    public class BarcodeSettings
    {
        public string Type { get; set; }
        public string Color { get; set; }
        public bool ShowText { get; set; }
        public string LogoUrl { get; set; }
        public Sizing Witdh { get; set; }
        public Sizing Height { get; set; }
    }
}
