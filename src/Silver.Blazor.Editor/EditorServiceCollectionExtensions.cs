using Blazored.Toast;

namespace Silver.Blazor.Editor
{
    /// <summary>
    /// The editor's service registrations, shared by Program.cs and the tests.
    /// </summary>
    public static class EditorServiceCollectionExtensions
    {
        public static IServiceCollection AddSilverEditor(this IServiceCollection services, IConfiguration configuration)
        {
            services.AddBlazoredToast();
            return services;
        }
    }
}
