/*
 * Registers the proxy-manager module with its host, which reads the fixed metadata and the
 * role-gated navigation entries. The host then calls InitializeAsync, which adds a scoped
 * PostgreSQL DbContext, a schema updater and two HTTP-backed domain services to the module's
 * service collection.
 */
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Panel.Infrastructure.Data;
using SolmeRex.Panel.Services;
using SilverSHELL.AMS.Interfaces;
using SilverSHELL.AMS.Models;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace SolmeRex.Panel;

public sealed class SolmeRexPanelModule : IAppModule
{
    public string Name { get; set; } = "SolmeRex";
    public string Icon { get; set; } = "shield";
    public System.Version Version => new(1, 0, 0);
    public string Description => "Nginx reverse proxy manager — proxy hosts, SSL automation, edge fleet management";
    public List<string> Dependencies => ["SilverSHELL.Auth.Core"];
    public bool IsPlatformAdminOnly => false;
    public bool Enabled { get; set; } = true;

    /// <summary>
    /// Each access builds a fresh list; Roles holds comma-separated role names, and only Edge
    /// Cluster is limited to PlatformAdmin.
    /// </summary>
    public List<ModuleEndPoint> EndPoints =>
    [
        new ModuleEndPoint { Text = "Proxy Hosts", Icon = "lan", Path = "/proxy", Roles = "Admin,ProxyAdmin" },
        new ModuleEndPoint { Text = "Certificates", Icon = "verified_user", Path = "/proxy/certs", Roles = "Admin,ProxyAdmin" },
        new ModuleEndPoint { Text = "Streams", Icon = "sync_alt", Path = "/proxy/streams", Roles = "Admin,ProxyAdmin" },
        new ModuleEndPoint { Text = "Edge Cluster", Icon = "device_hub", Path = "/proxy/cluster", Roles = "PlatformAdmin" },
        new ModuleEndPoint { Text = "Activity", Icon = "history", Path = "/proxy/activity", Roles = "Admin,ProxyAdmin" },
    ];

    /// <summary>
    /// No widgets, search provider or tests are offered.
    /// </summary>
    public List<ModuleWidget> Widgets => [];
    public IModuleSearchProvider? SearchProvider => null;
    public IModuleTest? Tests => null;

    public Task InitializeAsync(ModuleContext context)
    {
        // EF Core DbContext
        var conn = context.Configuration.GetConnectionString("DefaultConnection")!;
        // The migrations history table sits in the solmerex schema, so this module's migration
        // records stay apart from other schemas in the same database.
        context.ModuleServices.AddDbContext<SolmeRexDbContext>(options =>
            options.UseNpgsql(conn, b =>
                b.MigrationsHistoryTable("__EFMigrationsHistory", "solmerex")),
            ServiceLifetime.Scoped);

        // Schema bootstrap
        context.ModuleServices.AddScoped<DatabaseSchemaUpdater>();

        // Domain services
        context.ModuleServices.AddHttpClient<IProxyHostService, ProxyHostApiService>();
        // AddHttpClient registers each interface as a typed client, with its implementation built
        // around a factory-supplied HttpClient.
        context.ModuleServices.AddHttpClient<ICertificateService, CertificateApiService>();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Nothing needs releasing, since the container owns every registered service.
    /// </summary>
    public Task DisposeAsync() => Task.CompletedTask;
}
