/*
 * Holds the editor's services that read and change a solution's entities, controllers, lookups and
 * lists. Most reads return the solution's own lists or items, so changes made to them are changes
 * to the solution; BusinessEntityListEditService.GetList is the one that returns a copy. Writes go
 * through EditorService.ApplyChange, which swaps in the edited model by Name or appends it.
 * BaseEntityEditService builds new base entities and properties, either from a table's columns
 * through IDomainService or from a typed name, and then hands them to ApplyChange.
 */
using Silver.Application;
using Silver.Blazor.Editor.Services;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.Lookup;
using Silver.Models.ViewModels;
using BusinessProperty = Silver.Models.EditModel.BusinessEntity.Property;
using Property = Silver.Models.EditModel.Property;
using Label = Silver.Models.EditModel.Label;
using Domain = Silver.Models.EditModel.Domain;

namespace Silver.Services.EditorServices
{
    public interface IEditorService
    {
        /// <summary>Writes the edited entity into the solution, replacing the one of the same Name or adding it.</summary>
        void ApplyChange(SilverSolution solution, BaseEntityEditModel baseEntity);
        void ApplyChange(SilverSolution solution, BusinessEntityEditModel businessEntity);
        void ApplyChange(SilverSolution solution, BusinessEntityListEditModel list);
        List<SilverComboBoxModel> GetSearchOperators();
        List<SilverComboBoxModel> GetExtendedSearchOperators();
    }

    public class EditorService : IEditorService
    {
        /// <summary>
        /// One static list shared by every EditorService and every caller of GetSearchOperators, so
        /// changing it changes the operators everywhere.
        /// </summary>
        private static readonly List<SilverComboBoxModel> searchOperators = new List<SilverComboBoxModel>
        {
            new SilverComboBoxModel("Equals", "Equals"),
            new SilverComboBoxModel("NotEquals", "Not equals"),
            new SilverComboBoxModel("Contains", "Contains"),
            new SilverComboBoxModel("StartsWith", "Starts with"),
            new SilverComboBoxModel("EndsWith", "Ends with"),
            new SilverComboBoxModel("GreaterThan", "Greater than"),
            new SilverComboBoxModel("GreaterThanOrEqual", "Greater than or equal"),
            new SilverComboBoxModel("LessThan", "Less than"),
            new SilverComboBoxModel("LessThanOrEqual", "Less than or equal"),
            new SilverComboBoxModel("Between", "Between")
        };

        public void ApplyChange(SilverSolution solution, BaseEntityEditModel baseEntity)
        {
            // Replace runs first, then AttachProperties is called on the entity now held by the
            // solution.
            Replace(solution.BaseEntities, baseEntity, x => x.Name);
            baseEntity.AttachProperties();
        }

        public void ApplyChange(SilverSolution solution, BusinessEntityEditModel businessEntity)
        {
            Replace(solution.BusinessEntities, businessEntity, x => x.Name);
            // The back-reference is set after Replace, on the instance that now sits in the
            // solution.
            businessEntity.Solution = solution;
        }

        public void ApplyChange(SilverSolution solution, BusinessEntityListEditModel list) =>
            Replace(solution.BusinessEntityLists, list, x => x.Name);

        /// <summary>Called on every render: one shared list.</summary>
        public List<SilverComboBoxModel> GetSearchOperators() => searchOperators;

        /// <summary>The search operators plus the lookup one ("In"), for security exceptions and filters.</summary>
        public List<SilverComboBoxModel> GetExtendedSearchOperators() =>
            searchOperators.Concat(new[] { new SilverComboBoxModel("In", "In lookup") }).ToList();

        /// <summary>
        /// Finds the first item whose name equals the new one's by ordinal string equality, so
        /// names differing only in case are distinct and a null name matches a null name. A match
        /// is overwritten in place, keeping its position; otherwise the item goes to the end.
        /// Example: with entities A, B, C and an edited B, the list becomes A, B', C.
        /// </summary>
        private static void Replace<T>(List<T> items, T item, Func<T, string> name)
        {
            var index = items.FindIndex(x => name(x) == name(item));
            if (index < 0)
                items.Add(item);
            else
                items[index] = item;
        }
    }

