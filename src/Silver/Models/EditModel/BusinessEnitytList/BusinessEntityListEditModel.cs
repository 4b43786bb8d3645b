using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Silver.Models.Actions;
using Silver.Models.EditModel.BusinessEntity;

namespace Silver.Models.EditModel.BusinessEnitytList
{
    /// <summary>A list view of a business entity.</summary>
    public class BusinessEntityListEditModel
    {
        public string Name { get; set; }
        public string EditedName { get; set; }
        public string UiName { get; set; }
        public string BusinessEntityName { get; set; }
        public string Version { get; set; }
        public string NavigationUrl { get; set; }
        public bool AllowListEdit { get; set; }
        public string ShowTitle { get; set; }
        public string AllowSearch { get; set; }
        public string AllowExcelExportFunction { get; set; }
        public string SchedulerDataStartField { get; set; }
        public string SchedulerDataEndField { get; set; }
        public string SchedulerDataSubjectField { get; set; }
        public string SchedulerDefaultView { get; set; }
        public string Level { get; set; }
        public ObservableCollection<BusinessEntityListProperty> Properties { get; set; } = new ObservableCollection<BusinessEntityListProperty>();
        public Silver.Models.EditModel.Domain Domain { get; set; } = new Silver.Models.EditModel.Domain { OleDB = new OleDB { QueryExtensions = new QueryExtensions() } };

        /// <summary>Whether the list is open in the editor (not saved).</summary>
        [JsonIgnore]
        public bool Expanded { get; set; }
    }

    /// <summary>A business-entity property as shown in one list, optionally overriding its settings.</summary>
    public class BusinessEntityListProperty
    {
        public bool Override { get; set; }
        public Silver.Models.EditModel.BusinessEntity.Property Property { get; set; }
        public string BaseEntity { get; set; }
        public string Visible { get; set; }
        public MethodCallerAction VisibleMethod { get; set; }

        [JsonIgnore]
        public IChangeTracker ChangeTracker { get; set; }

        /// <summary>Takes the given (cloned) property as this list's copy and reports the change.</summary>
        public void ApplyProperty(Silver.Models.EditModel.BusinessEntity.Property property)
        {
            Property = property;
            ChangeTracker?.NotifyChanged();
        }

        /// <summary>Attaches the tracker to this list property and, if <paramref name="recursive"/>, to its property.</summary>
        public void AttachTracker(IChangeTracker tracker, bool recursive)
        {
            ChangeTracker = tracker;
            if (recursive && Property != null)
            {
                Property.ChangeTracker = tracker;
            }
        }
    }
}
