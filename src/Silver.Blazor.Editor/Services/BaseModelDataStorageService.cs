using Silver.Application;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEntity;
using Property = Silver.Models.EditModel.Property;

namespace Silver.Blazor.Editor.Services
{
    /// <summary>Tells whether a base property is where a file uploader of its entity stores its files.</summary>
    public interface IBaseModelDataStorageService
    {
        /// <summary>The same test for a base property of the business entity (false for null).</summary>
        bool IsDataStorage(SilverSolution solution, BusinessEntityEditModel businessEntity, Property baseProperty);

        /// <summary>
        /// True for a string or guid property named as the DataStorage of a SilverFileUploader
        /// property of the same entity.
        /// </summary>
        bool IsDataStorage(BaseEntityEditModel baseEntity, Property property);
    }

    public class BaseModelDataStorageService : IBaseModelDataStorageService
    {
        public bool IsDataStorage(SilverSolution solution, BusinessEntityEditModel businessEntity, Property baseProperty)
        {
            if (baseProperty == null)
                return false;
            var owner = solution.BaseEntities
                .Where(b => businessEntity.BaseEntity.Any(r => r.Name == b.Name))
                .FirstOrDefault(b => b.Properties.Property.Contains(baseProperty));
            return owner != null && IsDataStorage(owner, baseProperty);
        }

        public bool IsDataStorage(BaseEntityEditModel baseEntity, Property property)
        {
            var dataType = property.DataType?.ToLower();
            if (dataType != "string" && dataType != "guid")
                return false;
            return baseEntity.Properties.Property.Any(p => p.Input?.ControlType == "SilverFileUploader" && p.DataStorage == property.BaseEntityPropertyName);
        }
    }
}