    public interface IBusinessEntityEditService
    {
        /// <summary>The solution's business entities themselves (edits to them are edits to the solution).</summary>
        List<BusinessEntityEditModel> GetList(SilverSolution solution);
        BusinessEntityEditModel Get(SilverSolution solution, string name);
        /// <summary>New business properties for the base properties the entry doesn't reference yet.</summary>
        List<BusinessProperty> GetAvailableProperties(SilverSolution solution, BaseEntity baseEntity);
        /// <summary>The properties of all base entities the business entity is composed of.</summary>
        List<BusinessProperty> GetBaseEntity(BusinessEntityEditModel businessEntity);
    }

    public class BusinessEntityEditService : IBusinessEntityEditService
    {
        /// <summary>
        /// Returns the solution's own list, not a copy.
        /// </summary>
        public List<BusinessEntityEditModel> GetList(SilverSolution solution) => solution.BusinessEntities;

        public BusinessEntityEditModel Get(SilverSolution solution, string name) =>
            solution.BusinessEntities.FirstOrDefault(x => x.Name == name);

        public List<BusinessProperty> GetAvailableProperties(SilverSolution solution, BaseEntity baseEntity)
        {
            // The entry is matched to a base entity of the solution by exact name; without one
            // there is nothing to offer.
            var source = solution.BaseEntities.FirstOrDefault(x => x.Name == baseEntity.Name);
            if (source == null)
                return new List<BusinessProperty>();
            // Keeps the base properties whose name no property of the entry uses yet. Example:
            // base properties Id, Name and Email, with an entry holding Id, give new business
            // properties Name and Email.
            return source.Properties.Property
                .Where(p => !baseEntity.Property.Any(x => x.BaseEntityPropertyName == p.BaseEntityPropertyName))
                .Select(p => new BusinessProperty
                {
                    BaseEntityPropertyName = p.BaseEntityPropertyName,
                    DataType = p.DataType,
                    Label = new Silver.Models.EditModel.BusinessEntity.Label { LabelText = p.Label?.LabelText ?? p.BaseEntityPropertyName }
                })
                .ToList();
        }

        /// <summary>
        /// Flattens in order: all properties of the first base entity, then those of the second,
        /// and so on.
        /// </summary>
        public List<BusinessProperty> GetBaseEntity(BusinessEntityEditModel businessEntity) =>
            businessEntity.BaseEntity.SelectMany(x => x.Property).ToList();
    }

    public interface IBaseEntityEditService
    {
        BaseEntityEditModel GetBaseEntity(SilverSolution solution, string name);
        List<BaseEntityEditModel> GetBaseEntityList(SilverSolution solution);
        /// <summary>Inserts a property for a new column at index (the row it was asked on; 0 from the header).</summary>
        void AddNewProperty(SilverSolution solution, BaseEntityEditModel baseEntity, string name, string dataType, int index);
        /// <summary>Adds a base entity with one property per column of an existing table.</summary>
        void CreateBaseEntity(SilverSolution solution, string oleDbIdentifier, string tableName, string baseEntityName, string connectionString);
        /// <summary>Adds an empty base entity (for a new table).</summary>
        void AddNewBaseEntity(SilverSolution solution, string name, Domain domain);
    }

    public class BaseEntityEditService : IBaseEntityEditService
    {
        private readonly IEditorService editorService;
        private readonly IDomainService domainService;

        /// <summary>
        /// Takes the editor service for writing into the solution and the domain service for
        /// reading table columns.
        /// </summary>
        public BaseEntityEditService(IEditorService editorService, IDomainService domainService)
        {
            this.editorService = editorService;
            this.domainService = domainService;
        }

        public BaseEntityEditModel GetBaseEntity(SilverSolution solution, string name) =>
            solution.BaseEntities.FirstOrDefault(x => x.Name == name);

        public List<BaseEntityEditModel> GetBaseEntityList(SilverSolution solution) => solution.BaseEntities;

