/*
 * Drives the editor panel for one property of a base entity, deciding which inputs, labels and
 * control-type choices are shown from the property's data type, its database column and how the
 * entity's other properties refer to it. OnParametersSet subscribes to the property's change
 * tracker, the app state's data-type event and the property's revalidation event, all routed to
 * InvokeStateHasChange, and Dispose detaches them. It also reads the expanded section from the
 * URI, while HandleExpanded and HandleCollapsed push the expanded section back into the URI. Most
 * helpers read the sibling list in BaseEntityModel.Properties.Property, so they need the cascading
 * model to be set.
 */
using Silver.Blazor.Editor.Components.General;
using Silver.Blazor.Editor.Components.General.Dropdowns;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Services;
using Microsoft.AspNetCore.Components;
using Silver.Models;
using Silver.Models.EditModel;
using Syncfusion.Blazor.DropDowns;
using Silver.Models.EditModel.Lookup;
using Silver.Models.EditModel.Controller;
using Silver.Services.EditorServices;
using System.Collections.ObjectModel;
using Microsoft.AspNetCore.Components.Web;
using Syncfusion.Blazor.Inputs;
using Silver.Models.EditModel.Solution;
using Syncfusion.Blazor.Lists;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp
{
    public partial class BaseEntityPropertyComponent : SilverSolutionComponentBase, IDisposable
    {
        [Inject]
        private IBaseModelDataStorageService dataStorageService { get; set; }
        [Inject]
        private IDataTypeService dataTypeService { get; set; }
        [Inject]
        private ISilverControllerEditService silverControllerEditService { get; set; }
        [Inject]
        private ILookupEditService lookupEditService { get; set; }
        [Inject]
        private IAppUriUpdate uriUpdate { get; set; }
        [Inject]
        private IEditorAppState appState { get; set; }
        [Parameter]
        public Property Property { get; set; }  
        [Parameter]
        public string Uri { get; set; }
        [CascadingParameter(Name = "BaseEntityModel")]
        public BaseEntityEditModel BaseEntityModel { get; set; }


        private List<string> SelectedTools { get; set; } = new List<string>();
        public List<BusinessControllerEditModel> Controllers;
        public List<LookUpEditModel> Lookups;
        public bool NameLock { get; set; } = false;
        public bool ShowTranslation { get; set; } = false;
        public bool NewPropertyDupName { get; set; } = false;
        /// <summary>
        /// Id of the expanded section with spaces removed, or empty when none is expanded; set from
        /// the URI or from the expand event.
        /// </summary>
        private string expandedItem = "";
        private string NameExistsError = "Name Exists!";
        private bool saved;
        /// <summary>
        /// Stored so the handler is removed from the same tracker it was added to, even after
        /// Property is replaced.
        /// </summary>
        private IChangeTracker _tracker;

        protected override void OnParametersSet()
        {
            // Detaches from the previous tracker before a possibly different Property is attached.
            if (_tracker is not null)
                _tracker.Changed -= InvokeStateHasChange;

            saved = false;

            if (Property != null)
            {
                _tracker = Property.ChangeTracker;
                _tracker.Changed += InvokeStateHasChange;
                // These two handlers are removed before they are added, so repeated parameter sets
                // leave one of each for Dispose to remove.
                appState.DataTypeChanged -= InvokeStateHasChange;
                appState.DataTypeChanged += InvokeStateHasChange;

                Property.RevalidateRequested -= InvokeStateHasChange;
                Property.RevalidateRequested += InvokeStateHasChange;
            }

            // An eight-segment path such as "a/b/c/d/e/f/g/h" gives splitUri[5] = "f" and
            // splitUri[7] = "h", so "h" becomes the expanded section; shorter paths leave
            // expandedItem as it was.
            var splitUri = !string.IsNullOrEmpty(Uri) ? Uri.Split("/") : new string[0];
            if (splitUri.Count() > 5 && !string.IsNullOrEmpty(splitUri[5]))
            {
                if (splitUri.Count() > 7 && !string.IsNullOrEmpty(splitUri[7]))
                {
                    expandedItem = splitUri[7];
                }
            }
        }

        public void SetFormat(string format)
        {
            // The mask is written straight onto the model, and StateHasChanged re-renders the
            // panel with the new format.
            Property.InputMask = format;
            StateHasChanged();
        }

        /// <summary>
        /// Returns a CSS class: "" keeps the element visible, and "d-none" hides it. An empty
        /// control type counts as "TextBox", so with controls ["TextBox"] and a null ControlType
        /// the element shows.
        /// </summary>
        private string DisplayOnInputs(string[] controls)
        {
            var controlType = string.IsNullOrEmpty(Property.Input.ControlType) ? "TextBox" : Property.Input.ControlType;
            if (controls != null && controls.Contains(controlType))
            {
                return "";
            }
            else
                return "d-none";
        }

        /// <summary>
        /// Checks are ordered: the hiding rules come first, and only then does the image count
        /// decide. A null Property gives false.
        /// </summary>
        private bool IsInputVisible()
        {
            if (Property != null)
            {
                // Our own type is lowercased, but sibling types in the lambdas below are compared
                // case-sensitively.
                if (Property.DataType.ToLower() == "oledbimage" && Property.Input.ControlType != "Thumbnail")
                    return false;

                if (Property.DataType.ToLower() == "string" || Property.DataType.ToLower() == "guid")
                {
                    // A string or guid property chosen as another property's file-uploader
                    // DataStorage is edited through that uploader, so its own input is hidden.
                    var fileUploaders = BaseEntityModel.Properties.Property.Where(p => p.Input.ControlType == "SilverFileUploader");
                    foreach (var uploader in fileUploaders)
                    {
                        if (uploader.DataStorage == Property.BaseEntityPropertyName)
                            return false;
                    }
                }

                // A property that is the RangeEndProperty of another date range picker or slider
                // range is edited through that range control.
                if (Property.DataType.ToLower() == "datetime" &&
                                BaseEntityModel.Properties.Property.Any(x => x.DataType == "datetime" && x.Input.ControlType == "DateRangePicker" && x.RangeEndProperty == Property.BaseEntityPropertyName))
                    return false;

                if (Property.DataType.ToLower() == "int" &&
                        BaseEntityModel.Properties.Property.Any(x => x.DataType == "int" && x.Input.ControlType == "SliderRange" && x.RangeEndProperty == Property.BaseEntityPropertyName))
                    return false;

                if (Property.DataType.ToLower() == "float" &&
                        BaseEntityModel.Properties.Property.Any(x => x.DataType == "float" && x.Input.ControlType == "SliderRange" && x.RangeEndProperty == Property.BaseEntityPropertyName))
                    return false;

                // With two image properties, each one shows its input; with a single image
                // property, the input is hidden.
                if (Property.DataType.ToLower() == "oledbimage" && BaseEntityModel.Properties.Property.Where(x => x.DataType == "oledbimage").ToList().Count > 1)//image thumbnail
                    return true;
                else if (Property.DataType.ToLower() != "oledbimage")
                    return true;
                else if (Property.DataType.ToLower() == "oledbimage" && BaseEntityModel.Properties.Property.Where(x => x.DataType == "oledbimage").ToList().Count <= 1)
                    return false;

            }
            return false;
        }

        private bool IsAttributeVisible()  
        {
            // Binary columns get no attribute or label section; a missing DbColumnInfo leaves them
            // visible.
            if (Property.DbColumnInfo?.DATA_TYPE == "varbinary")
                return false;
            return true;
        }

        private bool IsLabelVisible()  
        {
            if (Property.DbColumnInfo?.DATA_TYPE == "varbinary")
                return false;
            return true;
        }

        private bool IsInputControlVisible()  
        {
            // Image properties never get the input-control picker; a null Property counts as
            // visible.
            if (Property != null && Property.DataType.ToLower() == "oledbimage")
                return false;
            return true;
        }

        private void HandleCollapsed(CollapsedEventArgs arg)
        {
            // The URI path drops back to Properties/{name}, with no section segment.
            expandedItem = "";

            var uriInfo = new UriInfo(
                false,
                false,
                UriInfo.UriEntityType.None,
             BaseEntityModel.Name,
             new List<string> { "Properties", Property.BaseEntityPropertyName}
                );

            uriUpdate.InvokeBaseEntityUriUpdate(uriInfo);
        }

        private void HandleExpanded(ExpandedEventArgs arg)
        {
            // Spaces are stripped so the id can form one URI segment, e.g. "Input Settings"
            // becomes "InputSettings".
            expandedItem = arg.Item.Id.Replace(" ","");

            var uriInfo = new UriInfo(
                false,
                false,
                UriInfo.UriEntityType.None,
             BaseEntityModel.Name,
             new List<string> { "Properties", Property.BaseEntityPropertyName, expandedItem }
                );

            uriUpdate.InvokeBaseEntityUriUpdate(uriInfo);
        }

        private void CheckLookupName(ChangeEventArgs<string, string> args)
        {
            // Choosing "Label" clears any lookup name so a stale lookup isn't kept with a plain
            // label.
            if (args.Value == "Label")
            {
                Property.Label.LookupName = "";
            }
        }

        private string GetTypeCheck()
        {
            var typeCheck = "";
            if (Property != null)
            {
              // Validation is delegated to the data-type service with the solution in scope; a
              // null Property gives the empty string.
              typeCheck=  dataTypeService.DataTypeValidation(Property, Solution);
            }
            return typeCheck;
        }

        private string GetDomainType()
        {
            // A non-null OleDB domain means OleDb; anything else, including a missing OleDB
            // section, is treated as OData.
            if (Property.Domain.OleDB != null)
            {
                return "OleDb";
            }
            else
                return "OData";
        }

        private void OnToolsSelected(List<string> tools)
        {
            // An empty selection leaves the existing tools untouched; otherwise the list is
            // replaced, keeping the order of the selection.
            if (tools.Count > 0)
            {
                Property.Input.RichTextEditorTools = new ObservableCollection<string>();
                foreach (var tool in tools)
                {
                    Property.Input.RichTextEditorTools.Add(tool);
                }
            }

        }
        private void OnExtensionselected(string Extensions)
        {
            // An empty string is ignored, so this handler cannot clear the allowed extensions.
            if (Extensions.Length > 0)
            {
                Property.Input.AllowedFileExtensions = Extensions;
            }
        }

        private List<string> GiveRichTextEditorTools()
        {
            if (Property.Input.RichTextEditorTools == null || Property.Input.RichTextEditorTools.Count == 0)
            {
                // With no saved tools, the default toolbar is offered.
                return RichTextEditorViewModel.GetDefaultToolbar();
            }
            else
            {
                return Property.Input.RichTextEditorTools.ToList();
            }
        }

        /// <summary>
        /// Lists candidate range-end properties: same data type, not the property itself, and not
        /// already claimed as a range end. With ints A, B, C and C.RangeEndProperty = "B", A's list
        /// holds C but not B.
        /// </summary>
        private List<Property> GetEndRangeProperties(Property property)
        {
            var propsList = BaseEntityModel.Properties.Property.Where(x => x.DataType == property.DataType && x.Id != property.Id);
            var endRangeProperties = new List<Property>();
            foreach (Property prop in propsList)
            {
                // Claims made by the current Property are ignored, so its own selected end stays
                // in the list.
                if (!BaseEntityModel.Properties.Property.Any(x => x.RangeEndProperty == prop.BaseEntityPropertyName && x.Id != Property.Id))
                {
                    endRangeProperties.Add(prop);
                }
            }

            return endRangeProperties;
        }

        private Dictionary<string, string> GetInputControlerList()
        {
            // Starts from the list for the data type, then adjusts it using the database column.
            var inputControlList= Input.GetInputControlTypeList(Property.DataType);
            

            if (Property != null)
            {
                var length = Property.DbColumnInfo.CHARACTER_MAXIMUM_LENGTH;

                // CHARACTER_MAXIMUM_LENGTH of -1 marks a MAX column; bounded nvarchar or ntext
                // columns cannot offer the HTML box.
                if (!(length == -1) && (Property.DbColumnInfo.DATA_TYPE == "nvarchar" || Property.DbColumnInfo.DATA_TYPE == "ntext"))
                    inputControlList.Remove("SilverHtmlBox");
            }

            // Range and slider controls are added here from the column type, not from the base
            // list.
            if (Property.DbColumnInfo.DATA_TYPE == "datetime" || Property.DbColumnInfo.DATA_TYPE == "date")
                inputControlList.Add("DateRangePicker", "Date Range Picker");

            if (Property.DbColumnInfo.DATA_TYPE == "int" || Property.DbColumnInfo.DATA_TYPE == "float")
            {
                inputControlList.Add("Slider", "Slider");
                inputControlList.Add("SliderRange", "Slider range");

            }

            return inputControlList;
        }

        private bool IsControlTypeEnable()
        {
            // Once any property uses this one as its DataStorage, the control type is locked.
            if (BaseEntityModel.Properties.Property.Any(x => x.DataStorage == Property.BaseEntityPropertyName))
                return false;
            return true;
        }

        private List<Property> GetFileServerStorageSource()
        {
            // Storage sources are the other string properties shown as plain text boxes; an empty
            // control type counts as a text box.
            var storageSources = BaseEntityModel.Properties.Property.Where(x => x != Property && x.DataType == "string" && (string.IsNullOrEmpty(x.Input.ControlType) || x.Input.ControlType.ToLower() == "textbox"));

            if (storageSources != null)
                return storageSources.ToList();

            return new List<Property>();
        }

        private void ClearControlType() {
            // DataStorage is cleared with the control type, so a stale file-uploader storage link
            // does not remain.
            Property.Input.ControlType= null;
            Property.DataStorage = null;
        }
        /// <summary>
        /// Runs on blur. A name that matches an existing database column is checked first and gets
        /// a message pointing at the database.
        /// </summary>
        private  void CheckNewPrpertyName(FocusEventArgs args)
        {
            // Reset first so a corrected name clears an earlier error.
            NewPropertyDupName = false;

            if (Property.BaseEntity.DbColumnInfos.Any(x => x.COLUMN_NAME == Property.BaseEntityPropertyName))//check with DB
            {
                NewPropertyDupName = true;
                NameExistsError = "Name Exists in Database. Choose something else or add " + Property.BaseEntityPropertyName + " from database";
            }
            else
            {
                // Only new columns are checked against sibling properties; the property's own Id
                // is excluded so it doesn't match itself.
                if (Property.DbColumnInfo.IsNewColumn)
                {
                    if (Property.BaseEntity.Properties.Property.Any(p => p.BaseEntityPropertyName == Property.BaseEntityPropertyName && p.Id != Property.Id))
                    {
                        NewPropertyDupName = true;
                        NameExistsError = "Name Exists!";
                    }
                }
            }
        }
        private void CheckNameLock()
        {
            // Toggles the lock only once a name exists; with an empty name it stays as it is.
            if (!string.IsNullOrEmpty(Property.BaseEntityPropertyName))
                NameLock = !NameLock;
        }
        private void InvokeStateHasChange()
        {
            // InvokeAsync marshals the re-render onto the renderer's context, because these events
            // can be raised outside it.
            InvokeAsync(StateHasChanged);
        }

        void IDisposable.Dispose()
        {
            // Removes all three subscriptions made in OnParametersSet so events raised after
            // disposal do not reach this component.
            if (_tracker is not null)
                _tracker.Changed -= InvokeStateHasChange;

            _tracker = null;

            appState.DataTypeChanged -= InvokeStateHasChange;

            if (Property != null)
                Property.RevalidateRequested -= InvokeStateHasChange;
        }
    }
}
