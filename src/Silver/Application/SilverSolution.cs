/*
 * Holds a whole solution as loaded from JSON: a name, a configuration whose ID goes into editor
 * addresses, and lists of base entities, business entities, lists, controllers, lookups and card
 * templates. Every list and settings object starts as an empty instance, so a section missing from
 * the JSON still loads as an empty collection. Once deserialization ends, a hook rebuilds the back
 * references that the JSON leaves out.
 */
using System.Runtime.Serialization;
using Silver.Models;
using Silver.Models.EditModel;
using Silver.Models.EditModel.BusinessEnitytList;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.Controller;
using Silver.Models.EditModel.Lookup;
using Silver.Models.EditModel.Solution;

namespace Silver.Application
{
    /// <summary>A solution: its configuration and every entity, list, controller and lookup in it.</summary>
    public class SilverSolution
    {
        public string Name { get; set; }
        public SolutionConfiguration Configuration { get; set; } = new SolutionConfiguration();
        public List<BaseEntityEditModel> BaseEntities { get; set; } = new List<BaseEntityEditModel>();
        public List<BusinessEntityEditModel> BusinessEntities { get; set; } = new List<BusinessEntityEditModel>();
        public List<BusinessEntityListEditModel> BusinessEntityLists { get; set; } = new List<BusinessEntityListEditModel>();
        public List<BusinessControllerEditModel> Controllers { get; set; } = new List<BusinessControllerEditModel>();
        public List<LookUpEditModel> Lookups { get; set; } = new List<LookUpEditModel>();
        public List<Silver.Models.EditModel.Cards.CardTemplateEditModel> CardTemplates { get; set; } = new List<Silver.Models.EditModel.Cards.CardTemplateEditModel>();

        /// <summary>
        /// Sets the back references the JSON leaves out: each business entity's solution and each
        /// base property's owner (IEditorService.ApplyChange does the same for an entity it adds).
        /// </summary>
        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // Neither loop reads what the other sets, so their order does not matter; Newtonsoft
            // runs this after every member is filled, so the lists are complete here.
            foreach (var baseEntity in BaseEntities)
            {
                baseEntity.AttachProperties();
            }
            foreach (var businessEntity in BusinessEntities)
            {
                // Once Solution is set, BusinessEntityEditModel.BaseEntities can resolve its
                // composition by name; before that it returns an empty list.
                businessEntity.Solution = this;
            }
        }
    }

    public class SolutionConfiguration
    {
        /// <summary>
        /// This becomes the second segment of every editor address; for example, ID 7 gives
        /// "/Editor/7/BusinessEntities/Order".
        /// </summary>
        public int ID { get; set; }
        public SolutionDomains Domains { get; set; } = new SolutionDomains();
        public DirectoryManagement DirectoryManagement { get; set; } = new DirectoryManagement();
    }

    public class SolutionDomains
    {
        public bool IsMultiDomain { get; set; }
        /// <summary>
        /// Each entry pairs an Identifier with the connection string of one OleDB domain.
        /// </summary>
        public List<OleDBEditModel> OleDB { get; set; } = new List<OleDBEditModel>();
    }

    public class DirectoryManagement
    {
        public List<SolutionDirectory> Directories { get; set; } = new List<SolutionDirectory>();
    }
}
