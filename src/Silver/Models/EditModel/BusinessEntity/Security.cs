/*
 * Describes the create, retrieve, update and delete rules of a business entity as plain settable
 * data: one rule string and one optional method action per operation, user-kind and logging flags,
 * and three wrapper objects that each hold an observable list of pre-checks, exceptions or
 * filters. The only logic is IsDefault, which tells a rule set equal to the one new entities start
 * with apart from one that was edited. Each wrapper creates its list empty, but the wrapper itself
 * may be null on Security, so readers must check both levels.
 */
using System.Collections.ObjectModel;
using Silver.Models.Actions;

namespace Silver.Models.EditModel.BusinessEntity
{
    /// <summary>The CRUD rules of a business entity: "Allow", "Block" or "PreCheck" per operation.</summary>
    public class Security
    {
        /// <summary>
        /// IsDefault compares this exactly and case-sensitively, so "allow" does not count as
        /// "Allow"; the same holds for Retrieve, Update and Delete.
        /// </summary>
        public string Create { get; set; }
        public string Retrieve { get; set; }
        public string Update { get; set; }
        public string Delete { get; set; }
        public MethodCallerAction CreateMethod { get; set; }
        public MethodCallerAction RetrieveMethod { get; set; }
        public MethodCallerAction UpdateMethod { get; set; }
        public MethodCallerAction DeleteMethod { get; set; }
        public bool AllowInternalUser { get; set; }
        public bool AllowExternalUser { get; set; }
        public bool UseLog { get; set; }
        public bool RestrictToCopyAction { get; set; }
        public string DeleteConfirmation { get; set; }
        public PreChecks PreChecks { get; set; }
        public Exceptions Exceptions { get; set; }
        public Filters Filters { get; set; }

        /// <summary>
        /// True for the rule set every new entity gets: create, retrieve and update allowed, delete
        /// blocked, and no pre-checks, exceptions or filters.
        /// </summary>
        public bool IsDefault()
        {
            // Only the four rule strings and the three lists decide the result; the method
            // actions, user flags, UseLog, RestrictToCopyAction and DeleteConfirmation are not
            // looked at. A null wrapper, a null list and an empty list all count as none.
            return Create == "Allow" && Retrieve == "Allow" && Update == "Allow" && Delete == "Block"
                && (PreChecks?.PreCheck == null || PreChecks.PreCheck.Count == 0)
                && (Exceptions?.Exception == null || Exceptions.Exception.Count == 0)
                && (Filters?.Filter == null || Filters.Filter.Count == 0);
        }
    }

    public class PreChecks
    {
        public ObservableCollection<PreCheck> PreCheck { get; set; } = new ObservableCollection<PreCheck>();
    }

    public class PreCheck
    {
        public string Name { get; set; }
        public string BlockMessage { get; set; }
        public string CrudMethod { get; set; }
        public int Priority { get; set; }
        public string Action { get; set; }
        public string Function { get; set; }
        public string ExceptionGroups { get; set; }
        public string FilterGroups { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }
    }

    public class Exceptions
    {
        public ObservableCollection<Exception> Exception { get; set; } = new ObservableCollection<Exception>();
    }

    /// <summary>
    /// Inside this namespace an unqualified Exception names this class, not System.Exception.
    /// </summary>
    public class Exception
    {
        public string Name { get; set; }
        public string CrudMethod { get; set; }
        public string BusinessEntityProperty { get; set; }
        public string Operator { get; set; }
        public string InLookUp { get; set; }
        public string Values { get; set; }
        public string ExceptionGroup { get; set; }
    }

    public class Filters
    {
        public ObservableCollection<Filter> Filter { get; set; } = new ObservableCollection<Filter>();
    }

    public class Filter
    {
        public string Name { get; set; }
        public string CrudMethod { get; set; }
        public string BusinessEntityProperty { get; set; }
        public string Operator { get; set; }
        public string InLookUp { get; set; }
        public string Values { get; set; }
        public bool OverruleExceptions { get; set; }
        public string FilterGroup { get; set; }
    }
}
