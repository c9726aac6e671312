using System.Text.Json;

namespace SolmeRex.Panel.Core.Entities;

/// <summary>
/// Represents a Certificate entity
/// </summary>
public class Certificate : BaseEntity
{
    public string Name { get; set; } = string.Empty;
    public string[] DomainNames { get; set; } = Array.Empty<string>();
    public int? CertificateProviderConfigId { get; set; }
    public virtual CertificateProviderConfig? CertificateProviderConfig { get; set; }

    // PrivateWeb 2 settings
    public string? AcmeEmail { get; set; }
    public string? AcmeAccountUri { get; set; }
    public string? AcmeAccountKey { get; set; }
    public string? DnsChallenge { get; set; }
    public string? DnsChallengeContent { get; set; }
    public string? ChallengeType { get; set; }
    public string? PrivateWeb2OrderId { get; set; }
    public string? PrivateWeb2AccountId { get; set; }

    public bool IsAutoRenew { get; set; } = true;

    public string? CertificatePem { get; set; }
    public string? CertificateKeyPem { get; set; }
    public string? IntermediatePem { get; set; }

    public byte[]? CertificateBlob { get; set; }
    public byte[]? PrivateKeyBlob { get; set; }
    public byte[]? IntermediateChainBlob { get; set; }

    public DateTime? ExpiresAt { get; set; }
    public DateTime? NextRenewalAt { get; set; }

    // Root CA awareness for private certificates
    public bool RequiresRootCaInstall { get; set; } = false;
    public string? RootCaFingerprint { get; set; }
    public DateTime? RootCaInstalledAt { get; set; }

    public DateTime? LastSyncedAt { get; set; }
    public string? OwnerNodeId { get; set; }

    /// <summary>
    /// Starts as an empty JSON object rather than null, so it always holds parseable JSON until
    /// overwritten.
    /// </summary>
    public string ProviderMetadata { get; set; } = "{}";  // JSON field for provider-specific config

    public virtual ICollection<ProxyHost> ProxyHosts { get; set; } = new List<ProxyHost>();

    /// <summary>
    /// Gets the provider type from the related Provider configuration or defaults to "letsencrypt"
    /// </summary>
    public string GetProviderType()
    {
        // A missing provider config, or one with a null ProviderType, is treated as "letsencrypt".
        return CertificateProviderConfig?.ProviderType ?? "letsencrypt";
    }

    /// <summary>
    /// Checks if this is a PrivateWeb 2 certificate
    /// </summary>
    public bool IsPrivateWeb2Certificate()
    {
        // Plain case-sensitive string equality, so a provider type stored as "PrivateWeb2" does
        // not count.
        return GetProviderType() == "privateweb2";
    }

    /// <summary>
    /// Checks if this certificate requires Root CA installation on clients
    /// </summary>
    public bool NeedsRootCaInstallation()
    {
        // Once RootCaInstalledAt is set this stays false even while RequiresRootCaInstall is true;
        // clearing the timestamp makes it true again.
        return RequiresRootCaInstall && !RootCaInstalledAt.HasValue;
    }

    /// <summary>
    /// Marks the Root CA as installed
    /// </summary>
    public void MarkRootCaInstalled(string fingerprint)
    {
        // RootCaInstalledAt and ModifiedAt each read the clock separately, so they can differ by a
        // few ticks.
        RootCaInstalledAt = DateTime.UtcNow;
        RootCaFingerprint = fingerprint;
        ModifiedAt = DateTime.UtcNow;
    }
}
