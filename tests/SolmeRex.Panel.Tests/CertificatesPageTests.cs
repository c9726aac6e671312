/*
 * bUnit tests that render the Certificates page against the shared API. They drive the request
 * dialog, renew and delete through the markup. Results are checked both in the rendered page and
 * through the certificate client.
 */
using Bunit;
using SolmeRex.Panel.Components.Pages;

namespace SolmeRex.Panel.Tests;

[Collection("api")]
public class CertificatesPageTests(ApiFixture api) : PageTestContext(api)
{
    private static void AddDomain(IRenderedComponent<Certificates> cut, string domain)
    {
        // The input is found again after Input, since the render that Input triggers can replace
        // the element. Enter is what adds the typed domain to the list.
        cut.Find("input[placeholder^='app.example.com']").Input(domain);
        cut.Find("input[placeholder^='app.example.com']").KeyDown("Enter");
    }

    /// <summary>
    /// The page's own "Request Certificate" button also contains this text. The submit button is
    /// the last match, so Last picks it.
    /// </summary>
    private static Task Submit(IRenderedComponent<Certificates> cut) =>
        cut.FindAll("button").Last(b => b.TextContent.Contains("Request Certificate")).ClickAsync(new());

    [Fact]
    public async Task Request_dialog_refuses_no_domain_no_name_and_shows_the_cas_refusal()
    {
        var before = (await Certs.GetStatsAsync()).Total;
        var cut = RenderLoaded<Certificates>();
        Button(cut, "Request Certificate").Click();

        // The dialog checks its fields in order: domains first, then name. Only when both are
        // filled does the request reach the API.
        await Submit(cut);
        Assert.Contains("Add at least one domain.", cut.Markup);
        // The default challenge is not dns-01, so the API refuses this wildcard.
        AddDomain(cut, "*.refused.test");
        await Submit(cut);
        Assert.Contains("Name is required.", cut.Markup);

        await cut.Find("input[placeholder='e.g. app.example.com']").ChangeAsync(new() { Value = "refused" });
        await Submit(cut);
        // The refusal text comes from the API's response and is shown in the dialog. The unchanged
        // total confirms nothing was stored.
        cut.WaitForAssertion(() => Assert.Contains("wildcard names need the dns-01 challenge", cut.Markup));
        Assert.Equal(before, (await Certs.GetStatsAsync()).Total);
    }

    [Fact]
    public async Task Requests_renews_and_deletes_after_confirm()
    {
        var expiring = await Certs.RequestAsync(new() { Name = "page-expiring", DomainNames = ["page-expiring.example.test"] });
        await Api.SetCertExpiry(expiring.Id, DateTime.UtcNow.AddDays(5));
        var dialog = DialogHost();
        var cut = RenderLoaded<Certificates>();
        // Rows are looked up afresh on each call because re-renders replace them.
        var row = (string domain) => cut.FindAll(".rz-data-row").Single(r => r.TextContent.Contains(domain));
        // With expiry set five days out, the days-left figure rounds up to 5.
        Assert.Contains("5d", row("page-expiring").TextContent);

        await row("page-expiring").QuerySelector("button[title='Renew now']")!.ClickAsync(new());
        // Renewing issues a new 90-day certificate, so the row then shows 90 days left.
        cut.WaitForAssertion(() => Assert.Contains("90d", row("page-expiring").TextContent));

        Button(cut, "Request Certificate").Click();
        await cut.Find("input[placeholder='e.g. app.example.com']").ChangeAsync(new() { Value = "page-cert" });
        AddDomain(cut, "page-cert.example.test");
        await Submit(cut);
        cut.WaitForAssertion(() => Assert.Contains("90d", row("page-cert").TextContent));
        // The stats row must begin with the current total followed by "Total".
        Assert.Matches($@"^\s*{(await Certs.GetStatsAsync()).Total}\s+Total", cut.Find(".sg-stats-row").TextContent);

        row("page-cert").QuerySelector("button[title='Delete']")!.Click();
        Confirm(dialog, "Delete");
        cut.WaitForAssertion(() => Assert.DoesNotContain("page-cert.example.test", cut.Markup));
        Assert.DoesNotContain(await Certs.GetAllAsync(), c => c.Name == "page-cert");
    }

    [Fact]
    public async Task A_failed_delete_is_reported_and_keeps_the_row()
    {
        var cert = await Certs.RequestAsync(new() { Name = "page-gone", DomainNames = ["page-gone.example.test"] });
        var dialog = DialogHost();
        var cut = RenderLoaded<Certificates>();
        // The certificate is deleted behind the page's back. The page still shows the row, but its
        // own delete will get a 404.
        await Certs.DeleteAsync(cert.Id);

        cut.FindAll(".rz-data-row").Single(r => r.TextContent.Contains("page-gone")).QuerySelector("button[title='Delete']")!.Click();
        Confirm(dialog, "Delete");
        // The failure shows up as a "Delete failed" notification, and the row stays on the page.
        cut.WaitForAssertion(() => Assert.Contains(Notifications, m => m.Summary == "Delete failed"));
        Assert.Contains("page-gone.example.test", cut.Markup);
    }
}
