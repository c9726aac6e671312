/*
 * Exercises the panel's typed clients end to end against the API and a real PostgreSQL database,
 * along with the schema bootstrap. Every test in the collection shares one database, so assertions
 * compare against totals read before acting or against ids created in the same test. Each test
 * also uses its own domain names.
 */
using System.Security.Cryptography.X509Certificates;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Panel.Infrastructure.Data;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Tests;

/// <summary>The panel's typed clients against the API stand-in, and the schema bootstrap, on PostgreSQL.</summary>
[Collection("api")]
public class ApiTests(ApiFixture api)
{
    private readonly IProxyHostService _hosts = api.Services.GetRequiredService<IProxyHostService>();
    private readonly ICertificateService _certs = api.Services.GetRequiredService<ICertificateService>();

    /// <summary>
    /// Fields that are not copied keep the request type's own defaults. An update built here
    /// therefore sends those defaults, not the host's current values. The advanced-config test
    /// relies on AdvancedConfig not being copied.
    /// </summary>
    private static ProxyHostUpdateRequest Edit(ProxyHostDto h) => new()
    {
        DomainNames = h.DomainNames, ForwardScheme = h.ForwardScheme, ForwardHost = h.ForwardHost,
        ForwardPort = h.ForwardPort, PrivacyTier = h.PrivacyTier, Enabled = h.Enabled, CertificateId = h.CertificateId,
    };

    [Fact]
    public async Task Schema_bootstrap_runs_again_on_a_bootstrapped_database()
    {
        // The API already ran the bootstrap at startup, so both runs here meet a database that has
        // already been bootstrapped.
        for (var run = 0; run < 2; run++)
        {
            using var scope = api.Services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<DatabaseSchemaUpdater>().UpdateAsync();
        }

        using var check = api.Services.CreateScope();
        var db = check.ServiceProvider.GetRequiredService<SolmeRexDbContext>();
        // EF maps a scalar query's result from a column named "Value". Exactly one privacy_tier
        // column shows that repeated runs did not add the column again.
        var columns = await db.Database.SqlQueryRaw<int>(
            "SELECT count(*)::int AS \"Value\" FROM information_schema.columns WHERE table_name = 'ProxyHosts' AND column_name = 'privacy_tier'").SingleAsync();
        Assert.Equal(1, columns);
    }

    [Fact]
    public async Task Host_status_and_stats_follow_maintenance_enabled_and_certificate_expiry()
    {
        // Totals are read first because other tests' hosts are in the same table.
        var before = await _hosts.GetStatsAsync();
        var host = await api.NewHost("status.example.com");
        Assert.Equal(ProxyHostStatusDto.Online, host.Status);

        Assert.Equal(ProxyHostStatusDto.Maintenance, (await _hosts.ToggleMaintenanceAsync(host.Id)).Status);
        // Both toggles are undone so the host is Online again before the certificate steps.
        // Maintenance is checked ahead of enabled, which is checked ahead of certificate state.
        await _hosts.ToggleMaintenanceAsync(host.Id);
        Assert.Equal(ProxyHostStatusDto.Offline, (await _hosts.ToggleEnabledAsync(host.Id)).Status);
        host = await _hosts.ToggleEnabledAsync(host.Id);

        // No ChallengeType is given. A name with no wildcard is issued whatever the challenge.
        var cert = await _certs.RequestAsync(new CertificateCreateRequest { Name = "status", DomainNames = ["status.example.com"] });
        var edit = Edit(host);
        edit.CertificateId = cert.Id;
        host = (await _hosts.UpdateAsync(host.Id, edit))!;
        Assert.Equal(ProxyHostStatusDto.Online, host.Status);
        Assert.True(host.CertValid);
        Assert.Equal("status", host.CertificateName);

        // Ten days left falls inside the API's 30-day window (expires <= now + 30 days), so the
        // status becomes ExpiringSoon. CertValid still counts that status as valid.
        await api.SetCertExpiry(cert.Id, DateTime.UtcNow.AddDays(10));
        Assert.Equal(ProxyHostStatusDto.ExpiringSoon, (await _hosts.GetByIdAsync(host.Id))!.Status);
        // Each count should be exactly one more than before: this host is counted as active SSL
        // and as needing attention.
        var stats = await _hosts.GetStatsAsync();
        Assert.Equal(before.Total + 1, stats.Total);
        Assert.Equal(before.SslActive + 1, stats.SslActive);
        Assert.Equal(before.NeedsAttention + 1, stats.NeedsAttention);

        // An expiry one day in the past is <= now, so the certificate reads Expired. CertValid
        // then turns false for both the host and the certificate.
        await api.SetCertExpiry(cert.Id, DateTime.UtcNow.AddDays(-1));
        host = (await _hosts.GetByIdAsync(host.Id))!;
        Assert.Equal(ProxyHostStatusDto.Expired, host.Status);
        Assert.False(host.CertValid);
        Assert.Equal(CertificateStatusDto.Expired, (await _certs.GetByIdAsync(cert.Id))!.Status);
    }

