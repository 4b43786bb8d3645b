namespace Silver.Blazor.Editor.Data
{
    /// <summary>
    /// An editor address: the entity it belongs to and the path segments below it. IAppUriUpdate
    /// turns it into the address the pages parse. isAction and isList shape no address.
    /// </summary>
    public class UriInfo
    {
        public UriInfo(bool isAction, bool isList, UriEntityType entityType, string entityName, List<string> relativePath)
        {
            EntityType = entityType;
            EntityName = entityName;
            Layers = relativePath ?? new List<string>();
        }

        public UriEntityType EntityType { get; }
        public string EntityName { get; }

        /// <summary>The list passed as relativePath; callers append to it after construction.</summary>
        public List<string> Layers { get; }

        /// <summary>The business-entity path from the entity segment on, e.g. "BusinessEntities/Order/List/Order_list".</summary>
        public string UriPath => PathUnder("BusinessEntities");

        /// <summary>
        /// "{segment}/{EntityName}/{Layers...}". The segment is chosen by the caller, never from
        /// EntityType, which callers fill inconsistently for the same address shape.
        /// </summary>
        internal string PathUnder(string segment) =>
            string.Join("/", new[] { segment, EntityName }.Concat(Layers)).TrimEnd('/');

        public enum UriEntityType
        {
            None,
            BusinessEntity,
            BseProperty,
            Security,
            Entity,
            BusinessEntityList,
            BaseEntity
        }
    }
}
