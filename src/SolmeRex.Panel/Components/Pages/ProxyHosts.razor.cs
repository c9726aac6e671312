/*
 * Renders an authorized page that lists reverse proxy hosts, building its whole UI by hand with
 * RenderTreeBuilder calls. On first load, LoadAsync fetches the host list and the summary stats
 * side by side. FilterHosts then derives _filtered from _hosts using the search text, the tier
 * choice and the show-disabled checkbox. The header and stat cards read _stats, and the grid reads
 * only _filtered, so any change to _hosts must be followed by FilterHosts before the grid reflects
 * it. Row actions either navigate to the edit page, toggle a host through the service and swap the
 * returned copy into _hosts, or confirm and delete a host and then reload the stats.
 */
namespace SolmeRex.Panel.Components.Pages;

using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Authorization;
using Radzen;
using Radzen.Blazor;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Shared.Dtos;

/// <summary>
/// The /proxy route prefix is shared with the /proxy/new and /proxy/{id} addresses that the buttons
/// and row clicks below navigate to.
/// </summary>
[Authorize]
[Route("/proxy")]
public class ProxyHosts : ComponentBase
{
    /// <summary>
    /// The framework sets these injected services before OnInitializedAsync runs. The null!
    /// initializers only silence nullable warnings and are never read as null.
    /// </summary>
    [Inject] private NotificationService NotifySvc { get; set; } = null!;
    [Inject] private DialogService DialogSvc { get; set; } = null!;
    [Inject] private NavigationManager Nav { get; set; } = null!;
    [Inject] private IProxyHostService ProxyHostSvc { get; set; } = null!;

    /// <summary>
    /// Holds the full list returned by GetAllAsync. It is the only source FilterHosts reads, and
    /// its Count decides the wording of the empty state.
    /// </summary>
    private List<ProxyHostDto> _hosts = [];
    /// <summary>
    /// Holds the rows the grid shows. Only FilterHosts reassigns it, so it goes stale whenever
    /// _hosts or a filter value changes without a following FilterHosts call.
    /// </summary>
    private List<ProxyHostDto> _filtered = [];
    /// <summary>
    /// Starts as an empty DTO so the header and stat cards can render their default counts before
    /// the stats request completes, instead of dereferencing null.
    /// </summary>
    private ProxyHostStatsDto _stats = new();
    /// <summary>
    /// Starts true so the render that happens while OnInitializedAsync is still awaiting shows the
    /// spinner. Without it, that first render would show the "No proxy hosts yet" empty state.
    /// </summary>
    private bool _loading = true;

    private string _search = string.Empty;
    /// <summary>
    /// "all" switches the tier test off. Every other value must equal one of the strings TierKey
    /// returns ("dev", "staging", "prod"), or no host will match.
    /// </summary>
    private string _tierFilter = "all";
    /// <summary>
    /// When true, hosts with Enabled false stay in the list. Unchecking the box hides them on the
    /// next FilterHosts call.
    /// </summary>
    private bool _showDisabled = true;

