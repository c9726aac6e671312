/*
 * Drives the proxy host detail page with bUnit against the shared API fixture, then checks both
 * what the page shows and what the host service stores. Each test creates its own host, renders
 * the page for that id with RenderHost, types or clicks in it, and reads the host back through
 * Hosts. Tests that delete render the dialog outlet before the page, so the confirmation has
 * somewhere to appear.
 */
using Bunit;
using SolmeRex.Panel.Components.Pages;

namespace SolmeRex.Panel.Tests;

/// <summary>
/// Tests in the "api" collection share one ApiFixture and its database and do not run in parallel
/// with each other, so each host gets a distinct domain.
/// </summary>
[Collection("api")]
public class DetailPageTests(ApiFixture api) : PageTestContext(api)
{
    /// <summary>
    /// RenderLoaded returns only once the loading spinner is gone, so every assertion sees the
    /// loaded host.
    /// </summary>
    private IRenderedComponent<ProxyHostDetail> RenderHost(int id) => RenderLoaded<ProxyHostDetail>(p => p.Add(d => d.Id, id));

    [Fact]
    public async Task Edits_are_saved_and_discarded()
    {
        var host = await Api.NewHost("detail-edit.test");
        var cut = RenderHost(host.Id);
        Assert.DoesNotContain("Unsaved changes", cut.Markup);

        var domain = cut.Find(".sg-domain-tags input");
        // The name is typed and then committed with Enter, which adds it as a tag after the
        // existing one.
        domain.Input("www.detail-edit.test");
        domain.KeyDown("Enter");
        // The selector skips the number input in the same row to reach the text field for the
        // host.
        cut.Find(".sg-forward-row input:not([type='number'])").Change("10.9.9.9");
        Assert.Contains("Unsaved changes", cut.Markup);
        await Button(cut, "Save Changes").ClickAsync(new());
        cut.WaitForAssertion(() => Assert.DoesNotContain("Unsaved changes", cut.Markup));

        var saved = await Hosts.GetByIdAsync(host.Id);
        // Saving keeps the tag order, with the original domain first and the added one second.
        Assert.Equal(["detail-edit.test", "www.detail-edit.test"], saved!.DomainNames);
        Assert.Equal("10.9.9.9", saved.ForwardHost);

        // Index 1 is the remove button of the tag added above, so removing it makes the form dirty
        // again. Discard must then restore both saved tags without saving.
        cut.FindAll(".sg-domain-tag button")[1].Click();
        Assert.Contains("Unsaved changes", cut.Markup);
        Button(cut, "Discard").Click();
        Assert.DoesNotContain("Unsaved changes", cut.Markup);
        Assert.Equal(2, cut.FindAll(".sg-domain-tag").Count);
    }

    [Fact]
    public async Task Enable_maintenance_and_delete_after_confirm()
    {
        var host = await Api.NewHost("detail-actions.test");
        var dialog = DialogHost();
        var cut = RenderHost(host.Id);

        await Button(cut, "Disable").ClickAsync(new());
        // The match is against raw markup, so the strong tag is part of the expected text.
        cut.WaitForAssertion(() => Assert.Contains("is <strong>disabled</strong>", cut.Markup));
        await Button(cut, "Enable").ClickAsync(new());
        cut.WaitForAssertion(() => Assert.DoesNotContain("is <strong>disabled</strong>", cut.Markup));

        await Button(cut, "Maintenance").ClickAsync(new());
        cut.WaitForAssertion(() => Assert.Contains("End Maintenance", cut.Markup));
        Assert.True((await Hosts.GetByIdAsync(host.Id))!.MaintenanceModeEnabled);

        cut.Find("button.rz-danger").Click();
        Confirm(dialog, "Delete");
        cut.WaitForAssertion(() => Assert.EndsWith("/proxy", CurrentUri));
        Assert.Null(await Hosts.GetByIdAsync(host.Id));
    }

    [Fact]
    public async Task A_picked_certificate_is_saved_on_the_host()
    {
        var cert = await Certs.RequestAsync(new() { Name = "picked-cert", DomainNames = ["picked.example.test"] });
        var host = await Api.NewHost("picked.example.test");
        var cut = RenderHost(host.Id);
        Assert.Contains("No certificate assigned", cut.Markup);

        await Button(cut, "Assign Certificate").ClickAsync(new());
        await cut.Find(".rz-dropdown").ClickAsync(new());
        // Dropdown items appear only after the open click renders, so the click is retried until
        // the picked-cert entry exists.
        cut.WaitForAssertion(() => cut.FindAll(".rz-dropdown-item").First(i => i.TextContent.Contains("picked-cert")).Click());
        await Button(cut, "Save Changes").ClickAsync(new());

        cut.WaitForAssertion(() => Assert.Contains("Change Certificate", cut.Markup));
        Assert.DoesNotContain("No certificate assigned", cut.Markup);
        var saved = await Hosts.GetByIdAsync(host.Id);
        Assert.Equal(cert.Id, saved!.CertificateId);
        Assert.True(saved.CertValid);
    }

    [Fact]
    public async Task Another_id_loads_that_host()
    {
        var first = await Api.NewHost("detail-first.test");
        var second = await Api.NewHost("detail-second.test");
        var cut = RenderHost(first.Id);
        // Re-rendering with a new Id checks that the page reloads when its parameter changes, not
        // only on first render.
        cut.Render(p => p.Add(d => d.Id, second.Id));
        cut.WaitForAssertion(() => Assert.Contains("detail-second.test", cut.Markup));
        Assert.DoesNotContain("detail-first.test", cut.Markup);
    }

    [Fact]
    public async Task A_failed_delete_is_reported_and_stays_on_the_host()
    {
        var host = await Api.NewHost("detail-gone.test");
        var dialog = DialogHost();
        var cut = RenderHost(host.Id);
        // The host is removed behind the loaded page, so the page's own delete fails and must
        // report the failure without navigating away.
        await Hosts.DeleteAsync(host.Id);

        cut.Find("button.rz-danger").Click();
        Confirm(dialog, "Delete");
        cut.WaitForAssertion(() => Assert.Contains(Notifications, m => m.Summary == "Delete failed"));
        Assert.DoesNotContain("/proxy", CurrentUri);
    }

    [Fact]
    public void An_unknown_id_shows_host_not_found()
    {
        // No test creates a host with id int.MaxValue, so the loaded page shows its not-found
        // state.
        var cut = RenderHost(int.MaxValue);
        Assert.Contains("Host not found", cut.Markup);
    }
}