    [Fact]
    public async Task Update_without_advanced_config_keeps_the_stored_one()
    {
        var host = await api.NewHost("advanced.example.com");
        // The first update stores the advanced config.
        var edit = Edit(host);
        edit.AdvancedConfig = "proxy_read_timeout 300s;";
        await _hosts.UpdateAsync(host.Id, edit);

        // This edit is built from the original host again. The DTO carries no AdvancedConfig, so
        // the request leaves it unset and the API keeps the stored value.
        edit = Edit(host);
        edit.ForwardPort = 9090;
        Assert.Equal(9090, (await _hosts.UpdateAsync(host.Id, edit))!.ForwardPort);

        using var scope = api.Services.CreateScope();
        // The stored config is read from the database because the host DTO does not include it.
        var stored = await scope.ServiceProvider.GetRequiredService<SolmeRexDbContext>().ProxyHosts.SingleAsync(h => h.Id == host.Id);
        Assert.Equal("proxy_read_timeout 300s;", stored.AdvancedConfig);
    }

    [Fact]
    public async Task Unknown_ids_read_as_null()
    {
        // No row will have int.MaxValue as its id. The API answers a JSON null, which the client
        // returns as null.
        Assert.Null(await _hosts.GetByIdAsync(int.MaxValue));
        Assert.Null(await _certs.GetByIdAsync(int.MaxValue));
        // Delete answers 404 for an unknown id, and the client surfaces that as
        // HttpRequestException.
        await Assert.ThrowsAsync<HttpRequestException>(() => _hosts.DeleteAsync(int.MaxValue));
    }

    [Fact]
    public async Task Certificate_is_issued_for_its_names_renewed_and_refused_for_names_it_cannot_issue()
    {
        var cert = await _certs.RequestAsync(new CertificateCreateRequest
        {
            Name = "shop", DomainNames = ["shop.example.com", "*.shop.example.com"], ChallengeType = "dns-01",
        });
        Assert.Equal(CertificateStatusDto.Valid, cert.Status);
        Assert.True(cert.IsWildcard);
        // Issuing sets the expiry to now + 90 days. Reading it moments later gives about 89.99
        // days, which Math.Ceiling rounds to 90.
        Assert.Equal(90, cert.DaysUntilExpiry);

        using (var scope = api.Services.CreateScope())
        {
            var stored = await scope.ServiceProvider.GetRequiredService<SolmeRexDbContext>().Certificates.SingleAsync(c => c.Id == cert.Id);
            // The PEMs are checked straight from the database because the DTO does not carry them.
            using var x509 = X509Certificate2.CreateFromPem(stored.CertificatePem, stored.CertificateKeyPem);
            Assert.True(x509.HasPrivateKey);
            Assert.Contains("*.shop.example.com", x509.Extensions.OfType<X509SubjectAlternativeNameExtension>().Single().EnumerateDnsNames());
        }

        await api.SetCertExpiry(cert.Id, DateTime.UtcNow.AddDays(5));
        Assert.Equal(CertificateStatusDto.ExpiringSoon, (await _certs.GetByIdAsync(cert.Id))!.Status);
        var renewed = await _certs.RenewAsync(cert.Id);
        Assert.Equal(CertificateStatusDto.Valid, renewed.Status);
        // Renewal issues a new 90-day certificate, so the new expiry must be well past the 5-day
        // one set above.
        Assert.True(renewed.ExpiresAt > DateTime.UtcNow.AddDays(89));

        // Both refused requests must leave the total unchanged. The first is a wildcard without
        // dns-01. The second is a name with spaces, which fails the DNS host-name check.
        var before = (await _certs.GetStatsAsync()).Total;
        await Assert.ThrowsAsync<HttpRequestException>(() => _certs.RequestAsync(
            new CertificateCreateRequest { Name = "wild", DomainNames = ["*.example.com"], ChallengeType = "http-01" }));
        await Assert.ThrowsAsync<HttpRequestException>(() => _certs.RequestAsync(
            new CertificateCreateRequest { Name = "bad", DomainNames = ["not a host"] }));
        Assert.Equal(before, (await _certs.GetStatsAsync()).Total);
    }

    [Fact]
    public async Task Deleting_a_certificate_in_use_clears_it_from_its_hosts_and_is_recorded()
    {
        // The host is linked to the certificate through an update. Edit copies CertificateId, and
        // that copy is then replaced with the new id.
        var cert = await _certs.RequestAsync(new CertificateCreateRequest { Name = "used", DomainNames = ["used.example.com"] });
        var host = await api.NewHost("used.example.com");
        var edit = Edit(host);
        edit.CertificateId = cert.Id;
        await _hosts.UpdateAsync(host.Id, edit);

        await _certs.DeleteAsync(cert.Id);

        host = (await _hosts.GetByIdAsync(host.Id))!;
        // Deleting the certificate cleared the host's link rather than deleting the host.
        Assert.Null(host.CertificateId);
        Assert.DoesNotContain(await _certs.GetAllAsync(), c => c.Id == cert.Id);
        using var scope = api.Services.CreateScope();
        var log = scope.ServiceProvider.GetRequiredService<SolmeRexDbContext>().AuditLogs;
        // The audit row is looked up in the database because no client reads the audit log.
        Assert.True(await log.AnyAsync(l => l.EntityType == "Certificate" && l.EntityId == cert.Id && l.Action == "Delete"));
    }
}
