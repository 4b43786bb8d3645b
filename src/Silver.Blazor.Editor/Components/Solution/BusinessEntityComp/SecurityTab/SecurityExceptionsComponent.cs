/*
 * Renders the security exceptions of the cascaded business entity as an editable table and keeps
 * that list in step with add, edit and delete actions. When the entity has no Security, it shows
 * only an Add Security button, which creates a Security with default permissions. Otherwise a
 * header modal adds new exceptions through UpdateException, and each row carries its own modal
 * whose delete goes through Delete. Row modals are captured by reference during rendering into
 * exceptionModals, which EditException searches to open the right modal on a double click.
 * OnParametersSet fills in a missing exception collection before rendering, so the table and
 * handlers can use it without null checks.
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
using Exception = Silver.Models.EditModel.BusinessEntity.Exception;



namespace Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab;

public class SecurityExceptionsComponent : SilverSolutionComponentBase
{
    /// <summary>
    /// Read and changed in place: AddSecurity assigns its Security, and the handlers add to and
    /// remove from its exception collection.
    /// </summary>
    [CascadingParameter(Name = "BusinessEntity")]
    public BusinessEntityEditModel BusinessEntity { get; set; }
    /// <summary>
    /// Sequence numbers are fixed per source position, not per row, so the loop reuses 22 to 47 for
    /// every exception and the diff tells rows apart by the key set on each tr.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "card");
        // With no Security, only the prompt and the Add Security button are rendered, because the
        // table branch below dereferences Security.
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
            // The header modal runs in new mode, and whatever it reports is passed to
            // UpdateException, which adds it only when the collection does not already hold it.
            __builder.OpenComponent<ExceptionModalComponent>(13);
            __builder.AddComponentParameter(14, "NewException", true);
            __builder.AddComponentParameter(15, "OnUpdateOrAdd", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Silver.Models.EditModel.BusinessEntity.Exception>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.EditModel.BusinessEntity.Exception>(this, this.UpdateException)));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.OpenElement(16, "div");
            __builder.AddAttribute(17, "class", "card-body");
            __builder.OpenElement(18, "table");
            __builder.AddAttribute(19, "class", "table table-sm " + (BusinessEntity.Security.Exceptions.Exception != null ? "hover" : ""));
            __builder.AddMarkupContent(20, "<thead><tr><th>Name</th>\n                        <th>Crud Method</th>\n                        <th>Business Entity Property</th>\n                        <th>Operator</th>\n                        <th>In-Lookup</th>\n                        <th>Exception Group</th>\n                        <th>Actions</th></tr></thead>");
            if (BusinessEntity.Security.Exceptions.Exception != null)
            {
                __builder.OpenElement(21, "tbody");
                foreach (var exception in BusinessEntity.Security.Exceptions.Exception)
                {
                    __builder.OpenElement(22, "tr");
                    // Keying by the exception instance keeps each row, and the modal component
                    // inside it, bound to the same exception when others are removed, so the
                    // captured modal references still match their rows.
                    __builder.SetKey(exception);
                    // A double click on any cell opens this row's modal through EditException; the
                    // lambda captures this iteration's own exception variable.
                    __builder.AddAttribute(23, "ondblclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => EditException(exception)));
                    __builder.OpenElement(24, "td");
                    __builder.AddContent(25, exception.Name);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(26, "\n                                ");
                    __builder.OpenElement(27, "td");
                    __builder.AddContent(28, exception.CrudMethod);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(29, "\n                                ");
                    __builder.OpenElement(30, "td");
                    __builder.AddContent(31, exception.BusinessEntityProperty);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(32, "\n                                ");
                    __builder.OpenElement(33, "td");
                    __builder.AddContent(34, exception.Operator);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(35, "\n                                ");
                    __builder.OpenElement(36, "td");
                    __builder.AddContent(37, exception.InLookUp);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(38, "\n                                ");
                    __builder.OpenElement(39, "td");
                    __builder.AddContent(40, exception.ExceptionGroup);
                    __builder.CloseElement();
                    __builder.AddMarkupContent(41, "\n                                ");
                    __builder.OpenElement(42, "td");
                    __builder.OpenComponent<ExceptionModalComponent>(43);
                    __builder.AddComponentParameter(44, "Exception", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Silver.Models.EditModel.BusinessEntity.Exception>(exception));
                    // An edited exception is already in the collection, so the row modal's save
                    // only asks for a re-render.
                    __builder.AddComponentParameter(45, "OnUpdateOrAdd", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Silver.Models.EditModel.BusinessEntity.Exception>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.EditModel.BusinessEntity.Exception>(this, this.StateHasChanged)));
                    // Delete removes the exception from the collection and re-renders, which drops
                    // this row and its modal component.
                    __builder.AddComponentParameter(46, "OnDelete", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Silver.Models.EditModel.BusinessEntity.Exception>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Silver.Models.EditModel.BusinessEntity.Exception>(this, this.Delete)));
                    // Each row's modal is appended once, when it is created; modals of deleted
                    // rows stay in the list, and lookups take the first match by exception
                    // instance.
                    __builder.AddComponentReferenceCapture(47, (__value) =>
                    {
                        adder = (global::Silver.Blazor.Editor.Components.Solution.BusinessEntityComp.SecurityTab.Modals.ExceptionModalComponent)__value;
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
    /// Setter-only, so each reference capture appends the new modal to exceptionModals; nothing
    /// reads it back.
    /// </summary>
    private ExceptionModalComponent adder
    {
        set => exceptionModals.Add(value);
    }

    [Parameter] public string Uri { get; set; }

    /// <summary>
    /// Runs on each parameter set, before rendering. For an existing Security it fills in a missing
    /// Exceptions object and an empty collection, so BuildRenderTree and the handlers need no null
    /// checks below Security. With Security null it does nothing, and the Add Security button is
    /// shown.
    /// </summary>
    protected override void OnParametersSet()
    {
        if (BusinessEntity.Security != null)
        {
            BusinessEntity.Security.Exceptions ??= new Exceptions();
            BusinessEntity.Security.Exceptions.Exception ??= new ObservableCollection<Exception>();
            StateHasChanged();
        }
    }

    /// <summary>
    /// Fired by the header modal's OnUpdateOrAdd. Contains uses the collection's equality check, so
    /// the same instance saved twice is added once. There is no explicit re-render because the
    /// EventCallback has this component as receiver, so Blazor re-renders it after the handler
    /// completes.
    /// </summary>
    private async Task UpdateException(Exception exception)
    {
        if (!BusinessEntity.Security.Exceptions.Exception.Contains(exception))
        {
            BusinessEntity.Security.Exceptions.Exception.Add(exception);
        }
    }


    /// <summary>
    /// Opens the modal rendered in this exception's row by comparing each captured modal's
    /// Exception with ==. It relies on that row having rendered so its modal was captured; with no
    /// match, FirstOrDefault yields null and ShowModal throws.
    /// </summary>
    private void EditException(Exception exception)
    {

        var exceptionModalComponent = exceptionModals.FirstOrDefault(x => x.Exception == exception);
        exceptionModalComponent.ShowModal();
    }

    /// <summary>
    /// Contains is checked first, so an exception already gone is ignored. InvokeAsync runs
    /// StateHasChanged on the renderer's dispatcher, so the table drops the row.
    /// </summary>
    private async Task Delete(Exception exception)
    {
        if (BusinessEntity.Security.Exceptions.Exception.Contains(exception))
        {
            BusinessEntity.Security.Exceptions.Exception.Remove(exception);
        }

        await InvokeAsync(StateHasChanged);
    }


    /// <summary>
    /// Replaces a null Security with defaults: Create, Retrieve and Update allowed, Delete blocked,
    /// and empty PreChecks, Exceptions and Filters. StateHasChanged does not call OnParametersSet,
    /// so the null-filling there does not run for this new object until parameters are set again.
    /// </summary>
    private void AddSecurity()
    {
        // The new Exceptions already holds an empty collection, so exceptions can be added at
        // once.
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
        // Re-renders so the else branch, with the header modal and table, replaces the Add
        // Security button.
        StateHasChanged();
    }

    /// <summary>
    /// Modal references gathered during rendering, one per row's modal; never cleared.
    /// </summary>
    private List<ExceptionModalComponent> exceptionModals = new();
}
