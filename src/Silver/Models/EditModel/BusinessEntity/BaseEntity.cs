using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Silver.Models.EditModel.BusinessEntity
{
    /// <summary>A base entity as part of a business entity, with the properties it contributes.</summary>
    public class BaseEntity
    {
        public string Name { get; set; }
        public string AddNewMode { get; set; }
        public string DeleteMode { get; set; }
        public string Behaviour { get; set; }
        public int CrudPosition { get; set; }
        public string Version { get; set; }
        public string Domain { get; set; }
        public ObservableCollection<Property> Property { get; set; } = new ObservableCollection<Property>();

        [JsonIgnore]
        public IChangeTracker ChangeTracker { get; set; }

        /// <summary>A deep copy (JSON round trip); trackers are not copied.</summary>
        public BaseEntity Clone()
        {
            return JsonConvert.DeserializeObject<BaseEntity>(JsonConvert.SerializeObject(this));
        }

        /// <summary>Attaches the tracker to this entity and, if <paramref name="recursive"/>, to its properties.</summary>
        public void AttachTracker(IChangeTracker tracker, bool recursive)
        {
            ChangeTracker = tracker;
            if (recursive)
            {
                foreach (var property in Property)
                {
                    property.ChangeTracker = tracker;
                }
            }
        }
    }
}
