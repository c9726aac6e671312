/*
 * Checks the rules of the certificate and provider-config entities directly on new instances, with
 * no database or page involved.
 */
using SolmeRex.Panel.Core.Entities;

namespace SolmeRex.Panel.Tests;

public class EntityRuleTests
{
    [Fact]
    public void Certificate_provider_type_defaults_to_letsencrypt_and_follows_its_config()
    {
        var cert = new Certificate();
        // A new certificate has no provider config, so its provider type falls back to
        // letsencrypt. Setting a config with privateweb2 switches it.
        Assert.Equal("letsencrypt", cert.GetProviderType());
        Assert.False(cert.IsPrivateWeb2Certificate());

        cert.CertificateProviderConfig = new CertificateProviderConfig { ProviderType = "privateweb2" };
        Assert.True(cert.IsPrivateWeb2Certificate());
    }

    [Fact]
    public void Certificate_needs_root_ca_until_marked_installed()
    {
        var cert = new Certificate();
        // Whether the root CA is needed follows the RequiresRootCaInstall flag until
        // MarkRootCaInstalled clears it, storing the fingerprint and a modification time.
        Assert.False(cert.NeedsRootCaInstallation());

        cert.RequiresRootCaInstall = true;
        Assert.True(cert.NeedsRootCaInstallation());

        cert.MarkRootCaInstalled("AB:CD");
        Assert.False(cert.NeedsRootCaInstallation());
        Assert.Equal("AB:CD", cert.RootCaFingerprint);
        Assert.NotNull(cert.ModifiedAt);
    }

    [Fact]
    public void Provider_config_counts_successes_and_failures()
    {
        var config = new CertificateProviderConfig();
        config.RecordSuccess();
        config.RecordFailure("rate limited");
        config.RecordFailure("timeout");

        // One success and two failures give counts of 1 and 2, and LastTestError holds the later
        // failure's message.
        Assert.Equal(1, config.SuccessCount);
        Assert.Equal(2, config.FailureCount);
        Assert.Equal("timeout", config.LastTestError);
        Assert.NotNull(config.LastSuccessAt);
        Assert.NotNull(config.LastFailureAt);
    }

    [Fact]
    public void Provider_config_test_result_keeps_the_error_only_on_failure()
    {
        var config = new CertificateProviderConfig();
        config.UpdateTestResult(false, "unreachable");
        Assert.False(config.LastTestSuccess);
        Assert.Equal("unreachable", config.LastTestError);

        // A successful result drops the passed message and clears the earlier error.
        config.UpdateTestResult(true, "ignored");
        Assert.True(config.LastTestSuccess);
        Assert.Null(config.LastTestError);
        Assert.NotNull(config.LastTestedAt);
    }
}