    /// <summary>
    /// Each sequence number is a literal that marks one fixed position in the tree for diffing. New
    /// elements need fresh unused constants, and numbers must never be computed or reused inside
    /// loops with different structure. Every branch below runs on each render and reads the current
    /// field values.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder b)
    {
        b.OpenComponent<PageTitle>(0);
        // PageTitle sets the browser tab title from its child content.
        b.AddAttribute(1, "ChildContent", (RenderFragment)(t => t.AddMarkupContent(2, "Proxy Hosts — SolmeRex")));
        b.CloseComponent();
        b.AddMarkupContent(3, "\n\n");
        b.OpenComponent<RadzenStack>(4);
        b.AddComponentParameter(5, "Gap", "1.5rem");
        b.AddComponentParameter(6, "class", "page-enter");
        // Everything on the page lives inside this one fragment, so the early returns below only
        // cut off what follows them inside it, not the outer stack.
        b.AddAttribute(7, "ChildContent", (RenderFragment)(page =>
        {
            // ── Header ──────────────────────────────────────────────
            page.OpenComponent<RadzenStack>(8);
            page.AddComponentParameter(9, "Orientation", Orientation.Horizontal);
            page.AddComponentParameter(10, "JustifyContent", JustifyContent.SpaceBetween);
            page.AddComponentParameter(11, "AlignItems", AlignItems.Center);
            page.AddComponentParameter(12, "Gap", "0.75rem");
            page.AddAttribute(13, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<RadzenStack>(14);
                header.AddComponentParameter(15, "Gap", "0.125rem");
                header.AddAttribute(16, "ChildContent", (RenderFragment)(titles =>
                {
                    titles.OpenComponent<RadzenStack>(17);
                    titles.AddComponentParameter(18, "Orientation", Orientation.Horizontal);
                    titles.AddComponentParameter(19, "AlignItems", AlignItems.Center);
                    titles.AddComponentParameter(20, "Gap", "0.5rem");
                    titles.AddAttribute(21, "ChildContent", (RenderFragment)(row =>
                    {
                        row.AddMarkupContent(22, "<span class=\"material-icons\" style=\"color:var(--ss-accent-500);font-size:22px;\">lan</span>\n                ");
                        row.OpenComponent<RadzenText>(23);
                        row.AddComponentParameter(24, "TextStyle", TextStyle.H4);
                        row.AddComponentParameter(25, "class", "page-title");
                        row.AddComponentParameter(26, "Style", "margin:0;");
                        row.AddAttribute(27, "ChildContent", (RenderFragment)(text => text.AddContent(28, "Proxy Hosts")));
                        row.CloseComponent();
                    }));
                    titles.CloseComponent();
                    titles.AddMarkupContent(29, "\n            ");
                    titles.OpenComponent<RadzenText>(30);
                    titles.AddComponentParameter(31, "TextStyle", TextStyle.Body2);
                    titles.AddComponentParameter(32, "Style", "color:var(--ss-text-muted);margin:0;");
                    titles.AddAttribute(33, "ChildContent", (RenderFragment)(text =>
                    {
                        // Builds the subtitle from _stats. For example, Total 1 and Online 0
                        // render as "1 reverse proxy host — 0 online", while any other total uses
                        // the plural "hosts".
                        text.AddContent(34, _stats.Total);
                        text.AddContent(35, " reverse proxy ");
                        text.AddContent(36, _stats.Total == 1 ? "host" : "hosts");
                        text.AddMarkupContent(37, " — ");
                        text.AddContent(38, _stats.Online);
                        text.AddMarkupContent(39, " online\n            ");
                    }));
                    titles.CloseComponent();
                }));
                header.CloseComponent();
                header.AddMarkupContent(40, "\n        ");
                header.OpenComponent<RadzenButton>(41);
                header.AddComponentParameter(42, "Icon", "add");
                header.AddComponentParameter(43, "Text", "Add Host");
                header.AddComponentParameter(44, "ButtonStyle", ButtonStyle.Primary);
                // Opens the create page. The empty state below offers the same navigation when no
                // hosts exist.
                header.AddComponentParameter(45, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/proxy/new")));
                header.AddComponentParameter(46, "Style", "white-space:nowrap;");
                header.CloseComponent();
            }));
            page.CloseComponent();
            page.AddMarkupContent(47, "\n\n    ");

            // ── Stats row ───────────────────────────────────────────
            page.OpenElement(48, "div");
            page.AddAttribute(49, "class", "sg-stats-row");
            page.OpenElement(50, "div");
            page.AddAttribute(51, "class", "sg-stat-card");
            page.OpenElement(52, "span");
            page.AddAttribute(53, "class", "sg-stat-value");
            page.AddContent(54, _stats.Total);
            page.CloseElement();
            page.AddMarkupContent(55, "\n            ");
            page.AddMarkupContent(56, "<span class=\"sg-stat-label\">Total Hosts</span>");
            page.CloseElement();
            page.AddMarkupContent(57, "\n        ");
            page.OpenElement(58, "div");
            page.AddAttribute(59, "class", "sg-stat-card sg-stat-card--online");
            page.OpenElement(60, "span");
            page.AddAttribute(61, "class", "sg-stat-value");
            page.AddAttribute(62, "style", "color:var(--ss-success,#22c55e);");
            page.AddContent(63, _stats.Online);
            page.CloseElement();
            page.AddMarkupContent(64, "\n            ");
            page.AddMarkupContent(65, "<span class=\"sg-stat-label\">Online</span>");
            page.CloseElement();
            page.AddMarkupContent(66, "\n        ");
            page.OpenElement(67, "div");
            page.AddAttribute(68, "class", "sg-stat-card sg-stat-card--ssl");
            page.OpenElement(69, "span");
            page.AddAttribute(70, "class", "sg-stat-value");
            page.AddAttribute(71, "style", "color:var(--ss-accent-500,#00BBFF);");
            page.AddContent(72, _stats.SslActive);
            page.CloseElement();
            page.AddMarkupContent(73, "\n            ");
            page.AddMarkupContent(74, "<span class=\"sg-stat-label\">SSL Active</span>");
            page.CloseElement();
            page.AddMarkupContent(75, "\n        ");
            page.OpenElement(76, "div");
            // The warning modifier is added only when NeedsAttention is above zero. For a zero
            // count, the class is just the base card class with a trailing space and the value
            // gets an empty style.
            page.AddAttribute(77, "class", "sg-stat-card " + (_stats.NeedsAttention > 0 ? "sg-stat-card--warn" : ""));
            page.OpenElement(78, "span");
            page.AddAttribute(79, "class", "sg-stat-value");
            page.AddAttribute(80, "style", _stats.NeedsAttention > 0 ? "color:var(--ss-warning,#f59e0b);" : "");
            page.AddContent(81, _stats.NeedsAttention);
            page.CloseElement();
            page.AddMarkupContent(82, "\n            ");
            page.AddMarkupContent(83, "<span class=\"sg-stat-label\">Need Attention</span>");
            page.CloseElement();
            page.CloseElement();
            page.AddMarkupContent(84, "\n\n    ");

            // ── Filters ─────────────────────────────────────────────
            page.OpenComponent<RadzenStack>(85);
            page.AddComponentParameter(86, "Orientation", Orientation.Horizontal);
            page.AddComponentParameter(87, "Gap", "0.5rem");
            page.AddComponentParameter(88, "AlignItems", AlignItems.Center);
            page.AddComponentParameter(89, "Wrap", FlexWrap.Wrap);
            page.AddAttribute(90, "ChildContent", (RenderFragment)(filters =>
            {
                filters.OpenComponent<RadzenTextBox>(91);
                filters.AddComponentParameter(92, "Placeholder", "Search domains…");
                filters.AddComponentParameter(93, "Style", "flex:1;min-width:200px;");
                // FilterHosts reads _search, so it relies on ValueChanged having stored the new
                // text before Change fires. The list updates on the box's change event rather than
                // on each keystroke.
                filters.AddComponentParameter(94, "Change", EventCallback.Factory.Create<string>(this, _ => FilterHosts()));
                filters.AddComponentParameter(95, "Value", _search);
                filters.AddComponentParameter(96, "ValueChanged", EventCallback.Factory.Create<string>(this, v => _search = v));
                // The ValueExpression lines, together with Value and ValueChanged, reproduce what
                // a two-way @bind-Value would generate for the Radzen input.
                filters.AddComponentParameter(97, "ValueExpression", (Expression<Func<string>>)(() => _search));
                filters.CloseComponent();
                filters.AddMarkupContent(98, "\n        ");
                filters.OpenComponent<RadzenSelectBar<string>>(99);
                // Like the search box, the tier bar stores its value through ValueChanged and then
                // re-runs FilterHosts from Change.
                filters.AddComponentParameter(100, "Change", EventCallback.Factory.Create<string>(this, _ => FilterHosts()));
                filters.AddComponentParameter(101, "Style", "flex-shrink:0;");
                filters.AddComponentParameter(102, "Value", _tierFilter);
                filters.AddComponentParameter(103, "ValueChanged", EventCallback.Factory.Create<string>(this, v => _tierFilter = v));
                filters.AddComponentParameter(104, "ValueExpression", (Expression<Func<string>>)(() => _tierFilter));
                // Each item's Value is the string kept in _tierFilter and compared against
                // TierKey. For example, "prod" here matches TierKey's output for any tier that is
                // not Development or Staging.
                filters.AddAttribute(105, "Items", (RenderFragment)(items =>
                {
                    items.OpenComponent<RadzenSelectBarItem>(106);
                    items.AddComponentParameter(107, "Text", "All");
                    items.AddComponentParameter(108, "Value", "all");
                    items.CloseComponent();
                    items.AddMarkupContent(109, "\n                ");
                    items.OpenComponent<RadzenSelectBarItem>(110);
                    items.AddComponentParameter(111, "Text", "Dev");
                    items.AddComponentParameter(112, "Value", "dev");
                    items.CloseComponent();
                    items.AddMarkupContent(113, "\n                ");
                    items.OpenComponent<RadzenSelectBarItem>(114);
                    items.AddComponentParameter(115, "Text", "Staging");
                    items.AddComponentParameter(116, "Value", "staging");
                    items.CloseComponent();
                    items.AddMarkupContent(117, "\n                ");
                    items.OpenComponent<RadzenSelectBarItem>(118);
                    items.AddComponentParameter(119, "Text", "Production");
                    items.AddComponentParameter(120, "Value", "prod");
                    items.CloseComponent();
                }));
                filters.CloseComponent();
                filters.AddMarkupContent(121, "\n        ");
                filters.OpenComponent<RadzenCheckBox<bool>>(122);
                filters.AddComponentParameter(123, "Change", EventCallback.Factory.Create<bool>(this, _ => FilterHosts()));
                // The Name here pairs with the label's Component value "showDisabled" below, which
                // links the label text to this checkbox.
                filters.AddComponentParameter(124, "Name", "showDisabled");
                filters.AddComponentParameter(125, "Value", _showDisabled);
                filters.AddComponentParameter(126, "ValueChanged", EventCallback.Factory.Create<bool>(this, v => _showDisabled = v));
                filters.AddComponentParameter(127, "ValueExpression", (Expression<Func<bool>>)(() => _showDisabled));
                filters.CloseComponent();
                filters.AddMarkupContent(128, "\n        ");
                filters.OpenComponent<RadzenLabel>(129);
                filters.AddComponentParameter(130, "Text", "Show disabled");
                filters.AddComponentParameter(131, "Component", "showDisabled");
                filters.AddComponentParameter(132, "Style", "font-size:12px;color:var(--ss-text-secondary);");
                filters.CloseComponent();
            }));
            page.CloseComponent();

            // While loading, only the spinner is added after the header, stats and filters, and
            // the fragment returns. This keeps the empty state and grid from rendering against the
            // initial empty lists.
            if (_loading)
            {
                page.OpenComponent<RadzenStack>(133);
                page.AddComponentParameter(134, "AlignItems", AlignItems.Center);
                page.AddComponentParameter(135, "Gap", "1rem");
                page.AddComponentParameter(136, "Style", "padding:40px 0;");
                page.AddAttribute(137, "ChildContent", (RenderFragment)(spinner =>
                {
                    spinner.OpenComponent<RadzenProgressBarCircular>(138);
                    spinner.AddComponentParameter(139, "ShowValue", false);
                    spinner.AddComponentParameter(140, "Value", 100d);
                    spinner.AddComponentParameter(141, "IsIndeterminate", "true");
                    spinner.AddComponentParameter(142, "Size", ProgressBarCircularSize.Medium);
                    spinner.CloseComponent();
                }));
                page.CloseComponent();
                return;
            }

            // ── Empty state ─────────────────────────────────────────
            if (!_filtered.Any())
            {
                page.OpenElement(143, "div");
                page.AddAttribute(144, "class", "sg-empty-state");
                page.AddMarkupContent(145, "<div class=\"sg-empty-icon\"><span class=\"material-icons\">lan</span></div>\n            ");
                page.OpenElement(146, "p");
                page.AddAttribute(147, "class", "sg-empty-title");
                page.AddContent(148, _hosts.Count == 0 ? "No proxy hosts yet" : "No results");
                page.CloseElement();
                page.AddMarkupContent(149, "\n            ");
                page.OpenElement(150, "p");
                page.AddAttribute(151, "class", "sg-empty-body");
                page.AddContent(152, _hosts.Count == 0 ? "Add your first proxy host to start routing traffic through SolmeRex." : "Try adjusting your search or filters.");
                page.CloseElement();
                if (_hosts.Count == 0)
                {
                    page.OpenComponent<RadzenButton>(153);
                    page.AddComponentParameter(154, "Icon", "add");
                    page.AddComponentParameter(155, "Text", "Add Host");
                    page.AddComponentParameter(156, "ButtonStyle", ButtonStyle.Primary);
                    page.AddComponentParameter(157, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/proxy/new")));
                    page.CloseComponent();
                }
                page.CloseElement();
                return;
            }

            // ── Grid ────────────────────────────────────────────────
            page.OpenComponent<RadzenDataGrid<ProxyHostDto>>(158);
            // The grid binds to the filtered list, not to _hosts, so sorting and paging act only
            // on visible rows.
            page.AddComponentParameter(159, "Data", _filtered);
            page.AddComponentParameter(160, "AllowSorting", true);
            page.AddComponentParameter(161, "AllowFiltering", false);
            page.AddComponentParameter(162, "PageSize", 25);
            // The pager appears only above 25 rows. With 26 rows, paging turns on and shows two
            // pages; with exactly 25, all rows fit on one page with no pager.
            page.AddComponentParameter(163, "AllowPaging", _filtered.Count > 25);
            page.AddComponentParameter(164, "Style", "background:var(--ss-bg-overlay);border-radius:var(--ss-radius-lg);");
            page.AddComponentParameter(165, "GridLines", DataGridGridLines.Horizontal);
            // A row click opens that host's edit page. The null check skips clicks that carry no
            // row data.
            page.AddComponentParameter(166, "RowClick", EventCallback.Factory.Create<DataGridRowMouseEventArgs<ProxyHostDto>>(this, args =>
            {
                if (args.Data != null) Nav.NavigateTo($"/proxy/{args.Data.Id}");
            }));
            page.AddAttribute(167, "Columns", (RenderFragment)(cols =>
            {
                cols.OpenComponent<RadzenDataGridColumn<ProxyHostDto>>(168);
                cols.AddComponentParameter(169, "Title", "");
                cols.AddComponentParameter(170, "Width", "44px");
                cols.AddComponentParameter(171, "Sortable", false);
                // The status dot takes its CSS class and its hover tooltip from the same Status
                // value, through StatusDotClass and StatusLabel.
                cols.AddAttribute(172, "Template", (RenderFragment<ProxyHostDto>)(h => cell =>
                {
                    cell.OpenElement(173, "div");
                    cell.AddAttribute(174, "style", "display:flex;align-items:center;justify-content:center;");
                    cell.OpenElement(175, "span");
                    cell.AddAttribute(176, "class", "sg-status-dot " + StatusDotClass(h));
                    cell.AddAttribute(177, "title", StatusLabel(h));
                    cell.CloseElement();
                    cell.CloseElement();
                }));
                cols.CloseComponent();
                cols.AddMarkupContent(178, "\n\n                ");

                cols.OpenComponent<RadzenDataGridColumn<ProxyHostDto>>(179);
                // Property ties the column to DomainNames for sorting, while the Template below
                // decides what the cell shows.
                cols.AddComponentParameter(180, "Property", "DomainNames");
                cols.AddComponentParameter(181, "Title", "Domain");
                cols.AddComponentParameter(182, "MinWidth", "200px");
                cols.AddAttribute(183, "Template", (RenderFragment<ProxyHostDto>)(h => cell =>
                {
                    cell.OpenComponent<RadzenStack>(184);
                    cell.AddComponentParameter(185, "Gap", "3px");
                    cell.AddAttribute(186, "ChildContent", (RenderFragment)(chips =>
                    {
                        // Only the first two names become chips and the rest are counted. For
                        // example, five domain names render two chips followed by "+3 more".
                        foreach (var c in h.DomainNames.Take(2))
                        {
                            chips.OpenElement(187, "span");
                            chips.AddAttribute(188, "class", "sg-domain-chip");
                            chips.AddContent(189, DomainChip(c));
                            chips.CloseElement();
                        }
                        if (h.DomainNames.Length > 2)
                        {
                            chips.OpenElement(190, "span");
                            chips.AddAttribute(191, "style", "font-size:11px;color:var(--ss-text-muted);");
                            chips.AddMarkupContent(192, "\n                                    +");
                            chips.AddContent(193, h.DomainNames.Length - 2);
                            chips.AddMarkupContent(194, " more\n                                ");
                            chips.CloseElement();
                        }
                    }));
                    cell.CloseComponent();
                }));
                cols.CloseComponent();
                cols.AddMarkupContent(195, "\n\n                ");

                cols.OpenComponent<RadzenDataGridColumn<ProxyHostDto>>(196);
                cols.AddComponentParameter(197, "Title", "Forwards to");
                cols.AddComponentParameter(198, "MinWidth", "180px");
                cols.AddAttribute(199, "Template", (RenderFragment<ProxyHostDto>)(h => cell =>
                {
                    cell.OpenElement(200, "span");
                    cell.AddAttribute(201, "style", "font-family:ui-monospace,monospace;font-size:12px;color:var(--ss-text-secondary);");
                    cell.AddContent(202, h.ForwardScheme);
                    cell.AddContent(203, "://");
                    cell.AddContent(204, h.ForwardHost);
                    cell.AddContent(205, ":");
                    cell.AddContent(206, h.ForwardPort);
                    cell.CloseElement();
                }));
                cols.CloseComponent();
                cols.AddMarkupContent(207, "\n\n                ");

                cols.OpenComponent<RadzenDataGridColumn<ProxyHostDto>>(208);
                cols.AddComponentParameter(209, "Title", "Tier");
                cols.AddComponentParameter(210, "Width", "110px");
                cols.AddAttribute(211, "Template", (RenderFragment<ProxyHostDto>)(h => cell =>
                {
                    cell.OpenElement(212, "span");
                    // Both the badge class and its text come from the same tier value, and any
                    // tier other than Development or Staging shows as Prod.
                    cell.AddAttribute(213, "class", "sg-tier-badge " + TierBadgeClass(h.PrivacyTier));
                    cell.AddContent(214, TierLabel(h.PrivacyTier));
                    cell.CloseElement();
                }));
                cols.CloseComponent();
                cols.AddMarkupContent(215, "\n\n                ");

                cols.OpenComponent<RadzenDataGridColumn<ProxyHostDto>>(216);
                cols.AddComponentParameter(217, "Title", "SSL");
                cols.AddComponentParameter(218, "Width", "130px");
                cols.AddAttribute(219, "Template", (RenderFragment<ProxyHostDto>)(h => cell =>
                {
                    // The certificate badge and expiry line appear only when the host has a
                    // CertificateId. The badge colour and its Valid or Invalid text both follow
                    // CertValid alone.
                    if (h.CertificateId.HasValue)
                    {
                        cell.OpenComponent<RadzenStack>(220);
                        cell.AddComponentParameter(221, "Gap", "2px");
                        cell.AddAttribute(222, "ChildContent", (RenderFragment)(ssl =>
                        {
                            ssl.OpenComponent<RadzenBadge>(223);
                            ssl.AddComponentParameter(224, "BadgeStyle", CertBadgeStyle(h));
                            ssl.AddComponentParameter(225, "IsPill", true);
                            ssl.AddComponentParameter(226, "Text", h.CertValid ? "Valid" : "Invalid");
                            ssl.AddComponentParameter(227, "Style", "font-size:10px;");
                            ssl.CloseComponent();
                            if (h.CertExpiresAt.HasValue)
                            {
                                ssl.OpenElement(228, "span");
                                ssl.AddAttribute(229, "style", "font-size:10px;color:var(--ss-text-muted);");
                                ssl.AddMarkupContent(230, "\n                                        exp ");
                                // The expiry date is formatted as day, abbreviated month and
                                // two-digit year, using the current culture's month names.
                                ssl.AddContent(231, h.CertExpiresAt.Value.ToString("dd MMM yy"));
                                ssl.CloseElement();
                            }
                        }));
                        cell.CloseComponent();
                        // Returning here keeps the "None" placeholder below from being added after
                        // the certificate details.
                        return;
                    }
                    cell.AddMarkupContent(232, "<span style=\"font-size:11px;color:var(--ss-text-muted);\">None</span>");
                }));
                cols.CloseComponent();
                cols.AddMarkupContent(233, "\n\n                ");

                cols.OpenComponent<RadzenDataGridColumn<ProxyHostDto>>(234);
                cols.AddComponentParameter(235, "Title", "Features");
                cols.AddComponentParameter(236, "MinWidth", "160px");
                cols.AddComponentParameter(237, "Sortable", false);
                cols.AddAttribute(238, "Template", (RenderFragment<ProxyHostDto>)(h => cell =>
                {
                    cell.OpenElement(239, "div");
                    cell.AddAttribute(240, "class", "sg-addon-chips");
                    // Each enabled feature adds one icon chip, in a fixed order. Maintenance mode
                    // uses inline warning colours instead of the active modifier class.
                    if (h.RateLimitEnabled)
                        cell.AddMarkupContent(241, "<span class=\"sg-addon-chip sg-addon-chip--active\" title=\"Rate limiting\"><span class=\"material-icons\">speed</span></span>");
                    if (h.TrafficGateEnabled)
                        cell.AddMarkupContent(242, "<span class=\"sg-addon-chip sg-addon-chip--active\" title=\"TrafficGate WAF\"><span class=\"material-icons\">security</span></span>");
                    if (h.TorHiddenServiceEnabled)
                        cell.AddMarkupContent(243, "<span class=\"sg-addon-chip sg-addon-chip--active\" title=\"Tor hidden service\"><span class=\"material-icons\">vpn_lock</span></span>");
                    if (h.AutoManageDns)
                        cell.AddMarkupContent(244, "<span class=\"sg-addon-chip sg-addon-chip--active\" title=\"DNS auto-sync\"><span class=\"material-icons\">dns</span></span>");
                    if (h.MaintenanceModeEnabled)
                        cell.AddMarkupContent(245, "<span class=\"sg-addon-chip\" title=\"Maintenance mode\" style=\"background:rgba(245,158,11,.1);color:var(--ss-warning,#f59e0b);border-color:rgba(245,158,11,.2);\"><span class=\"material-icons\">construction</span></span>");
                    cell.CloseElement();
                }));
                cols.CloseComponent();
                cols.AddMarkupContent(246, "\n\n                ");

                cols.OpenComponent<RadzenDataGridColumn<ProxyHostDto>>(247);
                cols.AddComponentParameter(248, "Title", "");
                cols.AddComponentParameter(249, "Width", "120px");
                cols.AddComponentParameter(250, "Sortable", false);
                cols.AddAttribute(251, "Template", (RenderFragment<ProxyHostDto>)(h => cell =>
                {
                    cell.OpenElement(252, "span");
                    // Stopping click propagation at this wrapper keeps the row's RowClick from
                    // also firing when an action button is pressed. Without it, Toggle and Delete
                    // would also navigate to the edit page.
                    cell.AddEventStopPropagationAttribute(253, "onclick", true);
                    cell.OpenComponent<RadzenStack>(254);
                    cell.AddComponentParameter(255, "Orientation", Orientation.Horizontal);
                    cell.AddComponentParameter(256, "Gap", "4px");
                    cell.AddAttribute(257, "ChildContent", (RenderFragment)(actions =>
                    {
                        actions.OpenComponent<RadzenButton>(258);
                        actions.AddComponentParameter(259, "Icon", "edit");
                        actions.AddComponentParameter(260, "Size", ButtonSize.Small);
                        actions.AddComponentParameter(261, "ButtonStyle", ButtonStyle.Light);
                        actions.AddComponentParameter(262, "Variant", Variant.Text);
                        actions.AddComponentParameter(263, "title", "Edit");
                        // Edit goes to the same /proxy/{id} route as a row click.
                        actions.AddComponentParameter(264, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo($"/proxy/{h.Id}")));
                        actions.CloseComponent();
                        actions.AddMarkupContent(265, "\n                                ");
                        actions.OpenComponent<RadzenButton>(266);
                        // The icon and tooltip reflect the host's current state, so an enabled
                        // host shows pause/Disable and a disabled host shows play_arrow/Enable.
                        actions.AddComponentParameter(267, "Icon", h.Enabled ? "pause" : "play_arrow");
                        actions.AddComponentParameter(268, "Size", ButtonSize.Small);
                        actions.AddComponentParameter(269, "ButtonStyle", ButtonStyle.Light);
                        actions.AddComponentParameter(270, "Variant", Variant.Text);
                        actions.AddComponentParameter(271, "title", h.Enabled ? "Disable" : "Enable");
                        // The lambda captures this row's DTO. ToggleEnabled later swaps the new
                        // copy into _hosts by Id rather than by reference.
                        actions.AddComponentParameter(272, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ToggleEnabled(h)));
                        actions.CloseComponent();
                        actions.AddMarkupContent(273, "\n                                ");
                        actions.OpenComponent<RadzenButton>(274);
                        actions.AddComponentParameter(275, "Icon", "delete_outline");
                        actions.AddComponentParameter(276, "Size", ButtonSize.Small);
                        actions.AddComponentParameter(277, "ButtonStyle", ButtonStyle.Danger);
                        actions.AddComponentParameter(278, "Variant", Variant.Text);
                        actions.AddComponentParameter(279, "title", "Delete");
                        actions.AddComponentParameter(280, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => ConfirmDelete(h)));
                        actions.CloseComponent();
                    }));
                    cell.CloseComponent();
                    cell.CloseElement();
                }));
                cols.CloseComponent();
            }));
            page.CloseComponent();
        }));
        b.CloseComponent();
    }

    /// <summary>
    /// Blazor renders once while this task is pending and again after it completes, which is why
    /// _loading starts as true.
    /// </summary>
    protected override async Task OnInitializedAsync() => await LoadAsync();

    /// <summary>
    /// Both requests are started before either is awaited so they run at the same time. Reading
    /// Result after WhenAll does not block, because both tasks have already finished. If either
    /// request throws, WhenAll rethrows, _hosts and _stats keep their old values, and the exception
    /// leaves this method after the finally block runs.
    /// </summary>
    private async Task LoadAsync()
    {
        _loading = true;
        try
        {
            var hostsTask = ProxyHostSvc.GetAllAsync();
            var statsTask = ProxyHostSvc.GetStatsAsync();
            await Task.WhenAll(hostsTask, statsTask);
            _hosts = hostsTask.Result;
            _stats = statsTask.Result;
            // Re-filtering right after the assignment makes the grid respect whatever search, tier
            // and checkbox values are already set.
            FilterHosts();
        }
        finally
        {
            // Clearing the flag in finally removes the spinner even when a request fails.
            _loading = false;
        }
    }

    /// <summary>
    /// Applies the three tests in order, and a host must pass all of them. For example, with
    /// _showDisabled false, _tierFilter "prod" and _search " Api ": a disabled host is dropped, a
    /// Staging host is dropped, and an enabled prod host stays only if a domain name or ForwardHost
    /// contains "api", ignoring case. A blank or whitespace-only search leaves everything that
    /// passed the first two tests.
    /// </summary>
    private void FilterHosts()
    {
        _filtered = _hosts.Where(h =>
        {
            if (!_showDisabled && !h.Enabled) return false;
            // Comparing through TierKey means any tier value other than Development or Staging
            // falls under the "prod" filter choice.
            if (_tierFilter != "all" && TierKey(h.PrivacyTier) != _tierFilter) return false;
            if (!string.IsNullOrWhiteSpace(_search))
            {
                // Trimming removes stray spaces around the query. The case-insensitive Contains
                // calls below already match regardless of letter case.
                var q = _search.Trim().ToLowerInvariant();
                return h.DomainNames.Any(d => d.Contains(q, StringComparison.OrdinalIgnoreCase))
                    || h.ForwardHost.Contains(q, StringComparison.OrdinalIgnoreCase);
            }
            return true;
        }).ToList();
    }

    /// <summary>
    /// The service returns the host's updated DTO, which replaces the old entry in _hosts at the
    /// same position, matched by Id. If that Id is no longer in the list, nothing is replaced, but
    /// the list is still re-filtered. Only _hosts and _filtered change here, and _stats keeps its
    /// current counts.
    /// </summary>
    private async Task ToggleEnabled(ProxyHostDto h)
    {
        var updated = await ProxyHostSvc.ToggleEnabledAsync(h.Id);
        var idx = _hosts.FindIndex(x => x.Id == h.Id);
        if (idx >= 0) _hosts[idx] = updated;
        FilterHosts();
    }

    /// <summary>
    /// Asks for confirmation naming every domain of the host. Only an explicit true result
    /// continues, so cancelling or closing the dialog with Esc, which may give null, does nothing.
    /// </summary>
    private async Task ConfirmDelete(ProxyHostDto h)
    {
        var confirmed = await DialogSvc.Confirm(
            $"Delete proxy host for {string.Join(", ", h.DomainNames)}?",
            "Confirm Delete",
            new ConfirmOptions { OkButtonText = "Delete", CancelButtonText = "Cancel", CloseDialogOnEsc = true });

        if (confirmed == true)
        {
            // If the delete call throws, an error toast shows the exception message for 3000 ms
            // and the method returns with _hosts and _stats untouched.
            try { await ProxyHostSvc.DeleteAsync(h.Id); }
            catch (Exception ex)
            {
                NotifySvc.Notify(NotificationSeverity.Error, "Delete failed", ex.Message, duration: 3000);
                return;
            }
            // On success, the host is removed locally by Id and the list is re-filtered before the
            // stats are fetched again. The grid updates without reloading all hosts, while the
            // header counts come fresh from the service.
            _hosts.RemoveAll(x => x.Id == h.Id);
            FilterHosts();
            _stats = await ProxyHostSvc.GetStatsAsync();
            // The success toast names only the first domain. If DomainNames is empty, the name
            // part is blank and the text is just " removed.".
            NotifySvc.Notify(NotificationSeverity.Success, "Deleted",
                $"{h.DomainNames.FirstOrDefault()} removed.", duration: 3000);
        }
    }

    // ── Status dot classes ──────────────────────────────────────
    private static string StatusDotClass(ProxyHostDto h) => h.Status switch
    {
        ProxyHostStatusDto.Online => "sg-status-dot--online",
        ProxyHostStatusDto.Offline => "sg-status-dot--offline",
        ProxyHostStatusDto.ExpiringSoon => "sg-status-dot--expiring",
        ProxyHostStatusDto.Expired => "sg-status-dot--expired",
        ProxyHostStatusDto.Maintenance => "sg-status-dot--maintenance",
        _ => "sg-status-dot--unknown",
    };

    /// <summary>
    /// Supplies the tooltip text for the status dot, covering the same cases as StatusDotClass. Any
    /// status not listed falls to "Status unknown".
    /// </summary>
    private static string StatusLabel(ProxyHostDto h) => h.Status switch
    {
        ProxyHostStatusDto.Online => "Online",
        ProxyHostStatusDto.Offline => "Offline",
        ProxyHostStatusDto.ExpiringSoon => "SSL expiring soon",
        ProxyHostStatusDto.Expired => "SSL expired",
        ProxyHostStatusDto.Maintenance => "Maintenance mode",
        _ => "Status unknown",
    };

    // ── Tier helpers ────────────────────────────────────────────
    private static string TierBadgeClass(ProxyPrivacyTierDto t) => t switch
    {
        ProxyPrivacyTierDto.Development => "sg-tier-badge--dev",
        ProxyPrivacyTierDto.Staging => "sg-tier-badge--staging",
        _ => "sg-tier-badge--prod",
    };

    /// <summary>
    /// Matches TierBadgeClass case for case, so the badge text and colour always agree, and every
    /// tier other than Development or Staging reads "Prod".
    /// </summary>
    private static string TierLabel(ProxyPrivacyTierDto t) => t switch
    {
        ProxyPrivacyTierDto.Development => "Dev",
        ProxyPrivacyTierDto.Staging => "Staging",
        _ => "Prod",
    };

    /// <summary>
    /// Produces the keys that FilterHosts compares with _tierFilter. They must stay identical to
    /// the select bar item values "dev", "staging" and "prod".
    /// </summary>
    private static string TierKey(ProxyPrivacyTierDto t) => t switch
    {
        ProxyPrivacyTierDto.Development => "dev",
        ProxyPrivacyTierDto.Staging => "staging",
        _ => "prod",
    };

    /// <summary>
    /// Chooses the SSL badge colour from CertValid alone: red when invalid and green otherwise,
    /// whatever the expiry date.
    /// </summary>
    private static BadgeStyle CertBadgeStyle(ProxyHostDto h)
    {
        if (!h.CertValid) return BadgeStyle.Danger;
        return BadgeStyle.Success;
    }

    /// <summary>
    /// Splits a domain at its first dot and its last dot into three styled parts. For
    /// "api.example.com", sub is "api", rest is ".example.com", tldIdx is 8, tld is ".com" and mid
    /// is ".example". For "example.com", rest is ".com", tldIdx is 0, mid is "" and tld is ".com".
    /// </summary>
    private static RenderFragment DomainChip(string domain)
    {
        var dotIdx = domain.IndexOf('.');
        // A name with no dot, such as "localhost", is shown whole in the subdomain span.
        if (dotIdx < 0) return b => { b.OpenElement(1, "span"); b.AddAttribute(2, "class", "sg-domain-chip"); b.OpenElement(3, "span"); b.AddAttribute(4, "class", "subdomain"); b.AddContent(5, domain); b.CloseElement(); b.CloseElement(); };
        var sub = domain[..dotIdx];
        var rest = domain[dotIdx..];
        var tldIdx = rest.LastIndexOf('.');
        var tld = tldIdx >= 0 ? rest[tldIdx..] : rest;
        var mid = tldIdx >= 0 ? rest[..tldIdx] : "";
        // This fragment has its own builder, so its sequence numbers start from zero independently
        // of the page's numbering.
        return b =>
        {
            b.OpenElement(0, "span"); b.AddAttribute(1, "class", "sg-domain-chip");
            b.OpenElement(2, "span"); b.AddAttribute(3, "class", "subdomain"); b.AddContent(4, sub); b.CloseElement();
            b.AddMarkupContent(5, "\n            ");
            b.OpenElement(6, "span"); b.AddAttribute(7, "class", "separator"); b.AddContent(8, mid); b.CloseElement();
            b.AddMarkupContent(9, "\n            ");
            b.OpenElement(10, "span"); b.AddAttribute(11, "class", "tld"); b.AddContent(12, tld); b.CloseElement();
            b.CloseElement();
        };
    }
}
