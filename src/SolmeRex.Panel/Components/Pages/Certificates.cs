/*
 * Renders the authorized certificates page at /proxy/certs. It shows summary counts, a sortable
 * grid of SSL certificates and a modal form for requesting a new certificate. OnInitializedAsync
 * calls LoadAsync, which fetches the list and the stats from ICertificateService at the same time
 * and stores them in _certs and _stats. BuildRenderTree reads those fields together with the
 * loading, dialog and renewing flags. Each request, renew or delete handler changes the local
 * list, shows a notification and then calls LoadAsync again, so the counts and rows come back from
 * the service. The dialog collects domains through a tag input, and CommitCertDomain turns the
 * pending text into tags before SubmitRequest checks the form.
 */
#pragma warning disable 1591

namespace SolmeRex.Panel.Components.Pages
{
    #line default
    #line hidden
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Web;
#nullable restore
using Microsoft.AspNetCore.Authorization;

#line default
#line hidden
#nullable disable
#nullable restore
using SolmeRex.Shared.Dtos;

#line default
#line hidden
#nullable disable
#nullable restore
using Radzen;
using SolmeRex.Panel.Core.Interfaces;

#line default
#line hidden
#nullable disable
    /// <summary>
    /// Only users who pass the app's authorization checks reach this component. The route attribute
    /// binds it to /proxy/certs.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/proxy/certs")]
    public class Certificates : Microsoft.AspNetCore.Components.ComponentBase
    {
        #pragma warning disable 1998
        /// <summary>
        /// The page is built in a fixed order: page title, header, stats row, then one of spinner,
        /// empty state or grid, and finally the request dialog overlay when it is open. The integer
        /// given to each builder call is the sequence number Blazor uses to diff renders. Each one
        /// must stay unique and keep its place in this method, or updates will patch the wrong
        /// nodes.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // PageTitle writes its child text into the browser document title while this page is
            // shown.
            __builder.OpenComponent<Microsoft.AspNetCore.Components.Web.PageTitle>(0);
            __builder.AddAttribute(1, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.AddMarkupContent(2, "Certificates — SolmeRex");
            }
            ));
            __builder.CloseComponent();
            __builder.AddMarkupContent(3, "\n\n");
            // The outer stack holds the header, stats row and body. The request dialog is added
            // after this stack closes, so the early returns inside its content never hide the
            // dialog.
            __builder.OpenComponent<global::Radzen.Blazor.RadzenStack>(4);
            __builder.AddAttribute(5, "Gap", "1.5rem");
            __builder.AddAttribute(6, "class", "page-enter");
            __builder.AddAttribute(7, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::Radzen.Blazor.RadzenStack>(8);
                __builder2.AddAttribute(9, "Orientation", global::Radzen.Orientation.Horizontal);
                __builder2.AddAttribute(10, "JustifyContent", global::Radzen.JustifyContent.SpaceBetween);
                __builder2.AddAttribute(11, "AlignItems", global::Radzen.AlignItems.Center);
                __builder2.AddAttribute(12, "Gap", "0.75rem");
                __builder2.AddAttribute(13, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenStack>(14);
                    __builder3.AddAttribute(15, "Gap", "0.125rem");
                    __builder3.AddAttribute(16, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::Radzen.Blazor.RadzenStack>(17);
                        __builder4.AddAttribute(18, "Orientation", global::Radzen.Orientation.Horizontal);
                        __builder4.AddAttribute(19, "AlignItems", global::Radzen.AlignItems.Center);
                        __builder4.AddAttribute(20, "Gap", "0.5rem");
                        __builder4.AddAttribute(21, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddMarkupContent(22, "<span class=\"material-icons\" style=\"color:var(--ss-accent-500);font-size:22px;\">verified_user</span>\n                ");
                            __builder5.OpenComponent<global::Radzen.Blazor.RadzenText>(23);
                            __builder5.AddAttribute(24, "TextStyle", global::Radzen.Blazor.TextStyle.H4);
                            __builder5.AddAttribute(25, "class", "page-title");
                            __builder5.AddAttribute(26, "Style", "margin:0;");
                            __builder5.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(28, "Certificates");
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(29, "\n            ");
                        __builder4.OpenComponent<global::Radzen.Blazor.RadzenText>(30);
                        __builder4.AddAttribute(31, "TextStyle", global::Radzen.Blazor.TextStyle.Body2);
                        __builder4.AddAttribute(32, "Style", "color:var(--ss-text-muted);margin:0;");
                        __builder4.AddAttribute(33, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            // The subtitle reads from _stats, not from _certs, and picks the
                            // singular word only for exactly one. For example, Total 1 and Valid 0
                            // render "1 SSL certificate — 0 valid", while Total 3 renders "3 SSL
                            // certificates".
                            __builder5.AddContent(34, 
#nullable restore
                                    _stats.Total

#line default
#line hidden
#nullable disable
                            );
                            __builder5.AddContent(35, " SSL ");
                            __builder5.AddContent(36, 
#nullable restore
                                                                            _stats.Total == 1 ? "certificate" : "certificates"

#line default
#line hidden
#nullable disable
                            );
                            __builder5.AddMarkupContent(37, " — ");
                            __builder5.AddContent(38, 
#nullable restore
                                                                                                                           _stats.Valid

#line default
#line hidden
#nullable disable
                            );
                            __builder5.AddMarkupContent(39, " valid\n            ");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(40, "\n        ");
                    // Both this header button and the empty-state button call OpenRequestDialog,
                    // which resets the form before showing it.
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenButton>(41);
                    __builder3.AddAttribute(42, "Icon", "add");
                    __builder3.AddAttribute(43, "Text", "Request Certificate");
                    __builder3.AddAttribute(44, "ButtonStyle", global::Radzen.ButtonStyle.Primary);
                    __builder3.AddAttribute(45, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
                                                      OpenRequestDialog

#line default
#line hidden
#nullable disable
                    ));
                    __builder3.AddAttribute(46, "Style", "white-space:nowrap;");
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(47, "\n\n    ");
                // The four stat cards show server-computed counts from _stats. They change only
                // when LoadAsync replaces _stats, not when rows are added to or removed from
                // _certs locally.
                __builder2.OpenElement(48, "div");
                __builder2.AddAttribute(49, "class", "sg-stats-row");
                __builder2.OpenElement(50, "div");
                __builder2.AddAttribute(51, "class", "sg-stat-card");
                __builder2.OpenElement(52, "span");
                __builder2.AddAttribute(53, "class", "sg-stat-value");
                __builder2.AddContent(54, 
#nullable restore
                                                 _stats.Total

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(55, "\n            ");
                __builder2.AddMarkupContent(56, "<span class=\"sg-stat-label\">Total</span>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(57, "\n        ");
                __builder2.OpenElement(58, "div");
                __builder2.AddAttribute(59, "class", "sg-stat-card sg-stat-card--online");
                __builder2.OpenElement(60, "span");
                __builder2.AddAttribute(61, "class", "sg-stat-value");
                __builder2.AddAttribute(62, "style", "color:var(--ss-success,#22c55e);");
                __builder2.AddContent(63, 
#nullable restore
                                                               _stats.Valid

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(64, "\n            ");
                __builder2.AddMarkupContent(65, "<span class=\"sg-stat-label\">Valid</span>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(66, "\n        ");
                __builder2.OpenElement(67, "div");
                // The warn modifier is appended only when at least one certificate is expiring.
                // With zero the class becomes "sg-stat-card " with a harmless trailing space.
                __builder2.AddAttribute(68, "class", "sg-stat-card " + (
#nullable restore
                                                              _stats.Expiring > 0 ? "sg-stat-card--warn" : ""

#line default
#line hidden
#nullable disable
                ));
                __builder2.OpenElement(69, "span");
                __builder2.AddAttribute(70, "class", "sg-stat-value");
                // The amber colour is set inline only for a non-zero count, so a zero count keeps
                // the default value colour.
                __builder2.AddAttribute(71, "style", 
#nullable restore
                                                                                               _stats.Expiring > 0 ? "color:var(--ss-warning,#f59e0b);" : ""

#line default
#line hidden
#nullable disable
                );
                __builder2.AddContent(72, 
#nullable restore
                                                                                                                                                                      _stats.Expiring

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(73, "\n            ");
                __builder2.AddMarkupContent(74, "<span class=\"sg-stat-label\">Expiring Soon</span>");
                __builder2.CloseElement();
                __builder2.AddMarkupContent(75, "\n        ");
                __builder2.OpenElement(76, "div");
                // The Expired card reuses the same warn modifier as Expiring Soon but uses the
                // error colour for its number below.
                __builder2.AddAttribute(77, "class", "sg-stat-card " + (
#nullable restore
                                                              _stats.Expired > 0 ? "sg-stat-card--warn" : ""

#line default
#line hidden
#nullable disable
                ));
                __builder2.OpenElement(78, "span");
                __builder2.AddAttribute(79, "class", "sg-stat-value");
                __builder2.AddAttribute(80, "style", 
#nullable restore
                                                                                              _stats.Expired > 0 ? "color:var(--ss-error,#ef4444);" : ""

#line default
#line hidden
#nullable disable
                );
                __builder2.AddContent(81, 
#nullable restore
                                                                                                                                                                    _stats.Expired

#line default
#line hidden
#nullable disable
                );
                __builder2.CloseElement();
                __builder2.AddMarkupContent(82, "\n            ");
                __builder2.AddMarkupContent(83, "<span class=\"sg-stat-label\">Expired</span>");
                __builder2.CloseElement();
                __builder2.CloseElement();
#nullable restore
                // While LoadAsync runs, only a spinner is drawn in place of the grid. The return
                // leaves just this child-content fragment, so the header and stats above, and the
                // dialog after the outer stack, still render.
                if (_loading)
                {

#line default
#line hidden
#nullable disable
                    __builder2.OpenComponent<global::Radzen.Blazor.RadzenStack>(84);
                    __builder2.AddAttribute(85, "AlignItems", global::Radzen.AlignItems.Center);
                    __builder2.AddAttribute(86, "Gap", "1rem");
                    __builder2.AddAttribute(87, "Style", "padding:40px 0;");
                    __builder2.AddAttribute(88, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Radzen.Blazor.RadzenProgressBarCircular>(89);
                        __builder3.AddAttribute(90, "ShowValue", false);
                        // With IsIndeterminate set, the circle animates without progress. The
                        // fixed Value of 100 and ShowValue false keep any number from being shown.
                        __builder3.AddAttribute(91, "Value", 100.0D);
                        __builder3.AddAttribute(92, "IsIndeterminate", "true");
                        __builder3.AddAttribute(93, "Size", global::Radzen.ProgressBarCircularSize.Medium);
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
#nullable restore
                    return;

#line default
#line hidden
#nullable disable
                }
#nullable restore
                // The empty state is reached only after loading has finished and the list has no
                // rows. Its return skips building the grid.
                if (!_certs.Any())
                {

#line default
#line hidden
#nullable disable
                    __builder2.OpenElement(94, "div");
                    __builder2.AddAttribute(95, "class", "sg-empty-state");
                    __builder2.AddMarkupContent(96, "<div class=\"sg-empty-icon\"><span class=\"material-icons\">verified_user</span></div>\n            ");
                    __builder2.AddMarkupContent(97, "<p class=\"sg-empty-title\">No certificates yet</p>\n            ");
                    __builder2.AddMarkupContent(98, "<p class=\"sg-empty-body\">Request your first Let's Encrypt certificate to enable HTTPS on your proxy hosts.</p>\n            ");
                    __builder2.OpenComponent<global::Radzen.Blazor.RadzenButton>(99);
                    __builder2.AddAttribute(100, "Icon", "add");
                    __builder2.AddAttribute(101, "Text", "Request Certificate");
                    __builder2.AddAttribute(102, "ButtonStyle", global::Radzen.ButtonStyle.Primary);
                    __builder2.AddAttribute(103, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
                                                     OpenRequestDialog

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
#nullable restore
                    return;
                }

#line default
#line hidden
#nullable disable
                // The grid binds directly to the _certs list. It shows rows added or removed by
                // the handlers on the next render, and LoadAsync later swaps in a fresh list.
                __builder2.OpenComponent<global::Radzen.Blazor.RadzenDataGrid<SolmeRex.Shared.Dtos.CertificateDto>>(104);
                __builder2.AddAttribute(105, "Data", 
#nullable restore
                                     _certs

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(106, "AllowSorting", true);
                __builder2.AddAttribute(107, "AllowFiltering", false);
                __builder2.AddAttribute(108, "PageSize", 25);
                // Paging turns on only above 25 rows. With 25 rows everything fits on one page and
                // no pager is shown. With 26 rows the pager appears with two pages.
                __builder2.AddAttribute(109, "AllowPaging", 
#nullable restore
                             _certs.Count > 25

#line default
#line hidden
#nullable disable
                );
                __builder2.AddAttribute(110, "Style", "background:var(--ss-bg-overlay);border-radius:var(--ss-radius-lg);");
                __builder2.AddAttribute(111, "GridLines", global::Radzen.DataGridGridLines.Horizontal);
                __builder2.AddAttribute(112, "Columns", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenDataGridColumn<SolmeRex.Shared.Dtos.CertificateDto>>(113);
                    __builder3.AddAttribute(114, "Title", "");
                    __builder3.AddAttribute(115, "Width", "44px");
                    __builder3.AddAttribute(116, "Sortable", false);
                    // The first column has no header text and no sorting. It draws a coloured dot
                    // whose class and hover title come from the status helpers, so an unknown
                    // status still gets a neutral dot and the label "Unknown".
                    __builder3.AddAttribute(117, "Template", (Microsoft.AspNetCore.Components.RenderFragment<SolmeRex.Shared.Dtos.CertificateDto>)((c) => (__builder4) => {
                        __builder4.OpenElement(118, "div");
                        __builder4.AddAttribute(119, "style", "display:flex;align-items:center;justify-content:center;");
                        __builder4.OpenElement(120, "span");
                        __builder4.AddAttribute(121, "class", "sg-status-dot " + (
#nullable restore
                               CertStatusDotClass(c)

#line default
#line hidden
#nullable disable
                        ));
                        __builder4.AddAttribute(122, "title", 
#nullable restore
                                                         CertStatusLabel(c)

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(123, "\n\n                ");
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenDataGridColumn<SolmeRex.Shared.Dtos.CertificateDto>>(124);
                    __builder3.AddAttribute(125, "Property", "Name");
                    __builder3.AddAttribute(126, "Title", "Certificate");
                    __builder3.AddAttribute(127, "MinWidth", "200px");
                    // Property "Name" gives the column its sort key, while the template controls
                    // what is shown: the name, an optional wildcard badge and a domain summary
                    // line.
                    __builder3.AddAttribute(128, "Template", (Microsoft.AspNetCore.Components.RenderFragment<SolmeRex.Shared.Dtos.CertificateDto>)((c) => (__builder4) => {
                        __builder4.OpenComponent<global::Radzen.Blazor.RadzenStack>(129);
                        __builder4.AddAttribute(130, "Gap", "4px");
                        __builder4.AddAttribute(131, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(132, "div");
                            __builder5.AddAttribute(133, "style", "display:flex;align-items:center;gap:6px;");
                            __builder5.OpenElement(134, "span");
                            __builder5.AddAttribute(135, "style", "font-size:13px;font-weight:600;color:var(--ss-text-primary);");
                            __builder5.AddContent(136, 
#nullable restore
                                    c.Name

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseElement();
#nullable restore
                            // The wildcard badge depends only on the DTO's IsWildcard flag and is
                            // not worked out from the domain names here.
                            if (c.IsWildcard)
                            {

#line default
#line hidden
#nullable disable
                                __builder5.AddMarkupContent(137, "<span style=\"font-size:9px;font-weight:700;padding:1px 5px;border-radius:4px;\n                                                 background:rgba(167,139,250,.12);color:#a78bfa;border:1px solid rgba(167,139,250,.2);\n                                                 text-transform:uppercase;letter-spacing:.06em;\">wildcard</span>");
#nullable restore
                            }

#line default
#line hidden
#nullable disable
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(138, "\n                            ");
                            __builder5.OpenElement(139, "div");
                            __builder5.AddAttribute(140, "style", "font-family:ui-monospace,monospace;font-size:11px;color:var(--ss-text-tertiary);");
                            // At most three domains are listed, and the rest are summarized as a
                            // count. For example, five domains a, b, c, d, e render "a, b, c +2".
                            // Exactly three render with no suffix.
                            __builder5.AddContent(141, 
#nullable restore
                                    string.Join(", ", c.DomainNames.Take(3))

#line default
#line hidden
#nullable disable
                            );
                            __builder5.AddContent(142, 
#nullable restore
                                                                        c.DomainNames.Length > 3 ? $" +{c.DomainNames.Length - 3}" : ""

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(143, "\n\n                ");
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenDataGridColumn<SolmeRex.Shared.Dtos.CertificateDto>>(144);
                    __builder3.AddAttribute(145, "Title", "Method");
                    __builder3.AddAttribute(146, "Width", "110px");
                    __builder3.AddAttribute(147, "Template", (Microsoft.AspNetCore.Components.RenderFragment<SolmeRex.Shared.Dtos.CertificateDto>)((c) => (__builder4) => {
                        __builder4.OpenElement(148, "span");
                        __builder4.AddAttribute(149, "style", "font-size:11px;padding:2px 7px;border-radius:4px;\n                                     background:rgba(255,255,255,.05);border:1px solid rgba(255,255,255,.08);\n                                     color:var(--ss-text-secondary);font-family:ui-monospace,monospace;");
                        // A certificate with no challenge type shows the literal "none" instead of
                        // an empty badge.
                        __builder4.AddContent(150, 
#nullable restore
                                    c.ChallengeType ?? "none"

#line default
#line hidden
#nullable disable
                        );
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(151, "\n\n                ");
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenDataGridColumn<SolmeRex.Shared.Dtos.CertificateDto>>(152);
                    __builder3.AddAttribute(153, "Title", "Expires");
                    __builder3.AddAttribute(154, "MinWidth", "160px");
                    __builder3.AddAttribute(155, "Template", (Microsoft.AspNetCore.Components.RenderFragment<SolmeRex.Shared.Dtos.CertificateDto>)((c) => (__builder4) => {
#nullable restore
                            // Rows without an expiry date show a dash. Rows with one show the
                            // date, the days left and a bar, all coloured from the same daysLeft
                            // value.
                            if (c.ExpiresAt.HasValue)
                            {
                                var daysLeft = c.DaysUntilExpiry;
                                // The bar fills against a 90-day span and is clamped to 0–100. For
                                // example, 45 days gives 50, 120 days gives 100, and a negative
                                // count gives 0, so the bar never overflows its track.
                                var pct = Math.Clamp(daysLeft / 90.0 * 100, 0, 100);
                                // The bar colour uses these limits: below 14 days is the error
                                // colour, below 30 is the warning colour, and anything else is the
                                // success colour. For example, 20 days is amber and 30 days is
                                // green.
                                var barColor = daysLeft < 14 ? "var(--ss-error,#ef4444)" : daysLeft < 30 ? "var(--ss-warning,#f59e0b)" : "var(--ss-success,#22c55e)";

#line default
#line hidden
#nullable disable
                        __builder4.OpenComponent<global::Radzen.Blazor.RadzenStack>(156);
                        __builder4.AddAttribute(157, "Gap", "4px");
                        __builder4.AddAttribute(158, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenElement(159, "div");
                            __builder5.AddAttribute(160, "style", "display:flex;justify-content:space-between;align-items:center;");
                            __builder5.OpenElement(161, "span");
                            __builder5.AddAttribute(162, "style", "font-size:12px;color:var(--ss-text-secondary);");
                            __builder5.AddContent(163, 
#nullable restore
                                    c.ExpiresAt.Value.ToString("dd MMM yyyy")

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(164, "\n                                    ");
                            __builder5.OpenElement(165, "span");
                            // Only the under-14-days case turns the day label red. The 14–29
                            // warning band keeps the muted text colour and shows its warning on
                            // the bar alone.
                            __builder5.AddAttribute(166, "style", "font-size:11px;font-weight:600;color:" + (
#nullable restore
                                                                                                                    daysLeft < 14 ? "var(--ss-error,#ef4444)" : "var(--ss-text-muted)"

#line default
#line hidden
#nullable disable
                            ) + ";");
                            // Positive counts show as days, for example "12d". Zero or a negative
                            // count shows "expired", so a certificate expiring today already reads
                            // as expired here.
                            __builder5.AddContent(167, 
#nullable restore
                                                                                                                                                                                           daysLeft > 0 ? $"{daysLeft}d" : "expired"

#line default
#line hidden
#nullable disable
                            );
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                            __builder5.AddMarkupContent(168, "\n                                ");
                            __builder5.OpenElement(169, "div");
                            __builder5.AddAttribute(170, "style", "height:3px;border-radius:2px;background:rgba(255,255,255,.06);overflow:hidden;");
                            __builder5.OpenElement(171, "div");
                            // The width uses the clamped percentage with no decimals, so 33.3
                            // becomes "33%". The transition animates changes after a renew or
                            // reload.
                            __builder5.AddAttribute(172, "style", "height:100%;width:" + (
#nullable restore
                                                                                 pct.ToString("F0")

#line default
#line hidden
#nullable disable
                            ) + "%;background:" + (
#nullable restore
                                                                                                                            barColor

#line default
#line hidden
#nullable disable
                            ) + ";border-radius:2px;transition:width .3s;");
                            __builder5.CloseElement();
                            __builder5.CloseElement();
                        }
                        ));
                        __builder4.CloseComponent();
#nullable restore
                            }
                            else
                            {

#line default
#line hidden
#nullable disable
                            __builder4.AddMarkupContent(173, "<span style=\"font-size:11px;color:var(--ss-text-muted);\">—</span>");
#nullable restore
                            }

#line default
#line hidden
#nullable disable
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(174, "\n\n                ");
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenDataGridColumn<SolmeRex.Shared.Dtos.CertificateDto>>(175);
                    __builder3.AddAttribute(176, "Title", "Auto-renew");
                    __builder3.AddAttribute(177, "Width", "100px");
                    __builder3.AddAttribute(178, "Template", (Microsoft.AspNetCore.Components.RenderFragment<SolmeRex.Shared.Dtos.CertificateDto>)((c) => (__builder4) => {
#nullable restore
                            // The auto-renew column shows a green icon with "On" or a muted "Off",
                            // based only on IsAutoRenew.
                            if (c.IsAutoRenew)
                            {

#line default
#line hidden
#nullable disable
                                __builder4.AddMarkupContent(179, "<span style=\"display:inline-flex;align-items:center;gap:4px;font-size:11px;color:var(--ss-success,#22c55e);\"><span class=\"material-icons\" style=\"font-size:14px;\">autorenew</span>\n                                On\n                            </span>");
#nullable restore
                            }
                            else
                            {

#line default
#line hidden
#nullable disable
                                __builder4.AddMarkupContent(180, "<span style=\"font-size:11px;color:var(--ss-text-muted);\">Off</span>");
#nullable restore
                            }

#line default
#line hidden
#nullable disable
                    }
                    ));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(181, "\n\n                ");
                    __builder3.OpenComponent<global::Radzen.Blazor.RadzenDataGridColumn<SolmeRex.Shared.Dtos.CertificateDto>>(182);
                    __builder3.AddAttribute(183, "Title", "");
                    __builder3.AddAttribute(184, "Width", "100px");
                    __builder3.AddAttribute(185, "Sortable", false);
                    __builder3.AddAttribute(186, "Template", (Microsoft.AspNetCore.Components.RenderFragment<SolmeRex.Shared.Dtos.CertificateDto>)((c) => (__builder4) => {
                        __builder4.OpenElement(187, "span");
                        // The wrapper stops click propagation, so pressing either action button
                        // does not also reach click handling on the grid row around it.
                        global::Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder4, 188, "onclick", true);
                        __builder4.OpenComponent<global::Radzen.Blazor.RadzenStack>(189);
                        __builder4.AddAttribute(190, "Orientation", global::Radzen.Orientation.Horizontal);
                        __builder4.AddAttribute(191, "Gap", "4px");
                        __builder4.AddAttribute(192, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::Radzen.Blazor.RadzenButton>(193);
                            __builder5.AddAttribute(194, "Icon", "refresh");
                            __builder5.AddAttribute(195, "Size", global::Radzen.ButtonSize.Small);
                            __builder5.AddAttribute(196, "ButtonStyle", global::Radzen.ButtonStyle.Light);
                            __builder5.AddAttribute(197, "Variant", global::Radzen.Variant.Text);
                            __builder5.AddAttribute(198, "title", "Renew now");
                            // Renew is disabled only for the row whose Id matches _renewingId.
                            // Only one id is tracked, so other rows stay clickable while a renewal
                            // runs.
                            __builder5.AddAttribute(199, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => RenewCert(c)));
                            __builder5.AddAttribute(200, "Disabled", (
#nullable restore
                                     _renewingId == c.Id

#line default
#line hidden
#nullable disable
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(201, "\n                                ");
                            __builder5.OpenComponent<global::Radzen.Blazor.RadzenButton>(202);
                            __builder5.AddAttribute(203, "Icon", "delete_outline");
                            __builder5.AddAttribute(204, "Size", global::Radzen.ButtonSize.Small);
                            __builder5.AddAttribute(205, "ButtonStyle", global::Radzen.ButtonStyle.Danger);
                            __builder5.AddAttribute(206, "Variant", global::Radzen.Variant.Text);
                            __builder5.AddAttribute(207, "title", "Delete");
                            // Delete does not remove anything directly. ConfirmDelete first asks
                            // for confirmation through the dialog service.
                            __builder5.AddAttribute(208, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, () => ConfirmDelete(c)));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.CloseElement();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
#nullable restore
// The dialog is drawn outside the outer stack as a fixed full-screen overlay with z-index 1000, so
// it covers the page and still shows while the list is loading.
if (_showRequestDialog)
{

#line default
#line hidden
#nullable disable
                __builder.OpenElement(209, "div");
                __builder.AddAttribute(210, "style", "position:fixed;inset:0;background:rgba(0,0,0,.6);backdrop-filter:blur(4px);\n                display:flex;align-items:center;justify-content:center;z-index:1000;padding:16px;");
                __builder.OpenElement(211, "div");
                __builder.AddAttribute(212, "style", "background:var(--ss-bg-elevated);border:1px solid var(--ss-border-subtle,rgba(255,255,255,.1));\n                    border-radius:var(--ss-radius-lg,12px);padding:28px;width:100%;max-width:480px;\n                    box-shadow:0 24px 48px rgba(0,0,0,.5);");
                __builder.OpenElement(213, "div");
                __builder.AddAttribute(214, "style", "display:flex;align-items:center;justify-content:space-between;margin-bottom:20px;");
                __builder.OpenComponent<global::Radzen.Blazor.RadzenText>(215);
                __builder.AddAttribute(216, "TextStyle", global::Radzen.Blazor.TextStyle.H5);
                __builder.AddAttribute(217, "Style", "margin:0;font-family:var(--ss-font-display,'Syne',sans-serif);");
                __builder.AddAttribute(218, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.AddMarkupContent(219, "\n                    Request Certificate\n                ");
                }
                ));
                __builder.CloseComponent();
                __builder.AddMarkupContent(220, "\n                ");
                __builder.OpenComponent<global::Radzen.Blazor.RadzenButton>(221);
                __builder.AddAttribute(222, "Icon", "close");
                __builder.AddAttribute(223, "ButtonStyle", global::Radzen.ButtonStyle.Light);
                __builder.AddAttribute(224, "Variant", global::Radzen.Variant.Text);
                // Closing only hides the overlay and keeps the typed values. They are cleared the
                // next time OpenRequestDialog runs, not here.
                __builder.AddAttribute(225, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
                                                                                               () => _showRequestDialog = false

#line default
#line hidden
#nullable disable
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.AddMarkupContent(226, "\n\n            ");
                __builder.OpenComponent<global::Radzen.Blazor.RadzenStack>(227);
                __builder.AddAttribute(228, "Gap", "1rem");
                __builder.AddAttribute(229, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                    __builder2.OpenElement(230, "div");
                    __builder2.AddMarkupContent(231, "<label style=\"display:block;font-size:11px;font-weight:600;text-transform:uppercase;letter-spacing:.07em;color:var(--ss-text-muted);margin-bottom:6px;\">\n                        Name\n                    </label>\n                    ");
                    __builder2.OpenComponent<global::Radzen.Blazor.RadzenTextBox>(232);
                    __builder2.AddAttribute(233, "Placeholder", "e.g. app.example.com");
                    __builder2.AddAttribute(234, "Style", "width:100%;");
                    __builder2.AddAttribute(235, "Value", 
#nullable restore
                                              _newCert.Name

#line default
#line hidden
#nullable disable
                    );
                    // Two-way binding writes each change straight into _newCert.Name. The
                    // ValueExpression tells the text box which property it is bound to.
                    __builder2.AddAttribute(236, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newCert.Name = __value, _newCert.Name)));
                    __builder2.AddAttribute(237, "ValueExpression", (global::System.Linq.Expressions.Expression<global::System.Func<System.String>>)(
#nullable restore
                                                            () => _newCert.Name

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(238, "\n                ");
                    __builder2.OpenElement(239, "div");
                    __builder2.AddMarkupContent(240, "<label style=\"display:block;font-size:11px;font-weight:600;text-transform:uppercase;letter-spacing:.07em;color:var(--ss-text-muted);margin-bottom:6px;\">\n                        Domain Names\n                    </label>\n                    ");
                    __builder2.OpenElement(241, "div");
                    __builder2.AddAttribute(242, "class", "sg-domain-tags");
                    // A click anywhere on the tag area moves focus into the domain input, so users
                    // can click beside the tags to keep typing.
                    __builder2.AddAttribute(243, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
                                             FocusCertDomainInput

#line default
#line hidden
#nullable disable
                    ));
#nullable restore
                        // Each committed domain becomes a tag with a remove button. Removal is by
                        // value, and CommitCertDomain never adds duplicates, so each click removes
                        // exactly the tag that was clicked.
                        foreach (var dom in _certDomains)
                        {

#line default
#line hidden
#nullable disable
                    __builder2.OpenElement(244, "span");
                    __builder2.AddAttribute(245, "class", "sg-domain-tag");
                    __builder2.AddContent(246, 
#nullable restore
                                    dom

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddMarkupContent(247, "\n                                ");
                    __builder2.OpenElement(248, "button");
                    __builder2.AddAttribute(249, "type", "button");
                    __builder2.AddAttribute(250, "onclick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
                                                                 () => _certDomains.Remove(dom)

#line default
#line hidden
#nullable disable
                    ));
                    // Stopping propagation keeps a click on × from also reaching the container
                    // handler that would refocus the input.
                    global::Microsoft.AspNetCore.Components.Web.WebRenderTreeBuilderExtensions.AddEventStopPropagationAttribute(__builder2, 251, "onclick", true);
                    __builder2.AddMarkupContent(252, "×");
                    __builder2.CloseElement();
                    __builder2.CloseElement();
#nullable restore
                        }

#line default
#line hidden
#nullable disable
                    __builder2.OpenElement(253, "input");
                    // Keydown commits on Enter, comma or Tab. CommitCertDomain strips a trailing
                    // comma, so a comma that makes it into the text does not become part of a
                    // domain.
                    __builder2.AddAttribute(254, "onkeydown", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.KeyboardEventArgs>(this, 
#nullable restore
                                                                HandleCertDomainKey

#line default
#line hidden
#nullable disable
                    ));
                    // Committing on blur keeps a domain that was typed and then left by clicking
                    // elsewhere, without pressing Enter.
                    __builder2.AddAttribute(255, "onblur", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.FocusEventArgs>(this, 
#nullable restore
                                                                                             CommitCertDomain

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(256, "placeholder", "app.example.com — Enter to add");
                    __builder2.AddAttribute(257, "value", Microsoft.AspNetCore.Components.BindConverter.FormatValue(
#nullable restore
                                                           _certDomainInput

#line default
#line hidden
#nullable disable
                    )
                    );
                    // The oninput binder copies every keystroke into _certDomainInput, so a commit
                    // triggered by a key or by blur sees the current text. Setting the field to
                    // empty after a commit clears the box on the next render.
                    __builder2.AddAttribute(258, "oninput", Microsoft.AspNetCore.Components.EventCallback.Factory.CreateBinder(this, __value => _certDomainInput = __value, _certDomainInput, null));
                    __builder2.SetUpdatesAttributeName("value");
                    // The captured reference is what FocusCertDomainInput later passes to
                    // FocusAsync.
                    __builder2.AddElementReferenceCapture(259, 
#nullable restore
                                                                 __value => _certDomainRef = __value

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(260, "\n                ");
                    __builder2.OpenElement(261, "div");
                    __builder2.AddMarkupContent(262, "<label style=\"display:block;font-size:11px;font-weight:600;text-transform:uppercase;letter-spacing:.07em;color:var(--ss-text-muted);margin-bottom:6px;\">\n                        Challenge Type\n                    </label>\n                    ");
                    // The select bar offers two values, "http-01" and "dns-01", and writes the
                    // chosen one into _newCert.ChallengeType.
                    __builder2.OpenComponent<global::Radzen.Blazor.RadzenSelectBar<string>>(263);
                    __builder2.AddAttribute(264, "Style", "width:100%;");
                    __builder2.AddAttribute(265, "Value", 
#nullable restore
                                              _newCert.ChallengeType

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(266, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newCert.ChallengeType = __value, _newCert.ChallengeType)));
                    __builder2.AddAttribute(267, "ValueExpression", (global::System.Linq.Expressions.Expression<global::System.Func<System.String>>)(
#nullable restore
                                                                    () => _newCert.ChallengeType

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.AddAttribute(268, "Items", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Radzen.Blazor.RadzenSelectBarItem>(269);
                        __builder3.AddAttribute(270, "Text", "HTTP-01");
                        __builder3.AddAttribute(271, "Value", (object)"http-01");
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(272, "\n                            ");
                        __builder3.OpenComponent<global::Radzen.Blazor.RadzenSelectBarItem>(273);
                        __builder3.AddAttribute(274, "Text", "DNS-01");
                        __builder3.AddAttribute(275, "Value", (object)"dns-01");
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                    __builder2.AddMarkupContent(276, "\n                    ");
                    __builder2.OpenElement(277, "p");
                    __builder2.AddAttribute(278, "style", "font-size:11px;color:var(--ss-text-muted);margin:4px 0 0;");
                    // Only the exact value "dns-01" shows the wildcard hint. Any other value,
                    // including null, shows the HTTP-01 hint.
                    __builder2.AddContent(279, 
#nullable restore
                                     _newCert.ChallengeType == "dns-01"
                        ? "DNS-01 supports wildcard certs. Requires DNS provider config."
                        : "HTTP-01 works for any public hostname reachable on port 80."

#line default
#line hidden
#nullable disable
                    );
                    __builder2.CloseElement();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(280, "\n                ");
                    __builder2.OpenElement(281, "div");
                    __builder2.AddMarkupContent(282, "<label style=\"display:block;font-size:11px;font-weight:600;text-transform:uppercase;letter-spacing:.07em;color:var(--ss-text-muted);margin-bottom:6px;\">\n                        ACME Email\n                    </label>\n                    ");
                    __builder2.OpenComponent<global::Radzen.Blazor.RadzenTextBox>(283);
                    __builder2.AddAttribute(284, "Placeholder", "admin@example.com");
                    __builder2.AddAttribute(285, "Style", "width:100%;");
                    __builder2.AddAttribute(286, "Value", 
#nullable restore
                                              _newCert.AcmeEmail

#line default
#line hidden
#nullable disable
                    );
                    __builder2.AddAttribute(287, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newCert.AcmeEmail = __value, _newCert.AcmeEmail)));
                    __builder2.AddAttribute(288, "ValueExpression", (global::System.Linq.Expressions.Expression<global::System.Func<System.String>>)(
#nullable restore
                                                            () => _newCert.AcmeEmail

#line default
#line hidden
#nullable disable
                    ));
                    __builder2.CloseComponent();
                    __builder2.CloseElement();
                    __builder2.AddMarkupContent(289, "\n                ");
                    __builder2.OpenComponent<global::Radzen.Blazor.RadzenStack>(290);
                    __builder2.AddAttribute(291, "Orientation", global::Radzen.Orientation.Horizontal);
                    __builder2.AddAttribute(292, "AlignItems", global::Radzen.AlignItems.Center);
                    __builder2.AddAttribute(293, "Gap", "0.5rem");
                    __builder2.AddAttribute(294, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        // The checkbox is built through the TypeInference helper so that its
                        // generic type comes from the bound IsAutoRenew value. The name
                        // "autoRenew" links it to the label's Component attribute below.
                        global::__Blazor.SolmeRex.Panel.Components.Pages.Certificates.TypeInference.CreateRadzenCheckBox_0(__builder3, 295, 296, "autoRenew", 297, 
#nullable restore
                   _newCert.IsAutoRenew

#line default
#line hidden
#nullable disable
                        , 298, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => _newCert.IsAutoRenew = __value, _newCert.IsAutoRenew)), 299, () => _newCert.IsAutoRenew);
                        __builder3.AddMarkupContent(300, "\n                    ");
                        __builder3.OpenComponent<global::Radzen.Blazor.RadzenLabel>(301);
                        __builder3.AddAttribute(302, "Text", "Auto-renew before expiry");
                        __builder3.AddAttribute(303, "Component", "autoRenew");
                        __builder3.AddAttribute(304, "Style", "font-size:13px;");
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
#nullable restore
                    // The error box shows whatever SubmitRequest last set: a validation message or
                    // a message prefixed "Request failed:". Opening the dialog again clears it.
                    if (_requestError != null)
                    {

#line default
#line hidden
#nullable disable
                        __builder2.OpenElement(305, "div");
                        __builder2.AddAttribute(306, "style", "background:rgba(239,68,68,.08);border:1px solid rgba(239,68,68,.2);border-radius:8px;\n                                padding:10px 14px;font-size:12px;color:var(--ss-error,#ef4444);");
                        __builder2.AddContent(307, 
#nullable restore
                                _requestError

#line default
#line hidden
#nullable disable
                        );
                        __builder2.CloseElement();
#nullable restore
                    }

#line default
#line hidden
#nullable disable
                    __builder2.OpenComponent<global::Radzen.Blazor.RadzenStack>(308);
                    __builder2.AddAttribute(309, "Orientation", global::Radzen.Orientation.Horizontal);
                    __builder2.AddAttribute(310, "JustifyContent", global::Radzen.JustifyContent.End);
                    __builder2.AddAttribute(311, "Gap", "0.5rem");
                    __builder2.AddAttribute(312, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                        __builder3.OpenComponent<global::Radzen.Blazor.RadzenButton>(313);
                        __builder3.AddAttribute(314, "Text", "Cancel");
                        __builder3.AddAttribute(315, "ButtonStyle", global::Radzen.ButtonStyle.Light);
                        __builder3.AddAttribute(316, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
                                                                () => _showRequestDialog = false

#line default
#line hidden
#nullable disable
                        ));
                        __builder3.CloseComponent();
                        __builder3.AddMarkupContent(317, "\n                    ");
                        __builder3.OpenComponent<global::Radzen.Blazor.RadzenButton>(318);
                        // While a request is in flight, the button text changes and IsBusy is set.
                        // Both come from the single _requesting flag, which SubmitRequest resets
                        // in finally.
                        __builder3.AddAttribute(319, "Text", 
#nullable restore
                                         _requesting ? "Requesting…" : "Request Certificate"

#line default
#line hidden
#nullable disable
                        );
                        __builder3.AddAttribute(320, "Icon", "verified_user");
                        __builder3.AddAttribute(321, "ButtonStyle", global::Radzen.ButtonStyle.Primary);
                        __builder3.AddAttribute(322, "IsBusy", 
#nullable restore
                                                                                                                          _requesting

#line default
#line hidden
#nullable disable
                        );
                        // Submitting goes through SubmitRequest, which first commits any
                        // half-typed domain and then checks the form.
                        __builder3.AddAttribute(323, "Click", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, 
#nullable restore
                                                                                                                                                        SubmitRequest

#line default
#line hidden
#nullable disable
                        ));
                        __builder3.CloseComponent();
                    }
                    ));
                    __builder2.CloseComponent();
                }
                ));
                __builder.CloseComponent();
                __builder.CloseElement();
                __builder.CloseElement();
#nullable restore
}

#line default
#line hidden
#nullable disable
        }
        #pragma warning restore 1998
#nullable restore
       
    /// <summary>
    /// The certificate service provides every read and change this page makes. Its calls may throw,
    /// and the handlers turn those exceptions into messages.
    /// </summary>
    [Inject] private ICertificateService  CertSvc   { get; set; } = default!;
    /// <summary>
    /// The notification service shows the 3000 ms toasts for successful or failed request, renew
    /// and delete actions.
    /// </summary>
    [Inject] private NotificationService  NotifySvc { get; set; } = default!;
    /// <summary>
    /// The dialog service is used only for the delete confirmation prompt.
    /// </summary>
    [Inject] private DialogService        DialogSvc { get; set; } = default!;

    // ── State ─────────────────────────────────────────────────────────────────
    List<CertificateDto>       _certs       = new();
    /// <summary>
    /// These are the server-computed counts for the stat cards. They start empty and are replaced
    /// as a whole by every LoadAsync.
    /// </summary>
    CertificateStatsDto        _stats       = new();
    /// <summary>
    /// _loading starts as true so the first render shows the spinner, not the empty state, before
    /// any data has arrived.
    /// </summary>
    bool                       _loading     = true;
    /// <summary>
    /// _showRequestDialog controls whether the overlay is drawn. OpenRequestDialog sets it, and
    /// cancel, close or a successful submit clears it.
    /// </summary>
    bool                       _showRequestDialog;
    bool                       _requesting;
    /// <summary>
    /// _renewingId holds the Id of the certificate being renewed, or null when no renewal is
    /// running. It disables that row's renew button.
    /// </summary>
    int?                       _renewingId;
    /// <summary>
    /// _requestError is the message shown inside the dialog. Null means no error box.
    /// </summary>
    string?                    _requestError;
    /// <summary>
    /// _newCert is the form model bound to the dialog inputs. It is replaced with a fresh instance
    /// each time the dialog opens, and its DomainNames is filled only at submit time.
    /// </summary>
    CertificateCreateRequest   _newCert     = new();
    /// <summary>
    /// _certDomains holds the committed, lower-cased and de-duplicated domain tags. They are copied
    /// into the request at submit.
    /// </summary>
    List<string>               _certDomains = new();
    /// <summary>
    /// _certDomainInput is the text typed but not yet committed as a tag.
    /// </summary>
    string                     _certDomainInput = string.Empty;
    /// <summary>
    /// _certDomainRef is the input element reference that is focused when the tag area is clicked.
    /// </summary>
    ElementReference           _certDomainRef;

    // ── Lifecycle ─────────────────────────────────────────────────────────────
    protected override async Task OnInitializedAsync() => await LoadAsync();

    /// <summary>
    /// LoadAsync starts both service calls before awaiting, so they run at the same time.
    /// Task.WhenAll waits for both, which makes the later Result reads complete without blocking.
    /// If either call throws, WhenAll rethrows, the old _certs and _stats stay in place, and the
    /// exception reaches the caller after finally clears _loading.
    /// </summary>
    private async Task LoadAsync()
    {
        // Setting _loading again on reloads swaps the grid for the spinner while data is fetched.
        // Callers in the handlers see the same effect.
        _loading = true;
        try
        {
            var certsTask = CertSvc.GetAllAsync();
            var statsTask = CertSvc.GetStatsAsync();
            await Task.WhenAll(certsTask, statsTask);
            _certs = certsTask.Result;
            _stats = statsTask.Result;
        }
        finally { _loading = false; }
    }

    // ── Request dialog ────────────────────────────────────────────────────────
    private void OpenRequestDialog()
    {
        // A fresh model, an empty tag list, empty pending text and a cleared error make each
        // opening start blank. Any values left from a cancelled attempt are dropped.
        _newCert         = new();
        _certDomains     = new();
        _certDomainInput = string.Empty;
        _requestError    = null;
        _showRequestDialog = true;
    }

    /// <summary>
    /// The steps are: commit pending text, validate, mark busy, send, update the list, close the
    /// dialog, notify, then reload. Validation failures return before _requesting is set, so the
    /// button never shows busy for them.
    /// </summary>
    private async Task SubmitRequest()
    {
        // Committing first means a domain typed without Enter is still included. For example,
        // typing "app.example.com" and clicking Request adds it as a tag before the check below.
        CommitCertDomain();
        // Domains are checked before the name, so with both missing only "Add at least one
        // domain." is shown.
        if (!_certDomains.Any())
        {
            _requestError = "Add at least one domain.";
            return;
        }
        if (string.IsNullOrWhiteSpace(_newCert.Name))
        {
            _requestError = "Name is required."; return;
        }

        // Clearing the error here removes any earlier validation message while the request runs.
        _requesting   = true;
        _requestError = null;
        try
        {
            // The tag list is copied into the request as an array just before sending, so later
            // edits to the tags do not change what was sent.
            _newCert.DomainNames = _certDomains.ToArray();
            var created = await CertSvc.RequestAsync(_newCert);
            // The new row is added right away, and the LoadAsync below then replaces the whole
            // list and the stats from the service.
            _certs.Add(created);
            _showRequestDialog = false;
            // The toast detail uses _newCert.Name, the name typed into the form.
            NotifySvc.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Success,
                Summary  = "Certificate requested",
                Detail   = _newCert.Name,
                Duration = 3000
            });
            // LoadAsync runs inside this try, so an exception from the reload also ends in the
            // catch below and shows in the error box.
            await LoadAsync();
        }
        catch (Exception ex) { _requestError = "Request failed: " + ex.Message; }
        finally              { _requesting = false; }
    }

    // ── Renew ─────────────────────────────────────────────────────────────────
    private async Task RenewCert(CertificateDto cert)
    {
        // Setting _renewingId first disables this row's renew button before the awaited call gives
        // control back to the renderer.
        _renewingId = cert.Id;
        try
        {
            // The renew call returns the updated certificate, which replaces the matching row by
            // Id.
            var updated = await CertSvc.RenewAsync(cert.Id);
            // FindIndex returns -1 if the row is no longer in the list, for example after a reload
            // removed it. The replacement is then skipped.
            var idx = _certs.FindIndex(c => c.Id == cert.Id);
            if (idx >= 0) _certs[idx] = updated;
            NotifySvc.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Success,
                Summary  = "Renewed",
                Detail   = cert.Name,
                Duration = 3000
            });
            // Reloading after a successful renew refreshes the stats, since the status of the
            // renewed certificate may have changed.
            await LoadAsync();
        }
        catch (Exception ex)
        {
            // On failure only an error toast is shown. The list is not reloaded and the row keeps
            // its old values. The finally block still clears _renewingId so the button is enabled
            // again.
            NotifySvc.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Error,
                Summary  = "Renewal failed",
                Detail   = ex.Message,
                Duration = 3000
            });
        }
        finally { _renewingId = null; }
    }

    // ── Delete ────────────────────────────────────────────────────────────────
    private async Task ConfirmDelete(CertificateDto cert)
    {
        // Confirm returns a nullable bool. Dismissing the prompt with Esc can give null, which is
        // treated the same as Cancel by the check below.
        var confirmed = await DialogSvc.Confirm(
            $"Delete certificate \"{cert.Name}\"? Proxy hosts using this cert will lose HTTPS.",
            "Confirm Delete",
            new ConfirmOptions { OkButtonText = "Delete", CancelButtonText = "Cancel", CloseDialogOnEsc = true });

        // Only an explicit true continues. False or null leaves the list untouched and makes no
        // service call.
        if (confirmed == true)
        {
            // If the service call fails, the toast reports the error and the method returns before
            // the row is removed locally, so the grid still shows the certificate.
            try { await CertSvc.DeleteAsync(cert.Id); }
            catch (Exception ex)
            {
                NotifySvc.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary  = "Delete failed",
                    Detail   = ex.Message,
                    Duration = 3000
                });
                return;
            }
            // The row is removed by Id before the reload, so the grid drops it at once. LoadAsync
            // then replaces the list and the stats.
            _certs.RemoveAll(c => c.Id == cert.Id);
            NotifySvc.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Success,
                Summary  = "Deleted",
                Detail   = cert.Name,
                Duration = 3000
            });
            await LoadAsync();
        }
    }

    // ── Domain tag input ──────────────────────────────────────────────────────
    private void HandleCertDomainKey(KeyboardEventArgs e)
    {
        // Enter, comma and Tab each commit the pending text as a tag. The event is not cancelled,
        // so the browser still handles the key in its usual way.
        if (e.Key == "Enter" || e.Key == "," || e.Key == "Tab")
            CommitCertDomain();
    }

    private void CommitCertDomain()
    {
        // The text is normalized by trimming whitespace, dropping trailing commas and
        // lower-casing. For example, "App.Example.com," becomes "app.example.com".
        var domain = _certDomainInput.Trim().TrimEnd(',').ToLowerInvariant();
        // Blank text and domains already in the list are skipped. Since everything is lower-cased
        // first, "APP.example.com" counts as a duplicate of "app.example.com".
        if (!string.IsNullOrWhiteSpace(domain) && !_certDomains.Contains(domain))
            _certDomains.Add(domain);
        // The pending text is always cleared, even when it was rejected as blank or duplicate, so
        // a duplicate entry just disappears from the box.
        _certDomainInput = string.Empty;
    }

    private async Task FocusCertDomainInput()
    {
        // Any exception from FocusAsync is ignored, so a failed focus attempt leaves the page as
        // it was.
        try { await _certDomainRef.FocusAsync(); } catch { }
    }

    // ── Helpers ───────────────────────────────────────────────────────────────
    private static string CertStatusDotClass(CertificateDto c) => c.Status switch
    {
        CertificateStatusDto.Valid        => "sg-status-dot--online",
        CertificateStatusDto.ExpiringSoon => "sg-status-dot--expiring",
        CertificateStatusDto.Expired      => "sg-status-dot--expired",
        CertificateStatusDto.Pending      => "sg-status-dot--maintenance",
        CertificateStatusDto.Failed       => "sg-status-dot--offline",
        _                                 => "sg-status-dot--unknown",
    };

    /// <summary>
    /// CertStatusLabel supplies the hover title for the status dot. Any value not listed maps to
    /// "Unknown", matching the "unknown" dot class from CertStatusDotClass. A new status value
    /// needs a case in both switches to get its own dot and label.
    /// </summary>
    private static string CertStatusLabel(CertificateDto c) => c.Status switch
    {
        CertificateStatusDto.Valid        => "Valid",
        CertificateStatusDto.ExpiringSoon => "Expiring soon",
        CertificateStatusDto.Expired      => "Expired",
        CertificateStatusDto.Pending      => "Pending issuance",
        CertificateStatusDto.Failed       => "Failed",
        _                                 => "Unknown",
    };

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591

namespace __Blazor.SolmeRex.Panel.Components.Pages.Certificates
{
    #line hidden
    /// <summary>
    /// TypeInference holds the helper that lets RadzenCheckBox&lt;TValue&gt; take its TValue from
    /// the type of the value passed in, instead of having it written out in the markup.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// The helper opens the checkbox at the caller's sequence number and adds Name, Value,
        /// ValueChanged and ValueExpression, each with its own sequence number from the caller, so
        /// diffing matches the inline calls elsewhere on the page.
        /// </summary>
        public static void CreateRadzenCheckBox_0<TValue>(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, TValue __arg1, int __seq2, global::Microsoft.AspNetCore.Components.EventCallback<TValue> __arg2, int __seq3, global::System.Linq.Expressions.Expression<global::System.Func<TValue>> __arg3)
        {
        // Open and close must stay paired. The four parameters go between them in this order
        // because each sequence number passed in is one higher than the previous.
        __builder.OpenComponent<global::Radzen.Blazor.RadzenCheckBox<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Name", __arg0);
        __builder.AddComponentParameter(__seq1, "Value", __arg1);
        __builder.AddComponentParameter(__seq2, "ValueChanged", __arg2);
        __builder.AddComponentParameter(__seq3, "ValueExpression", __arg3);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
