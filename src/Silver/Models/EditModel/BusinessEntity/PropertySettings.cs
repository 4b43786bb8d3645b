/*
 * Plain data classes nested in a business-entity property, grouped by where a setting applies:
 * label, input, value source, search, list column and validation, plus the reply-mode options of a
 * business entity. Many settings come as a pair: a string value and a MethodCallerAction that
 * names a method to decide the setting at run time. Every group except Domain and
 * ReplyModeConfiguration also carries BasementDomain and BasementDomainIdentifier. None of the
 * classes contains logic.
 */
using Silver.Models.Actions;

namespace Silver.Models.EditModel.BusinessEntity
{
    /// <summary>Label settings of a business-entity property.</summary>
    public class Label
    {
        public string LabelText { get; set; }
        public string HeaderText { get; set; }
        public string ControlStyleAttribute { get; set; }
        public string ControlStyleValidator { get; set; }
        /// <summary>
        /// This is stored as text rather than a bool, next to the method that can decide it
        /// instead; the same string-plus-method pattern repeats for ReadOnly, DefaultValue,
        /// SearchField, ListColumnField and RequiredField.
        /// </summary>
        public string AlwaysShowHeader { get; set; }
        public MethodCallerAction AlwaysShowHeaderMethod { get; set; }
        public string Icon { get; set; }
        public string NavigationUrl { get; set; }
        public string ViewType { get; set; }
        public string TrueIcon { get; set; }
        public string FalseIcon { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }
        /// <summary>
        /// This has no initializer, so it stays null on a new label until a barcode is configured,
        /// unlike the settings objects that Property creates.
        /// </summary>
        public BarcodeSettings BarcodeSettings { get; set; }
    }

    /// <summary>Input settings of a business-entity property.</summary>
    public class Input
    {
        public bool ShowOnAddNew { get; set; }
        public bool ShowOnUpdate { get; set; }
        public string ReadOnly { get; set; }
        public MethodCallerAction ReadOnlyMethod { get; set; }
        public bool EditableOnUpdate { get; set; }
        /// <summary>
        /// Null means no bound for MinValue and MaxValue, while the non-nullable Steps and
        /// PrecisionValue are 0 on a new Input.
        /// </summary>
        public double? MinValue { get; set; }
        public double? MaxValue { get; set; }
        public double Steps { get; set; }
        public bool ShowSpinners { get; set; }
        public bool IsCurrency { get; set; }
        public int PrecisionValue { get; set; }
        public string EntryHelper { get; set; }
        public string TypeInput { get; set; }
        public string ControlInput { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }
    }

    /// <summary>Where a property's value comes from on add and update.</summary>
    public class Source
    {
        public string DefaultValue { get; set; }
        public MethodCallerAction DefaultValueMethod { get; set; }
        public string DefaultValueType { get; set; }
        public bool DefaultOnLoad { get; set; }
        public string DynamicIdentifier { get; set; }
        public MethodCallerAction IdentifierMethod { get; set; }
        public string IdentifierType { get; set; }
        public bool OnAddNew { get; set; }
        public bool OnUpdate { get; set; }
        public bool IsSignature { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }
    }

    /// <summary>
    /// This class has no members, so it serializes as an empty object, and with default serializer
    /// settings any domain fields in the JSON are ignored on load.
    /// </summary>
    public class Domain
    {
    }

    /// <summary>Search settings of a business-entity property.</summary>
    public class Search
    {
        public string SearchField { get; set; }
        public MethodCallerAction SearchFieldMethod { get; set; }
        public string ControlStyleAttribute { get; set; }
        public string DefaultSearchOperator { get; set; }
        public string DefaultSearchValue { get; set; }
        public string DefaultSearchRangeEndValue { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }
    }

    /// <summary>List-column settings of a business-entity property.</summary>
    public class List
    {
        public string ListColumnField { get; set; }
        public MethodCallerAction ListColumnFieldMethod { get; set; }
        public string ColumnWidth { get; set; }
        public bool AllowGroupBy { get; set; }
        public bool GroupBy { get; set; }
        public bool AllowSorting { get; set; }
        public bool ShowInService { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }
    }

    /// <summary>Validation settings of a business-entity property.</summary>
    public class Validators
    {
        public string RequiredField { get; set; }
        public MethodCallerAction RequiredFieldMethod { get; set; }
        /// <summary>
        /// The flag and the function name are stored separately, so a function name can be kept
        /// while the flag is off.
        /// </summary>
        public bool ServerValidation { get; set; }
        public string ServerValidationFunction { get; set; }
        public MethodCallerAction ServerValidationMethod { get; set; }
        public string ServerValidationErrorMessage { get; set; }
        public string BasementDomain { get; set; }
        public string BasementDomainIdentifier { get; set; }
    }

    /// <summary>
    /// Unlike the classes above, this one is not created by default: BusinessEntityEditModel's
    /// ReplyModeConfiguration starts null until it is set.
    /// </summary>
    public class ReplyModeConfiguration
    {
        public string ControllerName { get; set; }
        public string MainKeyProperty { get; set; }
        public bool EnableInline { get; set; }
        public string InlineParentId { get; set; }
    }
}
