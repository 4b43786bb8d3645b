/*
 * Shows the security filters of the cascaded business entity in a table and applies add, edit and
 * delete actions to its Filters collection. Without a Security object it offers an Add Security
 * button that creates one with default permissions. With one, a header FilterModalComponent in new
 * mode feeds UpdateFilters, and every row renders its own FilterModalComponent bound to that
 * filter. Each row modal is wired to StateHasChanged on save and to Delete on delete. References
 * to those row modals are collected in filterModals, which EditFilter searches when a row is
 * double clicked.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab.Modals;
using Silver.Models.EditModel.BusinessEntity;



namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab;

public class SecurityFiltersComponent : SilverSolutionComponentBase
{
    /// <summary>
    /// AddSecurity writes its Security, and the handlers add or remove items of
    /// Security.Filters.Filter directly on this cascaded model.
    /// </summary>
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BusinessEntity { get; set; }

    /// <summary>
    /// Builds either the Add Security prompt or, when Security exists, a card with a new-filter
    /// modal in the header and one table row per filter.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "card");
        if (BusinessEntity.Security == null)
        {
            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "class", "p-2 d-flex");
            __builder.AddMarkupContent(4, "<div class=\"align-self-center\">Scurity is null</div>\n            ");
            __builder.OpenElement(5, "button");
            __builder.AddAttribute(6, "class", "btn btn-primary ml-2");
            __builder.AddAttribute(7, "type", "button");
            __builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddSecurity));
            __builder.AddAttribute(9, "style", "height:30px;");
            __builder.AddMarkupContent(10, "\n                Add Security\n            ");
            __builder.CloseElement();
            __builder.CloseElement();
        }
        else
        {
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "class", "card-header");
            __builder.OpenComponent<FilterModalComponent>(13);
            __builder.AddComponentParameter(14, "NewFilter", true);
            __builder.AddComponentParameter(15, "OnUpdateOrAdd", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Silver.Models.EditModel.BusinessEntity.Filter>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.EditModel.BusinessEntity.Filter>(this, this.UpdateFilters)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "card-body");
            __builder.OpenElement(18, "table");
            __builder.AddAttribute(19, "class", "table table-sm " + (BusinessEntity.Security.Filters.Filter != null ? "hover" : ""));
            __builder.AddMarkupContent(20, "<thead><tr><th>Name</th>\n                        <th>Crud Method</th>\n                        <th>Business Entity Property</th>\n                        <th>Operator</th>\n                        <th>In-Lookup</th>\n                        <th>Filter Group</th>\n                        <th>Actions</th></tr></thead>");
            if (BusinessEntity.Security.Filters.Filter != null)
            {
                __builder.OpenElement(21, "tbody");
                foreach (var filter in BusinessEntity.Security.Filters.Filter)
                {
                    __builder.OpenElement(22, "tr");
                    // Each tr is keyed by its Filter instance, so deleting one filter removes only
                    // that row and keeps the other rows' FilterModalComponent instances attached
                    // to their own filters.
                    __builder.SetKey(filter);
                    // Double clicking a row hands its filter to EditFilter, which opens the
                    // matching captured modal.
                    __builder.AddAttribute(23, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditFilter(filter)));
                    __builder.OpenElement(24, "td");
                    __builder.AddContent(25, filter.Name);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(26, "\n                                ");
                    __builder.OpenElement(27, "td");
                    __builder.AddContent(28, filter.CrudMethod);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(29, "\n                                ");
                    __builder.OpenElement(30, "td");
                    __builder.AddContent(31, filter.BusinessEntityProperty);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(32, "\n                                ");
                    __builder.OpenElement(33, "td");
                    __builder.AddContent(34, filter.Operator);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(35, "\n                                ");
                    __builder.OpenElement(36, "td");
                    __builder.AddContent(37, filter.InLookUp);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(38, "\n                                ");
                    __builder.OpenElement(39, "td");
                    __builder.AddContent(40, filter.FilterGroup);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(41, "\n                                ");
                    __builder.OpenElement(42, "td");
                    __builder.OpenComponent<FilterModalComponent>(43);
                    __builder.AddComponentParameter(44, "Filter", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BusinessEntity.Filter>(filter));
                    // Saving in a row modal triggers only a re-render, because that filter is
                    // already listed.
                    __builder.AddComponentParameter(45, "OnUpdateOrAdd", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Silver.Models.EditModel.BusinessEntity.Filter>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.EditModel.BusinessEntity.Filter>(this, this.StateHasChanged)));
                    // Deleting from a row modal routes to Delete below, which removes the filter
                    // and re-renders.
                    __builder.AddComponentParameter(46, "OnDelete", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Silver.Models.EditModel.BusinessEntity.Filter>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.EditModel.BusinessEntity.Filter>(this, this.Delete)));
                    // Each row's modal is added to the list once, when it is created; modals of
                    // deleted rows stay and the first match wins in EditFilter.
                    __builder.AddComponentReferenceCapture(47, (__value) =>
                    {
                        adder = (global::Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab.Modals.FilterModalComponent)__value;
                    }
                    );
                    __builder.CloseComponent();
                    __builder.CloseElement();
                    __builder.CloseElement();
                }

                __builder.CloseElement();
            }

            __builder.CloseElement();
            __builder.CloseElement();
        }

        __builder.CloseElement();
    }

    /// <summary>
    /// Setter-only so each reference capture appends to the filterModals list.
    /// </summary>
    private FilterModalComponent adder
    {
        set => filterModals.Add(value);
    }

    [Parameter] public string Uri { get; set; }

    /// <summary>
    /// Blazor calls this before the render that follows a parameter change. When Security is
    /// present, it guarantees a Filters object and a non-null Filter collection, so the render and
    /// handlers can use them directly, and then it requests a render.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (BusinessEntity.Security != null)
        {
            BusinessEntity.Security.Filters ??= new Filters();
            BusinessEntity.Security.Filters.Filter ??= new ObservableCollection<Filter>();
            StateHasChanged();
        }
    }

    /// <summary>
    /// Handler for the header modal's save: the filter is added unless the collection already
    /// contains an equal one, so a second save of the same instance leaves one row. The change
    /// shows because EventCallback re-renders its receiver after the handler.
    /// </summary>
    private async Task UpdateFilters(Filter filter)
    {
        if (!BusinessEntity.Security.Filters.Filter.Contains(filter))
        {
            BusinessEntity.Security.Filters.Filter.Add(filter);
        }
    }


    /// <summary>
    /// Finds the first captured modal whose Filter == the clicked filter and opens it. A row must
    /// have rendered once for its modal to be in filterModals; otherwise the lookup gives null and
    /// ShowModal throws.
    /// </summary>
    private void EditFilter(Filter filter)
    {
        var filterModalComponent = filterModals.FirstOrDefault(x => x.Filter == filter);
        filterModalComponent.ShowModal();
    }

    /// <summary>
    /// Removes the filter if present and re-renders through InvokeAsync, which runs StateHasChanged
    /// on the renderer's dispatcher; a filter not in the list is left alone.
    /// </summary>
    private async Task Delete(Filter filter)
    {
        if (BusinessEntity.Security.Filters.Filter.Contains(filter))
        {
            BusinessEntity.Security.Filters.Filter.Remove(filter);
        }

        await InvokeAsync(StateHasChanged);
    }


    /// <summary>
    /// Gives a null Security default permissions, with Create, Retrieve and Update set to Allow and
    /// Delete to Block, plus empty PreChecks, Exceptions and Filters. StateHasChanged does not
    /// re-run OnParametersSet, so OnParametersSet does not touch this new object until parameters
    /// arrive again.
    /// </summary>
    private void AddSecurity()
    {
        BusinessEntity.Security = new Security
        {
            Create = "Allow",
            Retrieve = "Allow",
            Update = "Allow",
            Delete = "Block",
            PreChecks = new PreChecks(),
            Exceptions = new Exceptions(),
            Filters = new Filters()
        };
        // The new Filters already holds an empty collection, so filters can be added at once.
        StateHasChanged();
    }


    /// <summary>
    /// Grows by one when each row's modal is created, and only EditFilter reads it.
    /// </summary>
    private List<FilterModalComponent> filterModals = new();
}
