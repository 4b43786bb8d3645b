/*
 * Registers the editor's services on one service collection: toast notifications, a pluralizer,
 * one shared JSON settings object, the solution service read from a file named in configuration,
 * and the editing and domain services. Most are singletons shared by every circuit. The editor
 * state, the address updater and the browser-call wrapper are scoped, so each circuit gets its
 * own. The method returns the same collection so calls can be chained.
 */
using Blazored.Toast;
using Newtonsoft.Json;
using Pluralize.NET;
using Silver.Blazor.Editor.Data;
using Silver.Blazor.Editor.Services;
using Silver.Blazor.ExtendedServices;
using Silver.Services;
using Silver.Services.EditorServices;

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
            services.AddSingleton<IPluralize, Pluralizer>();
            // One settings instance is registered, so every consumer gets the same object;
            // ReferenceLoopHandling.Ignore skips a member that would loop back to an object
            // already being serialized instead of throwing.
            services.AddSingleton(new JsonSerializerSettings { ReferenceLoopHandling = ReferenceLoopHandling.Ignore });

            // The solution file named in appsettings, under the content root or else beside the
            // program (where the tests find their copy).
            services.AddSingleton<ISolutionService>(sp =>
            {
                // If the key is absent, file is null and Path.Combine throws when this factory
                // first runs.
                var file = configuration["SolutionFile"];
                // GetService returns null when no IHostEnvironment is registered, as in a bare
                // container, which sends the lookup straight to the base directory.
                var contentRoot = sp.GetService<IHostEnvironment>()?.ContentRootPath;
                // Example: content root "/app" and file "silver.json" checks "/app/silver.json";
                // if it is absent, the base-directory path is used without checking that it
                // exists.
                var path = contentRoot != null && File.Exists(Path.Combine(contentRoot, file))
                    ? Path.Combine(contentRoot, file)
                    : Path.Combine(AppContext.BaseDirectory, file);
                // A singleton factory runs once, on the first resolve, so the path is fixed for
                // the application's lifetime.
                return new SolutionService(path);
            });
            services.AddSingleton<IControllerService, ControllerService>();
            services.AddSingleton<IEntityDependencyService, EntityDependencyService>();

            services.AddSingleton<IEditorService, EditorService>();
            services.AddSingleton<IBusinessEntityEditService, BusinessEntityEditService>();
            services.AddSingleton<IBaseEntityEditService, BaseEntityEditService>();
            services.AddSingleton<ISilverControllerEditService, SilverControllerEditService>();
            services.AddSingleton<ILookupEditService, LookupEditService>();
            services.AddSingleton<IBusinessEntityListEditService, BusinessEntityListEditService>();
            services.AddSingleton<IDataTypeService, DataTypeService>();

            services.AddSingleton<IDomainService, DomainService>();
            services.AddSingleton<IBaseModelDataStorageService, BaseModelDataStorageService>();
            services.AddSingleton<IUserService, UserService>();

            // These three are scoped because they keep per-circuit state or depend on the scoped
            // NavigationManager and IJSRuntime, which a singleton cannot hold.
            services.AddScoped<IEditorAppState, EditorAppState>();
            services.AddScoped<IAppUriUpdate, AppUriUpdate>();
            services.AddScoped<ISilverJsHandler, SilverJsHandler>();
            return services;
        }
    }
}
