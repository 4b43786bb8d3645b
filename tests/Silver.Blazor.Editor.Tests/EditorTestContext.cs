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
        static EditorTestContext()
        {
            // The test classes run in parallel and block threads in WaitFor* and InvokeAsync: on a
            // machine with few cores the renderer's dispatcher can get no thread within bunit's
            // one-second default, so waits get longer and the thread pool starts with enough threads.
            DefaultWaitTimeout = TimeSpan.FromSeconds(10);
            ThreadPool.GetMinThreads(out int workers, out int io);
            ThreadPool.SetMinThreads(Math.Max(workers, Environment.ProcessorCount * 4), io);
        }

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
