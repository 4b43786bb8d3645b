/*
 * Lists the editor's registrations from a fresh AddSilverEditor collection, checks that each
 * resolves from the test context, then renders Index to find the Solution heading and demo entity
 * links.
 */
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Silver.Blazor.Editor.Tests
{
    public class StartTests : EditorTestContext
    {
        [Fact]
        public void RegisteredServicesResolveAndTheSolutionPageRenders()
        {
            var services = new ServiceCollection();
            services.AddLogging();
            services.AddSilverEditor(LoadConfiguration());
            // Resolved where components get them, beside the framework's NavigationManager and IJSRuntime.
            foreach (var descriptor in services.Where(d => !d.ServiceType.IsGenericTypeDefinition))
                Assert.NotNull(Services.GetService(descriptor.ServiceType));

            var page = Render<Silver.Blazor.Editor.Pages.Index>();

            Assert.Contains("<h1>Solution</h1>", page.Markup);
            Assert.Contains("href=\"/Editor/7/BusinessEntities/Customers\"", page.Markup);
            Assert.Contains("href=\"/Editor/7/BaseEntities/CustomerAddress\"", page.Markup);
        }
    }
}
