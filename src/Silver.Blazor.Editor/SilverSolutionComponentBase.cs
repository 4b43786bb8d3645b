using Microsoft.AspNetCore.Components;
using Silver.Application;

namespace Silver.Blazor.Editor
{
    /// <summary>
    /// The base of the editor's components: the solution being edited, from the cascading value
    /// named "Solution".
    /// </summary>
    public abstract class SilverSolutionComponentBase : ComponentBase
    {
        /// <summary>
        /// Received under another property name than <see cref="Solution"/>: a component that
        /// declares its own "Solution" cascading parameter (AddNewPropertyDialog) would otherwise
        /// have two parameters of one name, which Blazor refuses.
        /// </summary>
        [CascadingParameter(Name = "Solution")]
        protected SilverSolution CascadedSolution { get; set; }

        /// <summary>The solution being edited; null until the cascade arrives.</summary>
        public SilverSolution Solution => CascadedSolution;
    }
}
