using AngleSharp.Dom;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using Radzen;
using Radzen.Blazor;
using SolmeRex.Panel.Core.Interfaces;

namespace SolmeRex.Panel.Tests;

/// <summary>Renders the panel's real pages with the module's registrations, its typed clients talking to the API stand-in.</summary>
public abstract class PageTestContext : BunitContext
{
    protected readonly ApiFixture Api;

    protected PageTestContext(ApiFixture api)
    {
        Api = api;
        // Pages load over HTTP from the API, so waits get more time than the bUnit default.
        DefaultWaitTimeout = TimeSpan.FromSeconds(10);
        // Loose mode lets Radzen's JS calls return defaults instead of failing the render.
        JSInterop.Mode = JSRuntimeMode.Loose;
        Services.AddRadzenComponents();
        api.AddPanelServices(Services);
    }

    /// <summary>
    /// Resolved from the API host, so tests change data directly without going through the page.
    /// </summary>
    protected IProxyHostService Hosts => Api.Services.GetRequiredService<IProxyHostService>();
    protected ICertificateService Certs => Api.Services.GetRequiredService<ICertificateService>();
    protected string CurrentUri => Services.GetRequiredService<NavigationManager>().Uri;
    protected IEnumerable<NotificationMessage> Notifications => Services.GetRequiredService<NotificationService>().Messages;

    /// <summary>Renders a page and waits until it has loaded (its spinner is gone).</summary>
    protected IRenderedComponent<TPage> RenderLoaded<TPage>(Action<ComponentParameterCollectionBuilder<TPage>>? parameters = null)
        where TPage : IComponent
    {
        var cut = Render(parameters);
        cut.WaitForAssertion(() => Assert.DoesNotContain("rz-progressbar-circular", cut.Markup));
        return cut;
    }

    protected static IElement Button<T>(IRenderedComponent<T> cut, string text) where T : IComponent =>
        cut.FindAll("button").First(b => b.TextContent.Contains(text, StringComparison.OrdinalIgnoreCase));

    /// <summary>The host's dialog outlet, where DialogService.Confirm shows its question.</summary>
    protected IRenderedComponent<RadzenDialog> DialogHost() => Render<RadzenDialog>();

    /// <summary>
    /// The click is retried because the dialog appears only after the page calls Confirm.
    /// </summary>
    protected static void Confirm(IRenderedComponent<RadzenDialog> dialog, string text) =>
        dialog.WaitForAssertion(() => Button(dialog, text).Click());
}
