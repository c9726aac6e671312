/*
 * Walks the new host wizard step by step: domain and forward target, privacy tier, preset, then
 * review and create. It checks validation on the first step, and a full run checks what the
 * created host stores.
 */
using Bunit;
using SolmeRex.Panel.Components.Pages;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Tests;

[Collection("api")]
public class WizardPageTests(ApiFixture api) : PageTestContext(api)
{
    [Fact]
    public void Step_zero_refuses_an_empty_domain_list_and_an_empty_forward_host()
    {
        var cut = Render<ProxyHostWizard>();
        Button(cut, "Continue").Click();
        // Continue on an empty form shows both errors at once.
        Assert.Contains("Add at least one domain name.", cut.Markup);
        Assert.Contains("Forward host is required.", cut.Markup);

        var domain = cut.Find(".sg-domain-tags input");
        domain.Input("only-domain.test");
        domain.KeyDown("Enter");
        Button(cut, "Continue").Click();
        Assert.DoesNotContain("Add at least one domain name.", cut.Markup);
        Assert.Contains("Forward host is required.", cut.Markup);
        // The ampersand is HTML-encoded in markup, and the heading still showing proves the wizard
        // did not advance.
        Assert.Contains("Domain Names &amp; Forward Target", cut.Markup);
    }

    [Fact]
    public async Task Creates_the_host_with_tier_and_preset_and_opens_it()
    {
        var cut = Render<ProxyHostWizard>();
        var domain = cut.Find(".sg-domain-tags input");
        domain.Input("wizard.example.test");
        domain.KeyDown("Enter");
        cut.Find("input[placeholder^='192.168']").Change("10.0.0.7");
        Button(cut, "Continue").Click();

        cut.FindAll(".sg-tier-card").First(c => c.TextContent.Contains("Development")).Click();
        Button(cut, "Continue").Click();

        cut.FindAll(".sg-preset-card").First(c => c.TextContent.Contains("Docker Registry")).Click();
        Button(cut, "Continue").Click();
        // No port was typed, so the 5000 in the review comes from the Docker Registry preset.
        Assert.Contains("http://10.0.0.7:5000", cut.Markup);

        await Button(cut, "Create Host").ClickAsync(new());
        cut.WaitForAssertion(() => Assert.Matches(@"/proxy/\d+$", CurrentUri));
        // The new host's id is read from the last segment of the URI the wizard navigated to.
        var host = await Hosts.GetByIdAsync(int.Parse(CurrentUri.Split('/').Last()));
        Assert.Equal(["wizard.example.test"], host!.DomainNames);
        Assert.Equal(5000, host.ForwardPort);
        Assert.Equal(ProxyPrivacyTierDto.Development, host.PrivacyTier);
    }
}
