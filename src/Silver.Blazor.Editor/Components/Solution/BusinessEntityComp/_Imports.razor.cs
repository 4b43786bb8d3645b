using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using Blazored.Toast.Services;
using Silver.Models.EditModel.BusinessEntity;
using Pluralize.NET;
using Silver.Blazor.Editor.Data;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;
using Silver.Constants;
using Newtonsoft.Json;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
  public partial class _Imports: SilverSolutionComponentBase
    {
    }
}
