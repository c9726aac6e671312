// Stand-in for the SilverSHELL host platform, which is not to be had: a host example that does the
// host's part for the SolmeRex panel module and no more. It creates the module, hands it a
// ModuleContext over its own configuration and services, runs the module's schema bootstrap, points
// the typed API clients at the SolmeRex API (setting SolmeRexApi:BaseAddress) and routes to the
// module's pages under a layout whose menu is built from the module's EndPoints.
using Microsoft.AspNetCore.Authentication;
using Radzen;
using SilverSHELL.AMS.Interfaces;
using SilverSHELL.AMS.Models;
using SilverSHELL.Host;
using SilverSHELL.Host.Components;
using SolmeRex.Panel;
using SolmeRex.Panel.Infrastructure.Data;

var builder = WebApplication.CreateBuilder(args);
builder.WebHost.UseStaticWebAssets(); // serve Radzen's and the framework's assets from a build, not only in Development

IAppModule module = new SolmeRexPanelModule();
await module.InitializeAsync(new ModuleContext { Configuration = builder.Configuration, ModuleServices = builder.Services });
builder.Services.AddSingleton(module);
builder.Services.ConfigureHttpClientDefaults(http =>
    http.ConfigureHttpClient(c => c.BaseAddress = new Uri(builder.Configuration["SolmeRexApi:BaseAddress"]!)));

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddRadzenComponents();
builder.Services.AddAuthentication(SignInStandIn.Scheme)
    .AddScheme<AuthenticationSchemeOptions, SignInStandIn>(SignInStandIn.Scheme, null);
builder.Services.AddAuthorization();
builder.Services.AddCascadingAuthenticationState();

var app = builder.Build();
using (var scope = app.Services.CreateScope())
    await scope.ServiceProvider.GetRequiredService<DatabaseSchemaUpdater>().UpdateAsync();

app.MapStaticAssets();
app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(module.GetType().Assembly);
app.Run();
