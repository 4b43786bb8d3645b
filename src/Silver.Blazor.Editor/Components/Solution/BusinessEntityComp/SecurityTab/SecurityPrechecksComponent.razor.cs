/*
 * Edits the list of prechecks in a business entity's security settings, where the entity arrives
 * as a cascading parameter. When Security exists, OnParametersSet makes sure the PreChecks
 * container and its collection are present. AddSecurity creates Security with default permissions.
 * Modal components assigned through adder are collected so EditPrecheck can open the modal bound
 * to a given precheck. Add, delete and priority moves act on the shared PreCheck collection.
 */
using Microsoft.AspNetCore.Components;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab.Modals;
using Silver.Models.EditModel.BusinessEntity;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab;

public partial class SecurityPrechecksComponent : SilverSolutionComponentBase
{
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BusinessEntity { get; set; }

    /// <summary>
    /// Each assignment appends the value to preCheckModals instead of replacing it, and
    /// EditPrecheck searches that list.
    /// </summary>
    private PreCheckModalComponent adder { set { preCheckModals.Add(value); } }

    List<PreCheckModalComponent> preCheckModals = new List<PreCheckModalComponent>();

    [Parameter]
    public string Uri { get; set; }

    protected override void OnParametersSet()
    {
        if (BusinessEntity.Security != null)
        {
            // Only an entity that already has Security is touched, so an entity without it stays
            // that way until AddSecurity runs.
            BusinessEntity.Security.PreChecks ??= new PreChecks();
            BusinessEntity.Security.PreChecks.PreCheck ??= new ObservableCollection<PreCheck>();
            StateHasChanged();
        }
    }

    private async Task UpdatePreChecks(PreCheck precheck)
    {
        // A precheck already in the collection is left in place, so it is never added twice.
        if (!BusinessEntity.Security.PreChecks.PreCheck.Contains(precheck))
        {
            BusinessEntity.Security.PreChecks.PreCheck.Add(precheck);
        }
    }

    private void EditPrecheck(PreCheck check)
    {
        var preCheckModalComponent = preCheckModals.FirstOrDefault(x => x.PreCheck == check);
        preCheckModalComponent.ShowModal();
    }

    private async Task Delete(PreCheck precheck)
    {
        if (BusinessEntity.Security.PreChecks.PreCheck.Contains(precheck))
        {
            BusinessEntity.Security.PreChecks.PreCheck.Remove(precheck);
        }
        await InvokeAsync(StateHasChanged);
    }

    private void IncreasePriority(PreCheck precheck)
    {
        // With priorities 1, 3 and 5, moving the one at 3 swaps it with 1; the one at 1 is already
        // the minimum and stays put.
        if (BusinessEntity.Security.PreChecks.PreCheck.Min(x => x.Priority) != precheck.Priority)
        {
            // This swaps with the nearest lower priority, so a gap (e.g. 1 and 3) also works.
            var prevPrecheck = BusinessEntity.Security.PreChecks.PreCheck.Where(x => x.Priority < precheck.Priority).MaxBy(x => x.Priority);
            (prevPrecheck.Priority, precheck.Priority) = (precheck.Priority, prevPrecheck.Priority);
        }
        StateHasChanged();
    }

    private void DecreasePriority(PreCheck precheck)
    {
        // With priorities 1, 3 and 5, moving the one at 3 swaps it with 5.
        if (BusinessEntity.Security.PreChecks.PreCheck.Max(x => x.Priority) != precheck.Priority)
        {
            // This is the mirror of IncreasePriority: it swaps with the nearest higher priority.
            var nextPrecheck = BusinessEntity.Security.PreChecks.PreCheck.Where(x => x.Priority > precheck.Priority).MinBy(x => x.Priority);
            (nextPrecheck.Priority, precheck.Priority) = (precheck.Priority, nextPrecheck.Priority);
        }
        StateHasChanged();
    }

    private void AddSecurity()
    {
        // Any existing Security is replaced whole; create, retrieve and update default to Allow,
        // delete to Block.
        BusinessEntity.Security = new Security()
        {
            Create = "Allow",
            Retrieve = "Allow",
            Update = "Allow",
            Delete = "Block",
            PreChecks = new PreChecks(),
            Exceptions = new Exceptions(),
            Filters = new Filters()
        };
        StateHasChanged();
    }
}
