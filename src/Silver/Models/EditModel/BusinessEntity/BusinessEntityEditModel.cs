using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Silver.Application;

namespace Silver.Models.EditModel.BusinessEntity
{
    /// <summary>
    /// A business entity: a composition of base entities (<see cref="BaseEntity"/>) with the UI,
    /// list and security settings of their properties.
    /// </summary>
    public class BusinessEntityEditModel
    {
        public string Name { get; set; }
        public string UiName { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public string CardTemplate { get; set; }
        public string Level { get; set; }
        public string Composition { get; set; }
        public ObservableCollection<BaseEntity> BaseEntity { get; set; } = new ObservableCollection<BaseEntity>();
        public Security Security { get; set; }
        public ReplyModeConfiguration ReplyModeConfiguration { get; set; }

        /// <summary>The solution this entity belongs to (set when the solution is loaded).</summary>
        [JsonIgnore]
        public SilverSolution Solution { get; set; }

        [JsonIgnore]
        public IChangeTracker ChangeTracker { get; set; } = new ChangeTracker();

        /// <summary>The solution's base entities this entity is composed of, in composition order.</summary>
        [JsonIgnore]
        public IEnumerable<BaseEntityEditModel> BaseEntities =>
            Solution == null
                ? new List<BaseEntityEditModel>()
                : BaseEntity.Select(r => Solution.BaseEntities.FirstOrDefault(b => b.Name == r.Name)).Where(b => b != null).ToList();

        /// <summary>Finds a base property by "BaseEntityName.PropertyName" (surrounding spaces ignored); null if none.</summary>
        public Silver.Models.EditModel.Property GetBaseProperty(string qualifiedName)
        {
            var parts = qualifiedName?.Trim().Split('.', 2);
            if (parts == null || parts.Length != 2)
            {
                return null;
            }
            return GetBaseProperty(parts[0], parts[1]);
        }

        public Silver.Models.EditModel.Property GetBaseProperty(string baseEntityName, string propertyName)
        {
            return BaseEntities.FirstOrDefault(b => b.Name == baseEntityName)?
                .Properties.Property.FirstOrDefault(p => p.BaseEntityPropertyName == propertyName);
        }
    }
}
