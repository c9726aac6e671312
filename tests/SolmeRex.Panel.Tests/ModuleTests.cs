/*
 * Checks that initializing the panel module fills a plain service collection with its services and
 * exposes the certificate endpoint.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using SilverSHELL.AMS.Interfaces;
using SilverSHELL.AMS.Models;
using SolmeRex.Panel;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Panel.Infrastructure.Data;

namespace SolmeRex.Panel.Tests;

public class ModuleTests
{
    [Fact]
    public async Task InitializeAsync_registers_the_panel_services()
    {
        IAppModule module = new SolmeRexPanelModule();
        // Only a connection string is configured, and the test reads just the context's provider
        // name, which EF Core reports without opening a connection.
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:DefaultConnection"] = "Host=127.0.0.1;Database=unused",
        }).Build();
        var services = new ServiceCollection().AddLogging();

        await module.InitializeAsync(new ModuleContext { Configuration = config, ModuleServices = services });

        Assert.Contains(module.EndPoints, e => e.Path == "/proxy/certs");
        // Building a provider and resolving from a scope proves each registration can be
        // constructed, including scoped ones such as the DbContext.
        using var scope = services.BuildServiceProvider().CreateScope();
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<IProxyHostService>());
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<ICertificateService>());
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<DatabaseSchemaUpdater>());
        var db = scope.ServiceProvider.GetRequiredService<SolmeRexDbContext>();
        // The provider name confirms the context is configured for PostgreSQL through Npgsql.
        Assert.Equal("Npgsql.EntityFrameworkCore.PostgreSQL", db.Database.ProviderName);
    }
}
