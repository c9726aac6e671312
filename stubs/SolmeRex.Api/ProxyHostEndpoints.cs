// Part of the SolmeRex API stand-in: api/solmerex/proxy-hosts, as ProxyHostApiService calls it.
using Microsoft.EntityFrameworkCore;
using SolmeRex.Panel.Core.Entities;
using SolmeRex.Panel.Infrastructure.Data;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Api;

internal static class ProxyHostEndpoints
{
    public static void MapProxyHosts(this WebApplication app)
    {
        var api = app.MapGroup("api/solmerex/proxy-hosts");

        api.MapGet("", async (SolmeRexDbContext db) =>
            (await Hosts(db).OrderBy(h => h.Id).ToListAsync()).Select(ToDto));

        // An unknown id answers a JSON null, which the typed client reads as null.
        api.MapGet("{id:int}", async (int id, SolmeRexDbContext db) =>
        {
            var host = await Hosts(db).FirstOrDefaultAsync(h => h.Id == id);
            return host is null ? Results.Text("null", "application/json") : Results.Json(ToDto(host));
        });

        api.MapGet("stats", async (SolmeRexDbContext db) =>
        {
            var hosts = (await Hosts(db).ToListAsync()).Select(ToDto).ToList();
            return new ProxyHostStatsDto
            {
                Total = hosts.Count,
                Online = hosts.Count(h => h.Status == ProxyHostStatusDto.Online),
                SslActive = hosts.Count(h => h.CertValid),
                NeedsAttention = hosts.Count(h => h.Status is ProxyHostStatusDto.ExpiringSoon or ProxyHostStatusDto.Expired),
            };
        });

        api.MapPost("", async (ProxyHostCreateRequest req, SolmeRexDbContext db) =>
        {
            var host = new ProxyHost
            {
                DomainNames = req.DomainNames,
                ForwardScheme = req.ForwardScheme,
                ForwardHost = req.ForwardHost,
                ForwardPort = req.ForwardPort,
                PrivacyTier = (ProxyPrivacyTier)req.PrivacyTier,
                ServicePreset = req.ServicePreset,
            };
            db.ProxyHosts.Add(host);
            await db.SaveChangesAsync();
            return await Changed(db, host, "Create");
        });

        api.MapPut("{id:int}", async (int id, ProxyHostUpdateRequest req, SolmeRexDbContext db) =>
        {
            var host = await db.ProxyHosts.FindAsync(id);
            if (host is null) return Results.NotFound();
            host.DomainNames = req.DomainNames;
            host.ForwardScheme = req.ForwardScheme;
            host.ForwardHost = req.ForwardHost;
            host.ForwardPort = req.ForwardPort;
            host.PrivacyTier = (ProxyPrivacyTier)req.PrivacyTier;
            host.Enabled = req.Enabled;
            host.SslForced = req.SslForced;
            host.CertificateId = req.CertificateId;
            host.RateLimitEnabled = req.RateLimitEnabled;
            host.TrafficGateEnabled = req.TrafficGateEnabled;
            host.MaintenanceModeEnabled = req.MaintenanceModeEnabled;
            host.TorHiddenServiceEnabled = req.TorHiddenServiceEnabled;
            host.AutoManageDns = req.AutoManageDns;
            host.AccessListId = req.AccessListId;
            host.AdvancedConfig = req.AdvancedConfig ?? host.AdvancedConfig;
            return Results.Ok(await Changed(db, host, "Update"));
        });

        api.MapDelete("{id:int}", async (int id, SolmeRexDbContext db) =>
        {
            var host = await db.ProxyHosts.FindAsync(id);
            if (host is null) return Results.NotFound();
            db.ProxyHosts.Remove(host);
            db.Record(nameof(ProxyHost), id, host.DomainNames.FirstOrDefault(), "Delete");
            await db.SaveChangesAsync();
            return Results.NoContent();
        });

        api.MapPost("{id:int}/toggle-enabled", async (int id, SolmeRexDbContext db) =>
        {
            var host = await db.ProxyHosts.FindAsync(id);
            if (host is null) return Results.NotFound();
            host.Enabled = !host.Enabled;
            return Results.Ok(await Changed(db, host, host.Enabled ? "Enable" : "Disable"));
        });

        api.MapPost("{id:int}/toggle-maintenance", async (int id, SolmeRexDbContext db) =>
        {
            var host = await db.ProxyHosts.FindAsync(id);
            if (host is null) return Results.NotFound();
            host.MaintenanceModeEnabled = !host.MaintenanceModeEnabled;
            return Results.Ok(await Changed(db, host, host.MaintenanceModeEnabled ? "MaintenanceOn" : "MaintenanceOff"));
        });
    }

    private static IQueryable<ProxyHost> Hosts(SolmeRexDbContext db) => db.ProxyHosts.Include(h => h.Certificate);

    /// <summary>Saves a change to a host, records it, and answers the host as it now stands.</summary>
    private static async Task<ProxyHostDto> Changed(SolmeRexDbContext db, ProxyHost host, string action)
    {
        host.ModifiedAt = action == "Create" ? null : DateTime.UtcNow;
        db.Record(nameof(ProxyHost), host.Id, host.DomainNames.FirstOrDefault(), action);
        await db.SaveChangesAsync();
        await db.Entry(host).Reference(h => h.Certificate).LoadAsync();
        return ToDto(host);
    }

    private static ProxyHostDto ToDto(ProxyHost h)
    {
        var cert = h.Certificate is null ? null : CertificateEndpoints.ToDto(h.Certificate);
        return new ProxyHostDto
        {
            Id = h.Id,
            DomainNames = h.DomainNames,
            ForwardScheme = h.ForwardScheme,
            ForwardHost = h.ForwardHost,
            ForwardPort = h.ForwardPort,
            PrivacyTier = (ProxyPrivacyTierDto)h.PrivacyTier,
            Enabled = h.Enabled,
            SslForced = h.SslForced,
            CertificateId = h.CertificateId,
            CertificateName = h.Certificate?.Name,
            CertValid = cert?.Status is CertificateStatusDto.Valid or CertificateStatusDto.ExpiringSoon,
            CertExpiresAt = cert?.ExpiresAt,
            RateLimitEnabled = h.RateLimitEnabled,
            TrafficGateEnabled = h.TrafficGateEnabled,
            MaintenanceModeEnabled = h.MaintenanceModeEnabled,
            TorHiddenServiceEnabled = h.TorHiddenServiceEnabled,
            TorOnionAddress = h.TorOnionAddress,
            AutoManageDns = h.AutoManageDns,
            AccessListId = h.AccessListId,
            Status = h.MaintenanceModeEnabled ? ProxyHostStatusDto.Maintenance
                : !h.Enabled ? ProxyHostStatusDto.Offline
                : cert?.Status == CertificateStatusDto.Expired ? ProxyHostStatusDto.Expired
                : cert?.Status == CertificateStatusDto.ExpiringSoon ? ProxyHostStatusDto.ExpiringSoon
                : ProxyHostStatusDto.Online,
            CreatedAt = h.CreatedAt,
            ModifiedAt = h.ModifiedAt,
        };
    }
}
