using Bunit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Silver.Blazor.Editor.Tests
{
    /// <summary>
    /// A bunit context with the editor's own registrations (the ones Program.cs makes),
    /// read from the editor's appsettings.json, and JS interop in loose mode.
    /// </summary>
    public abstract class EditorTestContext : BunitContext
    {
        protected EditorTestContext()
        {
            JSInterop.Mode = JSRuntimeMode.Loose;
            Services.AddSilverEditor(LoadConfiguration());
            // The demo solution, cascaded as Routes.razor cascades it in the program.
            Services.AddCascadingValue("Solution", sp => sp.GetRequiredService<Silver.Services.ISolutionService>().Solution);
        }

        public static IConfiguration LoadConfiguration() =>
            new ConfigurationBuilder()
                .SetBasePath(AppContext.BaseDirectory)
                .AddJsonFile("appsettings.json")
                .Build();
    }
}
