using Microsoft.AspNetCore.Components;
using Silver.Services;

namespace Silver.Blazor.Editor.Data
{
    /// <summary>
    /// Turns a UriInfo into the editor address of its entity and navigates there, so the address
    /// bar follows what the components show.
    /// </summary>
    public interface IAppUriUpdate
    {
        /// <summary>Raised for a business-entity list address, before navigating.</summary>
        event Action<UriInfo> BSEListUriUpdate;

        /// <summary>Navigates to /Editor/{ID}/BusinessEntities/{EntityName}/{Layers...}.</summary>
        void InvokeBSEUriUpdate(UriInfo uriInfo);

        /// <summary>Navigates to /Editor/{ID}/BaseEntities/{EntityName}/{Layers...}.</summary>
        void InvokeBaseEntityUriUpdate(UriInfo uriInfo);
    }

    public class AppUriUpdate : IAppUriUpdate
    {
        private readonly NavigationManager navigationManager;
        private readonly ISolutionService solutionService;

        public AppUriUpdate(NavigationManager navigationManager, ISolutionService solutionService)
        {
            this.navigationManager = navigationManager;
            this.solutionService = solutionService;
        }

        public event Action<UriInfo> BSEListUriUpdate;

        public void InvokeBSEUriUpdate(UriInfo uriInfo)
        {
            if (uriInfo.EntityType == UriInfo.UriEntityType.BusinessEntityList)
                BSEListUriUpdate?.Invoke(uriInfo);
            NavigateTo(uriInfo.UriPath);
        }

        public void InvokeBaseEntityUriUpdate(UriInfo uriInfo) => NavigateTo(uriInfo.PathUnder("BaseEntities"));

        private void NavigateTo(string path)
        {
            var target = $"/Editor/{solutionService.Solution.Configuration.ID}/{path}";
            // Navigating to the address already shown would only re-render the page.
            var current = "/" + navigationManager.ToBaseRelativePath(navigationManager.Uri).Split('?', '#')[0];
            if (Uri.UnescapeDataString(current) != target)
                navigationManager.NavigateTo(target);
        }
    }
}
