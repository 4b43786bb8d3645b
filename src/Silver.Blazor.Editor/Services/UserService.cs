namespace Silver.Blazor.Editor.Services
{
    /// <summary>Injected by BusinessEntityPropertyDropDownMultiSelect, which calls nothing on it.</summary>
    public interface IUserService
    {
    }

    public class UserService : IUserService
    {
    }
}
