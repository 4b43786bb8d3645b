/*
 * Builds the app with interactive server rendering and the editor's services, then maps static
 * assets and App.
 */
using Silver.Blazor.Editor;

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddRazorComponents()
    .AddInteractiveServerComponents();
builder.Services.AddSilverEditor(builder.Configuration);

var app = builder.Build();

app.UseAntiforgery();

app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode();

app.Run();