        public void AddNewProperty(SilverSolution solution, BaseEntityEditModel baseEntity, string name, string dataType, int index)
        {
            // The column is marked new, so DataTypeValidation skips it until the table has it.
            var property = new Property
            {
                BaseEntityPropertyName = name,
                DataType = dataType,
                Label = new Label { LabelText = name },
                DbColumnInfo = new DbColumnInfo { COLUMN_NAME = name, IsNewColumn = true }
            };
            var properties = baseEntity.Properties.Property;
            // Clamping keeps Insert in range: index -1 puts the property first, and index 10 with
            // three properties puts it last.
            properties.Insert(Math.Clamp(index, 0, properties.Count), property);
            // The entity was changed in place; ApplyChange then puts it into the solution,
            // overwriting any entity of the same name.
            editorService.ApplyChange(solution, baseEntity);
        }

        public void CreateBaseEntity(SilverSolution solution, string oleDbIdentifier, string tableName, string baseEntityName, string connectionString)
        {
            // Unlike GetAvailablePropertyListAsync this catches no MySqlException, so an
            // unreachable database throws here before anything is added to the solution.
            var columns = domainService.GetColumns(connectionString, tableName);
            var baseEntity = new BaseEntityEditModel
            {
                Name = baseEntityName,
                Domain = new Domain { OleDB = new OleDB { OleDBIdentifier = oleDbIdentifier, DataTableName = tableName } },
                DbColumnInfos = columns
            };
            // One property per column, in column order, each named, typed and mapped by
            // CreateProperty; DbColumnInfos and the properties share the same column objects.
            baseEntity.Properties.Property.AddRange(columns.Select(domainService.CreateProperty));
            editorService.ApplyChange(solution, baseEntity);
        }

        /// <summary>
        /// A base entity with an existing name replaces that one, properties and all.
        /// </summary>
        public void AddNewBaseEntity(SilverSolution solution, string name, Domain domain) =>
            editorService.ApplyChange(solution, new BaseEntityEditModel { Name = name, Domain = domain });
    }

    public interface ISilverControllerEditService
    {
        BusinessControllerEditModel GetController(SilverSolution solution, string controllerName);
        List<BusinessControllerEditModel> GetControllersList(SilverSolution solution);
    }

    public class SilverControllerEditService : ISilverControllerEditService
    {
        /// <summary>
        /// Null when no controller has that exact name.
        /// </summary>
        public BusinessControllerEditModel GetController(SilverSolution solution, string controllerName) =>
            solution.Controllers.FirstOrDefault(x => x.Name == controllerName);

        public List<BusinessControllerEditModel> GetControllersList(SilverSolution solution) => solution.Controllers;
    }

    public interface ILookupEditService
    {
        IEnumerable<LookUpEditModel> GetLookups(SilverSolution solution);
    }

    public class LookupEditService : ILookupEditService
    {
        /// <summary>
        /// Returns the solution's own lookups.
        /// </summary>
        public IEnumerable<LookUpEditModel> GetLookups(SilverSolution solution) => solution.Lookups;
    }

    public interface IBusinessEntityListEditService
    {
        /// <summary>A new list holding the solution's lists: adding to it changes nothing until ApplyChange.</summary>
        List<BusinessEntityListEditModel> GetList(SilverSolution solution);
        List<BusinessEntityListEditModel> GetByBusinessEntityName(SilverSolution solution, string businessEntityName);
        void Delete(SilverSolution solution, string listName);
    }

    public class BusinessEntityListEditService : IBusinessEntityListEditService
    {
        /// <summary>
        /// ToList copies only the list; the models in it are the solution's own.
        /// </summary>
        public List<BusinessEntityListEditModel> GetList(SilverSolution solution) => solution.BusinessEntityLists.ToList();

        public List<BusinessEntityListEditModel> GetByBusinessEntityName(SilverSolution solution, string businessEntityName) =>
            solution.BusinessEntityLists.Where(x => x.BusinessEntityName == businessEntityName).ToList();

        /// <summary>
        /// Removes every list of that name, and does nothing when there is none.
        /// </summary>
        public void Delete(SilverSolution solution, string listName) =>
            solution.BusinessEntityLists.RemoveAll(x => x.Name == listName);
    }
}
