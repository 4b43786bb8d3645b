namespace Silver.Models.EditModel
{
    public interface IChangeTracker
    {
        event Action Changed;

        void NotifyChanged();
    }

    /// <summary>Raises <see cref="Changed"/> when an edit is reported, so owners can mark themselves changed.</summary>
    public class ChangeTracker : IChangeTracker
    {
        public event Action Changed;

        public void NotifyChanged() => Changed?.Invoke();
    }
}
