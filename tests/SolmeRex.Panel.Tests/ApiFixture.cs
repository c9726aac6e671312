/*
 * Builds the environment the "api" test collection shares. It drops the test database on the local
 * PostgreSQL, then starts the API in process through WebApplicationFactory, passing the connection
 * string in an environment variable. It then builds a separate service provider with the panel
 * module's registrations, whose HTTP clients reach the in-memory test server. One instance serves
 * every test in the collection, and nothing is reset between tests, so data one test creates is
 * still there for the next.
 */
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using SilverSHELL.AMS.Models;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Panel.Infrastructure.Data;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Tests;

/// <summary>
/// The API stand-in on a fresh PostgreSQL database (started by scripts/start-postgres.sh), and the
/// panel's services as the host joins them: the module's registrations, its typed clients pointed at the API.
/// </summary>
public sealed class ApiFixture : IDisposable
{
    public const string ConnectionString = "Host=127.0.0.1;Port=5433;Database=solmerex_tests;Username=postgres";

    private readonly WebApplicationFactory<Program> _api;
    public IServiceProvider Services { get; }

    public ApiFixture()
    {
        NpgsqlConnection.ClearAllPools();
        // The connection goes to the "postgres" database because PostgreSQL will not drop the
        // database a session is connected to. WITH (FORCE) also ends other sessions still open on
        // solmerex_tests.
        using (var conn = new NpgsqlConnection(new NpgsqlConnectionStringBuilder(ConnectionString) { Database = "postgres" }.ConnectionString))
        {
            conn.Open();
            using var drop = new NpgsqlCommand("DROP DATABASE IF EXISTS solmerex_tests WITH (FORCE)", conn);
            drop.ExecuteNonQuery();
        }

        // This must be set before the factory builds the API. The API reads
        // ConnectionStrings:DefaultConnection from configuration, and the double underscore in the
        // variable name maps to the colon.
        Environment.SetEnvironmentVariable("ConnectionStrings__DefaultConnection", ConnectionString);
        _api = new WebApplicationFactory<Program>();
        // Creating a client starts the server. Startup runs the API's schema update, so the
        // database is ready before any panel service talks to it.
        _api.CreateClient();

        // This provider is separate from the API's own. Tests resolve the panel's clients and a
        // SolmeRexDbContext from it, both pointed at the same database.
        Services = AddPanelServices(new ServiceCollection().AddLogging()).BuildServiceProvider();
    }

    /// <summary>Registers the panel's services as the host does, its typed clients talking to the API stand-in.</summary>
    public IServiceCollection AddPanelServices(IServiceCollection services)
    {
        // Only the connection string is supplied. SolmeRexApi:BaseAddress is not needed because
        // the base address comes from the test server below.
        var config = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:DefaultConnection"] = ConnectionString,
        }).Build();
        // The constructor cannot await, so the module's InitializeAsync is waited on
        // synchronously.
        new SolmeRexPanelModule().InitializeAsync(new ModuleContext { Configuration = config, ModuleServices = services }).GetAwaiter().GetResult();
        // These defaults apply to every HttpClient built from this collection, including the
        // module's typed clients. The primary handler sends requests to the in-memory server
        // instead of opening sockets.
        return services.ConfigureHttpClientDefaults(http => http
            .ConfigurePrimaryHttpMessageHandler(() => _api.Server.CreateHandler())
            .ConfigureHttpClient(c => c.BaseAddress = _api.Server.BaseAddress));
    }

    public Task<ProxyHostDto> NewHost(string domain, ProxyPrivacyTierDto tier = ProxyPrivacyTierDto.Production) =>
        Services.GetRequiredService<IProxyHostService>().CreateAsync(new ProxyHostCreateRequest
        {
            DomainNames = [domain], ForwardHost = "127.0.0.1", ForwardPort = 8080, PrivacyTier = tier,
        });

    /// <summary>Moves a certificate's expiry, as time passing would.</summary>
    public async Task SetCertExpiry(int certId, DateTime expiresAt)
    {
        // A scope is created because the DbContext is taken from a scope, not from the root
        // provider.
        using var scope = Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<SolmeRexDbContext>();
        // This writes the column directly, bypassing the API. No audit row is added and ModifiedAt
        // is left unchanged. The API computes certificate status from ExpiresAt on every read, so
        // the next read reflects the new date.
        await db.Certificates.Where(c => c.Id == certId).ExecuteUpdateAsync(s => s.SetProperty(c => c.ExpiresAt, expiresAt));
    }

    /// <summary>
    /// Only the API server is stopped. The database stays until the next run's constructor drops
    /// it.
    /// </summary>
    public void Dispose() => _api.Dispose();
}

/// <summary>
/// xUnit gives every class marked [Collection("api")] the same ApiFixture and does not run those
/// classes in parallel with each other.
/// </summary>
[CollectionDefinition("api")]
public class ApiCollection : ICollectionFixture<ApiFixture>;
