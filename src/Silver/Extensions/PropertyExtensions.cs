using Newtonsoft.Json;
using Silver.Models.EditModel;
using Property = Silver.Models.EditModel.BusinessEntity.Property;

namespace Silver.Extensions
{
    public static class PropertyExtensions
    {
        /// <summary>
        /// A deep copy of the property through a JSON round trip (trackers are not copied). The
        /// copy is passed to <paramref name="configure"/>, if given, and gets <paramref name="tracker"/>.
        /// </summary>
        public static Property Clone(this Property property, JsonSerializerSettings settings, Action<Property> configure = null, IChangeTracker tracker = null)
        {
            var clone = JsonConvert.DeserializeObject<Property>(JsonConvert.SerializeObject(property, settings), settings);
            configure?.Invoke(clone);
            clone.ChangeTracker = tracker;
            return clone;
        }
    }
}
