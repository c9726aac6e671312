/*
 * Exercises the proxy host list page: its header counts, its search, tier and disabled filters,
 * and the enable, edit and delete buttons on each row. Each test searches for its own domains,
 * since the shared database also holds hosts from other tests. Changes made through the page are
 * checked by reading the host back through Hosts.
 */
using Bunit;
using SolmeRex.Panel.Components.Pages;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Tests;

[Collection("api")]
public class ProxyHostsPageTests(ApiFixture api) : PageTestContext(api)
{
    private static string[] Rows(IRenderedComponent<ProxyHosts> cut) =>
        cut.FindAll(".rz-data-row").Select(r => r.TextContent).ToArray();

    [Fact]
    public async Task Lists_hosts_with_stats_and_filters_by_search_tier_and_disabled()
    {
        var dev = await Api.NewHost("list-dev.filter.test", ProxyPrivacyTierDto.Development);
        await Api.NewHost("list-prod.filter.test");
        await Hosts.ToggleEnabledAsync(dev.Id);
        // The stats are read after the toggle, so the header's total and online counts match what
        // the page loads.
        var stats = await Hosts.GetStatsAsync();

        var cut = Render<ProxyHosts>();
        cut.WaitForAssertion(() => Assert.Contains(Rows(cut), r => r.Contains("list-dev")));
        Assert.Contains($"{stats.Total} reverse proxy hosts — {stats.Online} online", cut.Markup);

        // filter.test matches both hosts created above, which narrows the list to two rows.
        await cut.Find("input[placeholder='Search domains…']").ChangeAsync(new() { Value = "filter.test" });
        cut.WaitForAssertion(() => Assert.Equal(2, Rows(cut).Length));

        await cut.FindAll(".rz-selectbar .rz-button").First(b => b.TextContent.Trim() == "Dev").ClickAsync(new());
        cut.WaitForAssertion(() => Assert.Contains("list-dev", Assert.Single(Rows(cut))));

        await cut.FindAll(".rz-selectbar .rz-button").First(b => b.TextContent.Trim() == "All").ClickAsync(new());
        // Only list-prod remains: Show disabled starts ticked, as the two rows above show, and the
        // dev host was disabled.
        await cut.Find(".rz-chkbox-box").ClickAsync(new()); // untick "Show disabled"
        cut.WaitForAssertion(() => Assert.Contains("list-prod", Assert.Single(Rows(cut))));
    }

    [Fact]
    public async Task Row_buttons_toggle_enabled_delete_after_confirm_and_open_the_host()
    {
        var host = await Api.NewHost("row-actions.test");
        var dialog = DialogHost();
        var cut = Render<ProxyHosts>();
        await cut.Find("input[placeholder='Search domains…']").ChangeAsync(new() { Value = "row-actions.test" });
        cut.WaitForAssertion(() => Assert.Single(Rows(cut)));

        await cut.Find("button[title='Disable']").ClickAsync(new());
        // The row button's title flips to Enable once the host is disabled, which signals that the
        // toggle has finished.
        cut.WaitForElement("button[title='Enable']");
        Assert.False((await Hosts.GetByIdAsync(host.Id))!.Enabled);

        // Edit navigates, but the rendered component stays in place, so the delete buttons below
        // still act on it.
        cut.Find("button[title='Edit']").Click();
        Assert.EndsWith($"/proxy/{host.Id}", CurrentUri);

        cut.Find("button[title='Delete']").Click();
        // Cancel must leave the host in place before the real delete is confirmed.
        Confirm(dialog, "Cancel");
        Assert.NotNull(await Hosts.GetByIdAsync(host.Id));

        cut.Find("button[title='Delete']").Click();
        Confirm(dialog, "Delete");
        cut.WaitForAssertion(() => Assert.Empty(Rows(cut)));
        Assert.Null(await Hosts.GetByIdAsync(host.Id));
    }

    [Fact]
    public async Task A_failed_delete_is_reported_and_keeps_the_row()
    {
        var host = await Api.NewHost("row-gone.test");
        var dialog = DialogHost();
        var cut = Render<ProxyHosts>();
        await cut.Find("input[placeholder='Search domains…']").ChangeAsync(new() { Value = "row-gone.test" });
        cut.WaitForAssertion(() => Assert.Single(Rows(cut)));
        // Deleting behind the page leaves its row showing. The page's own delete then fails, posts
        // a Delete failed notification and keeps the row.
        await Hosts.DeleteAsync(host.Id);

        cut.Find("button[title='Delete']").Click();
        Confirm(dialog, "Delete");
        cut.WaitForAssertion(() => Assert.Contains(Notifications, m => m.Summary == "Delete failed"));
        Assert.Single(Rows(cut));
    }

    [Fact]
    public void Add_host_opens_the_wizard()
    {
        var cut = Render<ProxyHosts>();
        // The click is retried until the Add Host button has rendered.
        cut.WaitForAssertion(() => Button(cut, "Add Host").Click());
        Assert.EndsWith("/proxy/new", CurrentUri);
    }
}
