/*
 * Shows, as plain text, the query that SqlBuilder.CreateTableQuery builds for the base entity
 * handed down as a cascading value. The database name it needs comes from parsing the connection
 * string of the configured OleDB domain that matches the entity's OleDB identifier.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Silver.Blazor.Editor.Services;
using Silver.Configuration;
using Silver.Models;
using Silver.Models.EditModel;
using Silver.Models.ViewModels;
using Silver.Services;
using System.Linq;

namespace Silver.Blazor.Editor.Components.Solution.BaseEntityComp.SourceComponents
{
    public class BaseEntitySourceComponent : SilverSolutionComponentBase
    {
        /// <summary>
        /// Matched by the cascade name "BaseEntityModel"; both the render and the database lookup
        /// read it.
        /// </summary>
        [CascadingParameter(Name = "BaseEntityModel")]
        public BaseEntityEditModel? BaseEntityModel { get; set; }

        [Inject]
        private IDomainService domainService { get; set; }
        [Inject]
        private IEntityDependencyService entityDependencyService{ get; set; }

        /// <summary>
        /// AddContent HTML-encodes the text, so the query shows as literal text.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "w-100");
            __builder.AddContent(2, SqlBuilder.CreateTableQuery(BaseEntityModel, GetDataBaseName()));
            __builder.CloseElement();
        }


        private string GetDataBaseName()
        {
            // When the entity's OleDB identifier matches no configured OleDB domain, the script
            // names no database.
            var database = Solution.Configuration.Domains.OleDB.FirstOrDefault(x => x.Identifier == BaseEntityModel.Domain.OleDB?.OleDBIdentifier);
            // The parsed result is read for its DatabaseName, which is returned as it is.
            ConnectionStringBuilderModel cb= SqlBuilder.TryParsConnectionString(database?.ConnectionString);
            return cb.DatabaseName;
        }
    }
}
