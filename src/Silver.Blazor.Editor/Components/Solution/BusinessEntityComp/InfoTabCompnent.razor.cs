using Microsoft.AspNetCore.Components;
using Blazored.Toast.Services;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.EditTab;
using Silver.Models.EditModel.BusinessEntity;
using Syncfusion.Blazor.Navigations;
using Silver.Blazor.Editor.Data;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp
{
  public partial class InfoTabCompnent: SilverSolutionComponentBase
    {
      
    }
}
