// Part of the SolmeRex API stand-in: api/solmerex/certificates, as CertificateApiService calls it.
// Stands in for the ACME CA too, which cannot be reached here: it issues a real self-signed
// certificate for the requested names (as SANs, valid 90 days) and stores its PEMs.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Microsoft.EntityFrameworkCore;
using SolmeRex.Panel.Core.Entities;
using SolmeRex.Panel.Infrastructure.Data;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Api;

internal static class CertificateEndpoints
{
    public static void MapCertificates(this WebApplication app)
    {
        var api = app.MapGroup("api/solmerex/certificates");

        api.MapGet("", async (SolmeRexDbContext db) =>
            (await db.Certificates.OrderBy(c => c.Id).ToListAsync()).Select(ToDto));

        api.MapGet("{id:int}", async (int id, SolmeRexDbContext db) =>
        {
            var cert = await db.Certificates.FindAsync(id);
            return cert is null ? Results.Text("null", "application/json") : Results.Json(ToDto(cert));
        });

        api.MapGet("stats", async (SolmeRexDbContext db) =>
        {
            var certs = (await db.Certificates.ToListAsync()).Select(ToDto).ToList();
            return new CertificateStatsDto
            {
                Total = certs.Count,
                Valid = certs.Count(c => c.Status == CertificateStatusDto.Valid),
                Expiring = certs.Count(c => c.Status == CertificateStatusDto.ExpiringSoon),
                Expired = certs.Count(c => c.Status == CertificateStatusDto.Expired),
            };
        });

        api.MapPost("", async (CertificateCreateRequest req, SolmeRexDbContext db) =>
        {
            var cert = new Certificate
            {
                Name = req.Name,
                DomainNames = req.DomainNames,
                ChallengeType = req.ChallengeType,
                AcmeEmail = req.AcmeEmail,
                IsAutoRenew = req.IsAutoRenew,
            };
            var refusal = Issue(cert);
            if (refusal is not null) return Results.Text(refusal, statusCode: StatusCodes.Status400BadRequest);
            db.Certificates.Add(cert);
            await db.SaveChangesAsync();
            db.Record(nameof(Certificate), cert.Id, cert.Name, "Create");
            await db.SaveChangesAsync();
            return Results.Ok(ToDto(cert));
        });

        api.MapPost("{id:int}/renew", async (int id, SolmeRexDbContext db) =>
        {
            var cert = await db.Certificates.FindAsync(id);
            if (cert is null) return Results.NotFound();
            var refusal = Issue(cert);
            if (refusal is not null) return Results.Text(refusal, statusCode: StatusCodes.Status400BadRequest);
            cert.ModifiedAt = DateTime.UtcNow;
            db.Record(nameof(Certificate), cert.Id, cert.Name, "Renew");
            await db.SaveChangesAsync();
            return Results.Ok(ToDto(cert));
        });

        // Hosts that used the certificate lose it (EF sets their loaded CertificateId to null).
        api.MapDelete("{id:int}", async (int id, SolmeRexDbContext db) =>
        {
            var cert = await db.Certificates.Include(c => c.ProxyHosts).FirstOrDefaultAsync(c => c.Id == id);
            if (cert is null) return Results.NotFound();
            db.Certificates.Remove(cert);
            db.Record(nameof(Certificate), id, cert.Name, "Delete");
            await db.SaveChangesAsync();
            return Results.NoContent();
        });
    }

    /// <summary>Issues the certificate for its names, or answers why it cannot.</summary>
    private static string? Issue(Certificate cert)
    {
        if (cert.DomainNames.Length == 0) return "No domain names to issue for.";
        var san = new SubjectAlternativeNameBuilder();
        foreach (var name in cert.DomainNames)
        {
            var bare = name.StartsWith("*.") ? name[2..] : name;
            if (Uri.CheckHostName(bare) != UriHostNameType.Dns || !bare.Contains('.'))
                return $"Cannot issue for '{name}': not a public DNS name.";
            if (bare != name && cert.ChallengeType != "dns-01")
                return $"Cannot issue for '{name}': wildcard names need the dns-01 challenge.";
            san.AddDnsName(name);
        }

        using var key = RSA.Create(2048);
        var request = new CertificateRequest($"CN={cert.DomainNames[0]}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        request.CertificateExtensions.Add(san.Build());
        var now = DateTime.UtcNow;
        using var issued = request.CreateSelfSigned(now.AddMinutes(-5), now.AddDays(90));
        cert.CertificatePem = issued.ExportCertificatePem();
        cert.CertificateKeyPem = key.ExportPkcs8PrivateKeyPem();
        cert.ExpiresAt = now.AddDays(90);
        return null;
    }

    internal static CertificateDto ToDto(Certificate c)
    {
        var now = DateTime.UtcNow;
        return new CertificateDto
        {
            Id = c.Id,
            Name = c.Name,
            DomainNames = c.DomainNames,
            IsWildcard = c.DomainNames.Any(d => d.StartsWith("*.")),
            ChallengeType = c.ChallengeType,
            IsAutoRenew = c.IsAutoRenew,
            ExpiresAt = c.ExpiresAt,
            DaysUntilExpiry = c.ExpiresAt is { } exp ? (int)Math.Ceiling((exp - now).TotalDays) : 0,
            Status = c.ExpiresAt is not { } expires ? CertificateStatusDto.Pending
                : expires <= now ? CertificateStatusDto.Expired
                : expires <= now.AddDays(30) ? CertificateStatusDto.ExpiringSoon
                : CertificateStatusDto.Valid,
        };
    }
}
