/*
 * Stores one certificate provider's settings, with step-ca fields and ACME account fields side by
 * side, plus its last test result and success and failure counters. The three methods change these
 * fields in place, using UTC times and also stamping ModifiedAt. None of them saves anything, so
 * the caller must persist the entity afterwards.
 */
using System.ComponentModel.DataAnnotations;

namespace SolmeRex.Panel.Core.Entities;

public class CertificateProviderConfig : BaseEntity
{
    [MaxLength(100)]
    public string Name { get; set; } = string.Empty;

    [MaxLength(50)]
    public string ProviderType { get; set; } = string.Empty;

    public bool IsActive { get; set; } = true;
    public int Priority { get; set; } = 1;

    // step-ca specific settings
    [MaxLength(500)]
    public string? ApiBaseUrl { get; set; }

    [MaxLength(1000)]
    public string? ApiKey { get; set; }

    public string? CaCertificatePem { get; set; } // Root CA certificate for step-ca
    [MaxLength(100)]
    public string? CaFingerprint { get; set; } // CA fingerprint for bootstrap

    // Let's Encrypt specific settings
    public bool UseStaging { get; set; } // Use staging environment for testing

    [MaxLength(255)]
    public string? AcmeEmail { get; set; } // Email for ACME account

    public string? AcmeAccountKey { get; set; } // JSON Web Key (private key)

    [MaxLength(500)]
    public string? AcmeAccountUri { get; set; } // ACME account URL

    // Certificate issuance settings
    public bool AutoInstallRootCa { get; set; } = true;

    // Provider-specific configuration (JSON)
    public string? CustomConfig { get; set; }

    // Metadata
    public DateTime? LastTestedAt { get; set; }
    public bool? LastTestSuccess { get; set; }

    [MaxLength(1000)]
    public string? LastTestError { get; set; }

    // Statistics
    public int SuccessCount { get; set; } = 0;
    public int FailureCount { get; set; } = 0;
    public DateTime? LastSuccessAt { get; set; }
    public DateTime? LastFailureAt { get; set; }

    // Navigation properties
    public virtual ICollection<Certificate> Certificates { get; set; } = new List<Certificate>();

    /// <summary>
    /// Raises SuccessCount and stamps the time but leaves LastTestError alone, so an error recorded
    /// by an earlier failure stays until UpdateTestResult(true) clears it.
    /// </summary>
    public void RecordSuccess()
    {
        SuccessCount++;
        LastSuccessAt = DateTime.UtcNow;
        ModifiedAt = DateTime.UtcNow;
    }

    /// <summary>
    /// Writes the same LastTestError field as UpdateTestResult, so the field holds whichever of the
    /// two calls ran last.
    /// </summary>
    public void RecordFailure(string error)
    {
        FailureCount++;
        LastFailureAt = DateTime.UtcNow;
        LastTestError = error;
        ModifiedAt = DateTime.UtcNow;
    }

    public void UpdateTestResult(bool success, string? error = null)
    {
        LastTestedAt = DateTime.UtcNow;
        LastTestSuccess = success;
        // A passing test clears any stored error, including one written by RecordFailure. A
        // failing test called without an error stores null.
        LastTestError = success ? null : error;
        ModifiedAt = DateTime.UtcNow;
    }
}
