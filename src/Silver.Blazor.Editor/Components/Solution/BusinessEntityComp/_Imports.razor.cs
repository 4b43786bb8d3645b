using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.JSInterop;
using Blazored.Toast.Services;
using Silver.Models.EditModel.BusinessEntity;
using Silver.Models.EditModel.BusinessProcess;
using Pluralize.NET;
using Silver.Blazor.Core;
using Silver.Blazor.Components.Display;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Actions;
using Silver.Blazor.Components;
using Syncfusion.Blazor;
using Syncfusion.Blazor.Navigations;
using Silver.Models.EditModel.Application;
using Silver.Constants;
using Newtonsoft.Json;
using Silver.Blazor.Extensions;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
  public partial class _Imports: SilverSolutionComponentBase
    {
    }
}
