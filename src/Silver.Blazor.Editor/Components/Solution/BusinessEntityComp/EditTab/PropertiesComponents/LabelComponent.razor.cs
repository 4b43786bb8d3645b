/*
 * Code-behind for a Blazor component that edits a business entity property's label. When
 * parameters arrive, it looks up the matching base property from the edit model and gathers the
 * distinct header texts of the base entity's properties. It offers a fixed list of label view
 * types, and choosing a barcode or QR code gives the label default barcode settings if it has
 * none. A flag opens and closes a navigation dialog.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Components.General;
using Silver.Blazor.Editor.Services;
using Silver.Models.Actions;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.ViewModels;
using Silver.Services.EditorServices;
using System;
using System.Collections.Generic;
using System.Linq;
using Label = Silver.Models.EditModel.BusinessEntity.Label;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab.PropertiesComponents
{
    public partial class LabelComponent:SilverSolutionComponentBase
    {
        [Parameter]
        public Label Label { get; set; }
        [Parameter]
        public string PropertyName { get; set; }
        [Parameter]
        public Models.EditModel.BusinessEntity.BusinessEntityEditModel BSEditModel { get; set; }
        [Parameter]
        public BaseEntity BusinessBaseEntity { get; set; }
        private bool isMultiDomain;
        private string trueIcon;
        private string falseIcon;
        private bool showNavDialog;
        /// <summary>
        /// Set only when BSEditModel is supplied; otherwise it keeps whatever value an earlier
        /// parameter set gave it.
        /// </summary>
        private Models.EditModel.Property BaseEntityProperty;

        /// <summary>
        /// Only raises the flag; the dialog stays open until NavigationValidSubmit clears it.
        /// </summary>
        private void EditNaviation()
        {
            showNavDialog = true;
        }

        protected override void OnParametersSet()
        {

            if (BSEditModel != null)
            {
                var entity = BSEditModel.BaseEntities.First();
                BaseEntityProperty = BSEditModel.GetBaseProperty(PropertyName);
            }
            if (BusinessBaseEntity != null)
            {
                // Clearing first stops header texts from piling up when parameters are set again;
                // with no properties the list just stays empty.
                headerTextList.Clear();
                if (BusinessBaseEntity.Property.Count > 0)
                {
                    foreach (Models.EditModel.BusinessEntity.Property prop in BusinessBaseEntity.Property)
                    {
                        // Properties with a null or empty header text are skipped, so the list
                        // holds only usable names.
                        if (!string.IsNullOrEmpty(prop.Label.HeaderText))
                        {
                            headerTextList.Add(prop.Label.HeaderText);
                        }
                    }
                    // Distinct keeps the combo box free of duplicates, e.g. ["Name","Name","Id"]
                    // becomes ["Name","Id"].
                    headerTextList = headerTextList.Distinct().ToList();
                    // Re-renders so the combo box shows the rebuilt list.
                    StateHasChanged();
                }
            }
            base.OnParametersSet();
        }
        [Inject]
        IBaseEntityEditService baseEntityEditService { get; set; }
        [Inject]
        private IBaseModelDataStorageService baseModelService { get; set; }
        List<string> headerTextList = new List<string>();

        /// <summary>
        /// StringValue is the key that CheckLabelBarcodeSetting compares against, and Text is what
        /// the user sees.
        /// </summary>
        List<SilverComboBoxModel> ViewTypeList = new List<SilverComboBoxModel>() { new SilverComboBoxModel() { StringValue = "Default",Text="Default" },
        new SilverComboBoxModel(){ StringValue="QRCode",Text="QR Code"},
        new SilverComboBoxModel(){ StringValue="BarCode",Text="Barcode"},
        new SilverComboBoxModel(){ StringValue="BooleanIcon",Text="Boolean Icon"}
        };
        void ViewTypeChange(ChangeEventArgs args)
        {
            string result = args.Value.ToString();
        }
        void CheckLabelBarcodeSetting(Syncfusion.Blazor.DropDowns.ChangeEventArgs<string, SilverComboBoxModel> args)
        {
            // Matches the StringValue keys "BarCode" and "QRCode" from ViewTypeList.
            if (args.Value.ToString() == "BarCode" || args.Value.ToString() == "QRCode")
            {
                // Settings the label already has are kept, so switching between barcode and QR
                // code leaves custom sizes intact.
                if (Label.BarcodeSettings == null)
                {
                    // standard width and height for barcode rendering
                    this.Label.BarcodeSettings = new BarcodeSettings() { Witdh = new Models.Template.Sizing { Value = 200, Type = "px" }, Height = new Models.Template.Sizing { Value = 100, Type = "px" } };
                }
            }
        }
        void NavigationValidSubmit()
        {
            showNavDialog = false;
            // Re-renders so the closed dialog disappears at once.
            StateHasChanged();
        }
    }
}
