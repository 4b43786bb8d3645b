using Blazored.Toast.Services;
using Silver.Application;

namespace Silver.Blazor.Editor.Data
{
    /// <summary>
    /// Per-circuit editor state: the notifications components send each other, and the solution
    /// waiting to be saved. Events are raised synchronously on the caller's thread.
    /// </summary>
    public interface IEditorAppState
    {
        event Action BSESecurityUpdated;
        event Action<bool> BListAccordionSelected;
        event Action BSEListUpdated;
        event Action DataTypeChanged;

        /// <summary>The solution with unsaved changes, or null.</summary>
        SilverSolution PendingSolution { get; }

        void InvokeBSESecurityUpdated();
        void InvokeListAccordionSelected(bool selected);
        void InvokeBSEListUpdated();
        void InvokeDataTypeChanged();
        /// <summary>Announces a changed composition; no view of this program refreshes on it.</summary>
        void InvokeBSEBaseEntityUpdated();
        void AddPendingSolution(SilverSolution solution);
        void ClearPendingSolution();
        void InvokeSuccessNotification(string message);
    }

    public class EditorAppState : IEditorAppState
    {
        private readonly IToastService toastService;

        public EditorAppState(IToastService toastService)
        {
            this.toastService = toastService;
        }

        public event Action BSESecurityUpdated;
        public event Action<bool> BListAccordionSelected;
        public event Action BSEListUpdated;
        public event Action DataTypeChanged;

        public SilverSolution PendingSolution { get; private set; }

        public void InvokeBSESecurityUpdated() => BSESecurityUpdated?.Invoke();
        public void InvokeListAccordionSelected(bool selected) => BListAccordionSelected?.Invoke(selected);
        public void InvokeBSEListUpdated() => BSEListUpdated?.Invoke();
        public void InvokeDataTypeChanged() => DataTypeChanged?.Invoke();
        public void InvokeBSEBaseEntityUpdated() { }

        public void AddPendingSolution(SilverSolution solution)
        {
            PendingSolution = solution;
        }

        public void ClearPendingSolution()
        {
            PendingSolution = null;
        }

        public void InvokeSuccessNotification(string message) => toastService.ShowSuccess(message);
    }
}
