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
            using var provider = services.BuildServiceProvider();
            using var scope = provider.CreateScope();
            foreach (var descriptor in services.Where(d => !d.ServiceType.IsGenericTypeDefinition))
                Assert.NotNull(scope.ServiceProvider.GetService(descriptor.ServiceType));

            var page = Render<Silver.Blazor.Editor.Pages.Index>();

            Assert.Contains("<h1>Solution</h1>", page.Markup);
        }
    }
}
