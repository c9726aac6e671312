/*
 * Defines the EF Core model the panel persists: one table per exposed entity set, domain-name
 * arrays stored as single comma-joined strings, and indexes led by TenantId to support per-tenant
 * lookups. OnModelCreating runs when EF builds the model, and DatabaseSchemaUpdater relies on this
 * model when it creates a fresh database.
 */
using System.Text.Json;
using Microsoft.EntityFrameworkCore;
using SolmeRex.Panel.Core.Entities;

namespace SolmeRex.Panel.Infrastructure.Data;

public class SolmeRexDbContext : DbContext
{
    public SolmeRexDbContext(DbContextOptions<SolmeRexDbContext> options) : base(options) { }

    /// <summary>
    /// Each property calls Set&lt;T&gt;() on access instead of caching a field, and every type
    /// listed becomes part of the model.
    /// </summary>
    public DbSet<ProxyHost> ProxyHosts => Set<ProxyHost>();
    public DbSet<ProxyHostLocation> ProxyHostLocations => Set<ProxyHostLocation>();
    public DbSet<RedirectionHost> RedirectionHosts => Set<RedirectionHost>();
    public DbSet<StreamProxy> StreamProxies => Set<StreamProxy>();
    public DbSet<SniRoute> SniRoutes => Set<SniRoute>();
    public DbSet<DeadHost> DeadHosts => Set<DeadHost>();
    public DbSet<AccessList> AccessLists => Set<AccessList>();
    public DbSet<AccessListAuth> AccessListAuths => Set<AccessListAuth>();
    public DbSet<AccessListClient> AccessListClients => Set<AccessListClient>();
    public DbSet<Certificate> Certificates => Set<Certificate>();
    public DbSet<CertificateProviderConfig> CertificateProviderConfigs => Set<CertificateProviderConfig>();
    public DbSet<DnsProviderConfig> DnsProviderConfigs => Set<DnsProviderConfig>();
    public DbSet<DnsRecord> DnsRecords => Set<DnsRecord>();
    public DbSet<NginxSettings> NginxSettings => Set<NginxSettings>();
    public DbSet<RateLimitSettings> RateLimitSettings => Set<RateLimitSettings>();
    public DbSet<HaProxySettings> HaProxySettings => Set<HaProxySettings>();
    public DbSet<CustomPage> CustomPages => Set<CustomPage>();
    public DbSet<RateLimitMetrics> RateLimitMetrics => Set<RateLimitMetrics>();
    public DbSet<ProxyHostMetric> ProxyHostMetrics => Set<ProxyHostMetric>();
    public DbSet<AuditLog> AuditLogs => Set<AuditLog>();
    public DbSet<ExternalLog> ExternalLogs => Set<ExternalLog>();
    public DbSet<EdgeNode> EdgeNodes => Set<EdgeNode>();

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // The base call runs first so the configuration below is applied on top of the
        // conventions.
        base.OnModelCreating(modelBuilder);

        // Proper string[] <-> comma-separated string conversions
        modelBuilder.Entity<ProxyHost>()
            .Property(e => e.DomainNames)
            .HasConversion(v => string.Join(',', v), v => v.Split(',', StringSplitOptions.RemoveEmptyEntries));

        // Same conversion as above: ["a.com","b.com"] is stored as "a.com,b.com". An empty array
        // is stored as an empty string and read back as an empty array because empty entries are
        // dropped, so domain names must not contain commas.
        modelBuilder.Entity<RedirectionHost>()
            .Property(e => e.DomainNames)
            .HasConversion(v => string.Join(',', v), v => v.Split(',', StringSplitOptions.RemoveEmptyEntries));

        modelBuilder.Entity<DeadHost>()
            .Property(e => e.DomainNames)
            .HasConversion(v => string.Join(',', v), v => v.Split(',', StringSplitOptions.RemoveEmptyEntries));

        modelBuilder.Entity<Certificate>()
            .Property(e => e.DomainNames)
            .HasConversion(v => string.Join(',', v), v => v.Split(',', StringSplitOptions.RemoveEmptyEntries));

        // Indexes for tenant queries
        modelBuilder.Entity<ProxyHost>().HasIndex(e => e.TenantId);
        modelBuilder.Entity<Certificate>().HasIndex(e => e.TenantId);
        modelBuilder.Entity<AccessList>().HasIndex(e => e.TenantId);
        // These composite indexes put TenantId first, so they serve queries that filter by tenant
        // and then range or order over the time column.
        modelBuilder.Entity<AuditLog>().HasIndex(e => new { e.TenantId, e.Timestamp });
        modelBuilder.Entity<RateLimitMetrics>().HasIndex(e => new { e.TenantId, e.WindowStart });
        modelBuilder.Entity<ProxyHostMetric>().HasIndex(e => new { e.TenantId, e.PeriodStart });

        // NodeId is unique across all edge nodes, not per tenant, so saving a second node with the
        // same NodeId fails at the database.
        modelBuilder.Entity<EdgeNode>()
            .HasIndex(e => e.NodeId)
            .IsUnique();
    }
}
