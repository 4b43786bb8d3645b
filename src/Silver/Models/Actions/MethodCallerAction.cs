namespace Silver.Models.Actions
{
    /// <summary>A method call that decides a setting at run time; stored and passed on only.</summary>
    public class MethodCallerAction
    {
        /// <summary>The method the user named.</summary>
        public string MethodName { get; set; }
    }
}
