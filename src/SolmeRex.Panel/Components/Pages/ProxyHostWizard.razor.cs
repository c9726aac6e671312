/*
 * Renders a four-step wizard that collects domain names, a forward scheme, host and port, a
 * privacy tier and an optional service preset, then submits them all as one
 * ProxyHostCreateRequest. The whole UI is built by hand in BuildRenderTree, which reads the shared
 * _step field and hands off to one Render*Step method. Inputs write straight into private fields,
 * and every event callback is created with this as receiver, so the component re-renders after
 * each change. GoNext and GoBack move _step, and only step 0 is validated before moving on.
 * CreateHost reads every field at once from the review step; on success it navigates to the new
 * host's page, and on failure it stores a message that the review step renders.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using Radzen.Blazor;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Components.Pages
{
    /// <summary>
    /// Authorize together with Route makes this an authorization-gated routable page at /proxy/new;
    /// the component has no markup of its own beyond what BuildRenderTree emits.
    /// </summary>
    [Authorize]
    [Route("/proxy/new")]
    public class ProxyHostWizard : ComponentBase
    {
        [Inject] private NotificationService NotifySvc { get; set; } = default!;
        [Inject] private NavigationManager Nav { get; set; } = default!;
        /// <summary>
        /// NotifySvc is used only for the success toast in CreateHost, and ProxyHostSvc only for
        /// the CreateAsync call there; Nav is used to leave the wizard, either back to /proxy or on
        /// to the new host.
        /// </summary>
        [Inject] private IProxyHostService ProxyHostSvc { get; set; } = default!;

        // ── wizard state ──────────────────────────────────────────────────
        private int _step = 0;
        /// <summary>
        /// Each index here is a value of _step, and RenderStepIndicator draws one entry per label.
        /// The switch in BuildRenderTree and the `_step &lt; 3` check in RenderActions assume the
        /// same count of four, so adding or removing a step means changing all three places.
        /// </summary>
        private static readonly string[] _steps = ["Domain & Target", "Privacy Policy", "Service Preset", "Review"];

        // Step 0 — domain + forward target
        private List<string> _domains = new();
        /// <summary>
        /// Holds the text being typed into the chip input; it becomes a domain only when
        /// CommitDomainInput runs, on a commit key, on blur or during step 0 validation.
        /// </summary>
        private string _domainInput = string.Empty;
        private string _forwardScheme = "http";
        private string _forwardHost = string.Empty;
        /// <summary>
        /// Starts at 80 to match the initial "http" scheme; SetScheme treats 80 and 443 as ports
        /// the user has not chosen, so this default lets a scheme switch move the port
        /// automatically.
        /// </summary>
        private int _forwardPort = 80;
        /// <summary>
        /// Set only by ValidateStep0 and cleared by every CommitDomainInput, so the message
        /// disappears as soon as the user commits text, even empty text.
        /// </summary>
        private bool _showDomainError = false;
        /// <summary>
        /// Set only by ValidateStep0, so once shown it stays until the next Continue attempt on
        /// step 0.
        /// </summary>
        private bool _showTargetError = false;
        /// <summary>
        /// Filled by the element reference capture while step 0 renders; FocusDomainInput depends
        /// on it, so it only refers to a live element while the domain step is on screen.
        /// </summary>
        private ElementReference _domainInputRef;

        // Step 1 — privacy tier
        private ProxyPrivacyTierDto _tier = ProxyPrivacyTierDto.Production;

        // Step 2 — service preset
        private string _preset = "none";
        /// <summary>
        /// No entry in _presets overrides DefaultScheme, so every preset carries "http".
        /// DefaultPort and DefaultScheme take effect only through SelectPreset, and only for keys
        /// other than "none".
        /// </summary>
        private record PresetDef(string Key, string Icon, string Name, string Description, int DefaultPort = 80, string DefaultScheme = "http");
        /// <summary>
        /// The "none" key is the no-preset value: CreateHost sends it as null, yet review lookups
        /// by Key still find it and show "Smart Defaults".
        /// </summary>
        private static readonly PresetDef[] _presets =
        [
            new("none",   "🎯", "Smart Defaults",   "Sensible defaults based on your privacy tier."),
            new("gitea",  "🦆", "Gitea / Git",       "Long-poll support, 300s timeouts, no buffering for git operations.", DefaultPort: 3000),
            new("docker", "🐳", "Docker Registry",   "Chunked transfer for large image layers, 600s upload timeout.", DefaultPort: 5000),
            new("blazor", "⚡", "Blazor / .NET",     "WebSocket upgrade + SignalR long-poll, sticky sessions if clustered.", DefaultPort: 5000),
            new("nodejs", "🟢", "Node.js / Express", "Standard headers, compress enabled, 60s timeouts.", DefaultPort: 3000),
            new("static", "📄", "Static Files",      "Aggressive cache headers, gzip, no proxy buffering.", DefaultPort: 80),
            new("ws",     "🔌", "WebSocket / SSE",   "Upgrade headers, 0 proxy_read_timeout, buffering off.", DefaultPort: 8080),
            new("api",    "🔗", "REST API",          "CORS passthrough, JSON content-type, 30s timeouts.", DefaultPort: 8000),
        ];

        /// <summary>
        /// True only while CreateHost is awaiting the service. It blocks a second submit, disables
        /// the Back button and switches the Create button to its busy text and icon.
        /// </summary>
        private bool _saving = false;
        /// <summary>
        /// Null means no error panel; it is set only by CreateHost's catch block and cleared at the
        /// start of each attempt.
        /// </summary>
        private string? _createError;

        // ── step navigation ────────────────────────────────────────────────

        private void GoBack()
        {
            // On the first step, Back works as Cancel and leaves the wizard for the host list
            // instead of decrementing below zero.
            if (_step == 0) { Nav.NavigateTo("/proxy"); return; }
            _step--;
        }

        private void GoNext()
        {
            // Only step 0 has a gate, because the privacy tier always holds a value (Production by
            // default) and the preset always holds a key ("none" by default).
            if (_step == 0 && !ValidateStep0()) return;
            // Has no upper bound of its own. The Continue button that calls it is rendered only
            // while _step is below 3, so _step stops at the review step.
            _step++;
        }

        private bool ValidateStep0()
        {
            // Commits first so text that was typed but never confirmed still counts: with
            // "app.example.com" left in the box and no chips, it becomes a chip and the count
            // check passes. The commit also clears _showDomainError, which the next line sets
            // again.
            CommitDomainInput();
            _showDomainError = _domains.Count == 0;
            _showTargetError = string.IsNullOrWhiteSpace(_forwardHost);
            return !_showDomainError && !_showTargetError;
        }

        // ── domain chip input ─────────────────────────────────────────────

        private void HandleDomainKeyDown(KeyboardEventArgs e)
        {
            // Tab and space commit just as Enter and comma do. The handler only commits the
            // buffered text and does not stop the key's default action.
            if (e.Key is "Enter" or "," or "Tab" or " ")
                CommitDomainInput();
        }

        private void CommitDomainInput()
        {
            // Trims whitespace and then trailing commas only. For example, "  App.Example.com, "
            // becomes "App.Example.com", which AddDomain then lowercases. Commas inside the text
            // are kept, so "a.com,b.com" stays a single entry.
            var trimmed = _domainInput.Trim().TrimEnd(',');
            if (!string.IsNullOrWhiteSpace(trimmed))
                AddDomain(trimmed);
            // The buffer is cleared and the domain error hidden on every commit, including an
            // empty commit on blur.
            _domainInput = string.Empty;
            _showDomainError = false;
        }

        private void AddDomain(string domain)
        {
            // Lowercases, trims, and removes trailing slashes before the duplicate check, so
            // "Example.com/" and "example.com" give one chip, "example.com". The check runs after
            // normalising so that variants of one name cannot both be added.
            domain = domain.ToLowerInvariant().Trim().TrimEnd('/');
            if (!string.IsNullOrWhiteSpace(domain) && !_domains.Contains(domain))
                _domains.Add(domain);
        }

        /// <summary>
        /// Removes the first equal entry; AddDomain never stores duplicates, so that is the only
        /// one. Removing the last chip is allowed here and is caught by the next ValidateStep0.
        /// </summary>
        private void RemoveDomain(string domain) => _domains.Remove(domain);

        /// <summary>
        /// Called when the chip container is clicked. Any exception from FocusAsync, such as when
        /// the element is not currently rendered, is ignored so the click handler itself completes.
        /// </summary>
        private async Task FocusDomainInput()
        {
            try { await _domainInputRef.FocusAsync(); } catch { }
        }

        private void SetScheme(string scheme)
        {
            // Worked cases for the rule below: port 80 and a switch to https gives 443; port 443
            // and a switch to http gives 80; port 3000 stays 3000 for either scheme.
            _forwardScheme = scheme;
            // auto-update port to the scheme default if user hasn't customised it
            if (_forwardPort is 80 or 443)
                _forwardPort = scheme == "https" ? 443 : 80;
        }

        /// <summary>
        /// Chosen on step 2, after the target was entered on step 0, so picking any preset except
        /// "none" replaces whatever port and scheme the user set there. Picking Docker, for
        /// instance, sets 5000 and http. Choosing "none" afterwards keeps those values and does not
        /// restore the earlier ones; the review step shows the result.
        /// </summary>
        private void SelectPreset(PresetDef preset)
        {
            _preset = preset.Key;
            if (preset.Key != "none")
            {
                _forwardPort   = preset.DefaultPort;
                _forwardScheme = preset.DefaultScheme;
            }
        }

        // ── helpers ────────────────────────────────────────────────────────

        private static string TierBadgeClass(ProxyPrivacyTierDto t) => t switch
        {
            ProxyPrivacyTierDto.Development => "sg-tier-badge--dev",
            ProxyPrivacyTierDto.Staging     => "sg-tier-badge--staging",
            _                               => "sg-tier-badge--prod",
        };

        /// <summary>
        /// Like TierBadgeClass, the discard arm maps every tier other than Development and Staging,
        /// including Production, to the production label.
        /// </summary>
        private static string TierLabel(ProxyPrivacyTierDto t) => t switch
        {
            ProxyPrivacyTierDto.Development => "Dev",
            ProxyPrivacyTierDto.Staging     => "Staging",
            _                               => "Production",
        };

        // ── create ─────────────────────────────────────────────────────────

        private async Task CreateHost()
        {
            // Guards against a second click arriving while the first create is still awaiting;
            // that click returns without doing anything.
            if (_saving) return;
            _saving = true;
            // Clears the previous failure message so a retry does not keep showing a stale error.
            _createError = null;
            try
            {
                // Domain names are already normalised by AddDomain, so only the host is trimmed
                // here; the "none" preset key is sent as null instead of as a string.
                var request = new ProxyHostCreateRequest
                {
                    DomainNames   = _domains.ToArray(),
                    ForwardScheme = _forwardScheme,
                    ForwardHost   = _forwardHost.Trim(),
                    ForwardPort   = _forwardPort,
                    PrivacyTier   = _tier,
                    ServicePreset = _preset == "none" ? null : _preset,
                };
                // Any exception from the service, including a failed request, goes to the catch
                // block. The returned Id is used to build the detail route.
                var result = await ProxyHostSvc.CreateAsync(request);
                // The toast names only the first domain in entry order, for example
                // "app.example.com is now proxied.", and shows for 3000 ms.
                NotifySvc.Notify(NotificationSeverity.Success, "Host created",
                    $"{_domains.FirstOrDefault()} is now proxied.", duration: 3000);
                // Navigation happens after the toast is raised, so the notification is already
                // queued when the wizard is left.
                Nav.NavigateTo($"/proxy/{result.Id}");
            }
            catch (Exception ex)
            {
                // The message appears in the review step's error panel, the only step that shows
                // the Create button and so the only step from which this runs.
                _createError = $"Failed to create proxy host: {ex.Message}";
            }
            finally
            {
                // Runs on both success and failure, so the buttons always leave the busy state and
                // Back becomes usable again.
                _saving = false;
            }
        }

        // ── rendering ──────────────────────────────────────────────────────

        private const string FieldLabelStyle =
            "display:block;font-size:11px;font-weight:600;text-transform:uppercase;letter-spacing:.07em;color:var(--ss-text-muted);margin-bottom:6px;";
        /// <summary>
        /// Both this constant and ErrorTextStyle are interpolated into raw markup strings, so they
        /// must stay valid inline CSS without double quotes.
        /// </summary>
        private const string SubLabelStyle =
            "display:block;font-size:10px;color:var(--ss-text-muted);margin-bottom:4px;";
        private const string ErrorTextStyle =
            "font-size:11px;color:var(--ss-error,#ef4444);margin:4px 0 0;";

        /// <summary>
        /// Sequence numbers here are fixed source positions that the renderer diffs on, so they
        /// must stay constant for a given place in the code and not be computed at runtime. The
        /// page is a title, then a stack holding the header, the step indicator, a card with the
        /// current step, and the action buttons.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageTitle>(0);
            // Sequence 2 belongs to the nested fragment's own frame list, so it does not clash
            // with the numbers used by the outer builder.
            builder.AddAttribute(1, "ChildContent", (RenderFragment)(title => title.AddContent(2, "New Proxy Host — SolmeRex")));
            builder.CloseComponent();

            builder.OpenComponent<RadzenStack>(3);
            builder.AddAttribute(4, "Gap", "1.5rem");
            builder.AddAttribute(5, "class", "page-enter");
            builder.AddAttribute(6, "ChildContent", (RenderFragment)(page =>
            {
                // Each helper gets a single sequence from the caller and opens a region, so inside
                // it numbering can restart at 0 without colliding with this method's numbers.
                RenderHeader(page, 7);
                RenderStepIndicator(page, 8);

                page.OpenElement(9, "div");
                page.AddAttribute(10, "style", "background:var(--ss-bg-elevated);border:1px solid var(--ss-border-subtle,rgba(255,255,255,.06));border-radius:var(--ss-radius-lg,12px);padding:28px;");
                page.OpenComponent<RadzenStack>(11);
                page.AddAttribute(12, "Gap", "1.5rem");
                page.AddAttribute(13, "ChildContent", (RenderFragment)(stepContent =>
                {
                    // Each case passes a different sequence (14 to 17), so a step change shows up
                    // as a different region and the old step's frames are replaced, not matched
                    // against the new step. The default arm renders the review for 3 and any
                    // higher value.
                    switch (_step)
                    {
                        case 0: RenderDomainStep(stepContent, 14); break;
                        case 1: RenderPrivacyStep(stepContent, 15); break;
                        case 2: RenderPresetStep(stepContent, 16); break;
                        default: RenderReviewStep(stepContent, 17); break;
                    }
                }));
                page.CloseComponent();
                page.CloseElement();

                RenderActions(page, 18);
            }));
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(2, "AlignItems", AlignItems.Center);
            builder.AddAttribute(3, "Gap", "0.5rem");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(header =>
            {
                header.OpenComponent<RadzenButton>(5);
                header.AddAttribute(6, "Icon", "arrow_back");
                header.AddAttribute(7, "ButtonStyle", ButtonStyle.Light);
                header.AddAttribute(8, "Variant", Variant.Text);
                header.AddAttribute(9, "title", "Back to hosts");
                // This header arrow always goes straight to /proxy, whatever the current step,
                // unlike the Back action button, which steps back one page.
                header.AddAttribute(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => Nav.NavigateTo("/proxy")));
                header.CloseComponent();
                header.AddMarkupContent(11, "<span class=\"material-icons\" style=\"color:var(--ss-accent-500);font-size:20px;\">add_circle_outline</span>");
                header.OpenComponent<RadzenText>(12);
                header.AddAttribute(13, "TextStyle", TextStyle.H4);
                header.AddAttribute(14, "class", "page-title");
                header.AddAttribute(15, "Style", "margin:0;");
                header.AddAttribute(16, "ChildContent", (RenderFragment)(text => text.AddContent(17, "New Proxy Host")));
                header.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void RenderStepIndicator(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "sg-wizard-steps");
            for (int i = 0; i < _steps.Length; i++)
            {
                // For _step = 2: indexes 0 and 1 are complete, index 2 is active, and index 3 gets
                // an empty state and renders as a plain pending step.
                var state = i == _step ? "sg-wizard-step--active" : i < _step ? "sg-wizard-step--complete" : "";
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "sg-wizard-step " + state);
                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "sg-step-num");
                // Completed steps show a check icon in place of their number; other steps show a
                // one-based number, so index 0 reads "1".
                if (i < _step)
                    builder.AddMarkupContent(6, "<span class=\"material-icons\" style=\"font-size:15px;\">check</span>");
                else
                    builder.AddContent(7, i + 1);
                builder.CloseElement();
                builder.OpenElement(8, "span");
                builder.AddAttribute(9, "class", "sg-step-label");
                builder.AddContent(10, _steps[i]);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The title is inserted as raw markup, which is why callers pass entities such as
        /// &amp;amp; and inline spans. The subtitle is added as text and so is HTML-encoded.
        /// </summary>
        private static void RenderStepHeading(RenderTreeBuilder builder, int sequence, string titleMarkup, string subtitle)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.OpenComponent<RadzenText>(1);
            builder.AddAttribute(2, "TextStyle", TextStyle.H5);
            builder.AddAttribute(3, "Style", "margin:0 0 4px;font-family:var(--ss-font-display,'Syne',sans-serif);");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(title => title.AddMarkupContent(5, titleMarkup)));
            builder.CloseComponent();
            builder.OpenComponent<RadzenText>(6);
            builder.AddAttribute(7, "TextStyle", TextStyle.Body2);
            builder.AddAttribute(8, "Style", "color:var(--ss-text-muted);margin:0;");
            builder.AddAttribute(9, "ChildContent", (RenderFragment)(text => text.AddContent(10, subtitle)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderDomainStep(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            RenderStepHeading(builder, 0, "Domain Names &amp; Forward Target", "Where should traffic arrive, and where should it go?");

            // domain names
            builder.OpenElement(1, "div");
            builder.AddMarkupContent(2, $"<label style=\"{FieldLabelStyle}\">Domain Names</label>");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "sg-domain-tags");
            // Clicking anywhere in the chip area, not just on the text box, moves focus to the
            // input.
            builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, FocusDomainInput));
            foreach (var domain in _domains)
            {
                builder.OpenElement(6, "span");
                builder.AddAttribute(7, "class", "sg-domain-tag");
                builder.AddContent(8, domain);
                builder.OpenElement(9, "button");
                builder.AddAttribute(10, "type", "button");
                // C# gives each foreach iteration its own domain variable, so each × button
                // removes its own chip.
                builder.AddAttribute(11, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveDomain(domain)));
                // Stops the click from bubbling to the container, whose handler would otherwise
                // focus the input as well.
                builder.AddEventStopPropagationAttribute(12, "onclick", true);
                builder.AddAttribute(13, "title", "Remove");
                builder.AddContent(14, "×");
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.OpenElement(15, "input");
            builder.AddAttribute(16, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, HandleDomainKeyDown));
            // Blur commits pending text, so typing a domain and then clicking elsewhere, for
            // example on the host field, still keeps it as a chip.
            builder.AddAttribute(17, "onblur", EventCallback.Factory.Create<FocusEventArgs>(this, CommitDomainInput));
            builder.AddAttribute(18, "placeholder", _domains.Count == 0 ? "app.example.com — press Enter or comma to add" : "add another…");
            // The input is drawn wider while there are no chips, giving room for the longer
            // placeholder text.
            builder.AddAttribute(19, "style", "min-width:" + (_domains.Count == 0 ? "260px" : "140px") + ";");
            // Hand-written equivalent of @bind with the input event: the value is formatted into
            // the attribute, each keystroke writes _domainInput, and SetUpdatesAttributeName tells
            // the renderer that oninput updates "value", so diffing stays consistent with what the
            // browser shows.
            builder.AddAttribute(20, "value", BindConverter.FormatValue(_domainInput));
            builder.AddAttribute(21, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => _domainInput = value, _domainInput));
            builder.SetUpdatesAttributeName("value");
            // Stores the reference after each render of this element, which FocusDomainInput then
            // uses.
            builder.AddElementReferenceCapture(22, reference => _domainInputRef = reference);
            builder.CloseElement();
            builder.CloseElement();
            if (_showDomainError)
                builder.AddMarkupContent(23, $"<p style=\"{ErrorTextStyle}\">Add at least one domain name.</p>");
            builder.CloseElement();

            // forward target
            builder.OpenElement(24, "div");
            builder.AddMarkupContent(25, $"<label style=\"{FieldLabelStyle}\">Forward To</label>");
            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "sg-forward-row");

            builder.OpenElement(28, "div");
            builder.AddMarkupContent(29, $"<label style=\"{SubLabelStyle}\">Scheme</label>");
            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "style", "display:flex;gap:0;border-radius:6px;overflow:hidden;border:1.5px solid rgba(255,255,255,.1);");
            // Both buttons reuse sequences 32 to 36. They are siblings emitted in a loop, which is
            // allowed because the sequences still appear in increasing order within each
            // iteration.
            foreach (var scheme in new[] { "http", "https" })
            {
                var selected = _forwardScheme == scheme;
                builder.OpenElement(32, "button");
                builder.AddAttribute(33, "type", "button");
                builder.AddAttribute(34, "style",
                    "flex:1;padding:7px 0;font-size:12px;font-weight:600;border:none;cursor:pointer;" +
                    "background:" + (selected ? "rgba(0,187,255,.15)" : "var(--ss-bg-elevated,#252537)") + ";" +
                    "color:" + (selected ? "var(--ss-accent-500,#00BBFF)" : "var(--ss-text-muted)") + ";");
                // Each lambda captures its own scheme, so the buttons set "http" and "https"
                // respectively through SetScheme's port rule.
                builder.AddAttribute(35, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetScheme(scheme)));
                builder.AddContent(36, scheme);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(37, "div");
            builder.AddMarkupContent(38, $"<label style=\"{SubLabelStyle}\">Host / IP</label>");
            builder.OpenComponent<RadzenTextBox>(39);
            builder.AddAttribute(40, "Placeholder", "192.168.1.100 or service-name");
            builder.AddAttribute(41, "Style", "width:100%;");
            // Value, ValueChanged and ValueExpression together form the expanded form of
            // @bind-Value, written out by hand because there is no Razor markup.
            builder.AddAttribute(42, "Value", _forwardHost);
            builder.AddAttribute(43, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _forwardHost = value));
            builder.AddAttribute(44, "ValueExpression", (Expression<Func<string>>)(() => _forwardHost));
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(45, "div");
            builder.AddMarkupContent(46, $"<label style=\"{SubLabelStyle}\">Port</label>");
            builder.OpenComponent<RadzenNumeric<int>>(47);
            // The bounds are cast to decimal? to match the type of the numeric component's Min and
            // Max parameters; they limit input to the port range 1 to 65535.
            builder.AddAttribute(48, "Min", (decimal?)1);
            builder.AddAttribute(49, "Max", (decimal?)65535);
            builder.AddAttribute(50, "Style", "width:100%;");
            builder.AddAttribute(51, "Value", _forwardPort);
            builder.AddAttribute(52, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => _forwardPort = value));
            builder.AddAttribute(53, "ValueExpression", (Expression<Func<int>>)(() => _forwardPort));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            if (_showTargetError)
                builder.AddMarkupContent(54, $"<p style=\"{ErrorTextStyle}\">Forward host is required.</p>");
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// The three tier cards are fixed. Within this component the rule lists are static markup,
        /// and only the chosen enum value is sent in the request.
        /// </summary>
        private void RenderPrivacyStep(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            RenderStepHeading(builder, 0, "Privacy Policy", "Choose how hardened this proxy should be. You can change this later.");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "sg-tier-grid");

            // checkColor colours the check icon shown on the selected card; the Production card
            // below passes a CSS variable with a fallback instead of a literal colour.
            RenderTierCard(builder, 3, ProxyPrivacyTierDto.Development, "sg-tier-card--dev", "🔧", "#fb923c",
                "<div><div class=\"sg-tier-name\" style=\"color:#fb923c;\">Development</div>" +
                "<div style=\"font-size:11px;color:var(--ss-text-muted);margin-top:2px;\">Local &amp; test environments</div></div>",
                "<ul class=\"sg-tier-rules\">" +
                "<li class=\"rule--warn\"><span class=\"material-icons\">http</span>HTTP allowed</li>" +
                "<li class=\"rule--disabled\"><span class=\"material-icons\">lock_open</span>No HSTS</li>" +
                "<li class=\"rule--disabled\"><span class=\"material-icons\">policy</span>Relaxed CSP</li>" +
                "<li class=\"rule--enabled\"><span class=\"material-icons\">bug_report</span>Debug error pages</li>" +
                "<li class=\"rule--disabled\"><span class=\"material-icons\">verified</span>No auto cert</li></ul>");

            RenderTierCard(builder, 4, ProxyPrivacyTierDto.Staging, "sg-tier-card--staging", "🏗", "#a78bfa",
                "<div><div class=\"sg-tier-name\" style=\"color:#a78bfa;\">Staging</div>" +
                "<div style=\"font-size:11px;color:var(--ss-text-muted);margin-top:2px;\">Pre-production testing</div></div>",
                "<ul class=\"sg-tier-rules\">" +
                "<li class=\"rule--enabled\"><span class=\"material-icons\">https</span>HTTPS preferred</li>" +
                "<li class=\"rule--warn\"><span class=\"material-icons\">timer</span>Short HSTS (1 day)</li>" +
                "<li class=\"rule--warn\"><span class=\"material-icons\">policy</span>Moderate CSP</li>" +
                "<li class=\"rule--disabled\"><span class=\"material-icons\">bug_report</span>Generic error pages</li>" +
                "<li class=\"rule--warn\"><span class=\"material-icons\">verified</span>Self-signed ok</li></ul>");

            RenderTierCard(builder, 5, ProxyPrivacyTierDto.Production, "sg-tier-card--prod", "🛡", "var(--ss-accent-500,#00BBFF)",
                "<div><div class=\"sg-tier-name\">Production</div>" +
                "<div style=\"font-size:11px;color:var(--ss-text-muted);margin-top:2px;\">Live, public-facing services</div></div>",
                "<ul class=\"sg-tier-rules\">" +
                "<li class=\"rule--enabled\"><span class=\"material-icons\">lock</span>Force HTTPS</li>" +
                "<li class=\"rule--enabled\"><span class=\"material-icons\">verified_user</span>HSTS 1 year</li>" +
                "<li class=\"rule--enabled\"><span class=\"material-icons\">policy</span>Strict CSP</li>" +
                "<li class=\"rule--enabled\"><span class=\"material-icons\">error_outline</span>Safe error pages</li>" +
                "<li class=\"rule--enabled\"><span class=\"material-icons\">verified</span>Auto Let's Encrypt</li></ul>");

            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderTierCard(RenderTreeBuilder builder, int sequence, ProxyPrivacyTierDto tier,
            string modifierClass, string icon, string checkColor, string infoMarkup, string rulesMarkup)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            // With _tier set to Staging, the Staging card gets "sg-tier-card
            // sg-tier-card--selected sg-tier-card--staging" and the other cards get just
            // "sg-tier-card ", which leaves a trailing space.
            builder.AddAttribute(1, "class", "sg-tier-card " + (_tier == tier ? "sg-tier-card--selected " + modifierClass : ""));
            // The lambda captures the tier parameter, so each card's click sets its own tier, and
            // the re-render moves the selected styling to that card.
            builder.AddAttribute(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => _tier = tier));
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "style", "display:flex;align-items:center;justify-content:space-between;");
            // The icon goes into raw markup unencoded, which is acceptable here only because
            // callers pass fixed emoji literals.
            builder.AddMarkupContent(5, $"<div class=\"sg-tier-icon\" style=\"font-size:24px;\">{icon}</div>");
            if (_tier == tier)
                builder.AddMarkupContent(6, $"<span class=\"material-icons\" style=\"color:{checkColor};font-size:16px;\">check_circle</span>");
            builder.CloseElement();
            builder.AddMarkupContent(7, infoMarkup);
            builder.AddMarkupContent(8, rulesMarkup);
            builder.CloseElement();
            builder.CloseRegion();
        }

        private void RenderPresetStep(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            RenderStepHeading(builder, 0,
                "Service Preset <span style=\"font-size:11px;font-weight:400;color:var(--ss-text-muted);margin-left:8px;font-family:var(--ss-font-body,'Outfit',sans-serif);\">optional</span>",
                "Pick a template to pre-configure headers and timeouts for your service type.");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "sg-preset-grid");
            foreach (var preset in _presets)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "sg-preset-card " + (_preset == preset.Key ? "sg-preset-card--selected" : ""));
                // Each card's lambda captures its own preset record, so the click hands
                // SelectPreset that card's port and scheme.
                builder.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectPreset(preset)));
                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "sg-preset-icon");
                builder.AddContent(8, preset.Icon);
                builder.CloseElement();
                builder.OpenElement(9, "div");
                builder.AddAttribute(10, "class", "sg-preset-name");
                builder.AddContent(11, preset.Name);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            // The detail panel appears only for a real preset. The lookup by Key, plus its null
            // check, skips the panel if _preset ever holds a key that is not in the table.
            if (_preset != "none")
            {
                var selected = _presets.FirstOrDefault(p => p.Key == _preset);
                if (selected != null)
                {
                    builder.OpenElement(12, "div");
                    builder.AddAttribute(13, "style", "background:rgba(0,187,255,.05);border:1px solid rgba(0,187,255,.15);border-radius:8px;padding:12px 16px;");
                    builder.OpenElement(14, "div");
                    builder.AddAttribute(15, "style", "display:flex;align-items:center;gap:8px;margin-bottom:6px;");
                    builder.OpenElement(16, "span");
                    builder.AddAttribute(17, "style", "font-size:16px;");
                    builder.AddContent(18, selected.Icon);
                    builder.CloseElement();
                    builder.OpenElement(19, "span");
                    builder.AddAttribute(20, "style", "font-size:13px;font-weight:600;color:var(--ss-text-primary);");
                    builder.AddContent(21, selected.Name + " preset applied");
                    builder.CloseElement();
                    builder.CloseElement();
                    builder.OpenElement(22, "p");
                    builder.AddAttribute(23, "style", "font-size:12px;color:var(--ss-text-secondary);margin:0;");
                    builder.AddContent(24, selected.Description);
                    builder.CloseElement();
                    builder.CloseElement();
                }
            }
            builder.CloseRegion();
        }

        private void RenderReviewStep(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            RenderStepHeading(builder, 0, "Review &amp; Create", "Everything looks right? Hit create and your proxy host will be provisioned.");

            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "sg-wizard-summary");
            builder.AddMarkupContent(3, "<h4>Configuration Summary</h4>");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "sg-summary-row");
            builder.AddMarkupContent(6, "<span class=\"sg-summary-key\">Domains</span>");
            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "sg-summary-val");
            builder.AddAttribute(9, "style", "font-family:ui-monospace,monospace;font-size:11px;");
            // Reaching this step requires passing ValidateStep0 on the last exit from step 0, and
            // chips can only be removed on step 0, so at least one domain is listed here.
            builder.AddContent(10, string.Join(", ", _domains));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "sg-summary-row");
            builder.AddMarkupContent(13, "<span class=\"sg-summary-key\">Forward target</span>");
            builder.OpenElement(14, "span");
            builder.AddAttribute(15, "class", "sg-summary-val");
            builder.AddAttribute(16, "style", "font-family:ui-monospace,monospace;font-size:11px;");
            builder.AddContent(17, $"{_forwardScheme}://{_forwardHost}:{_forwardPort}");
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "sg-summary-row");
            builder.AddMarkupContent(20, "<span class=\"sg-summary-key\">Privacy tier</span>");
            builder.OpenElement(21, "span");
            builder.AddAttribute(22, "class", "sg-summary-val");
            builder.OpenElement(23, "span");
            builder.AddAttribute(24, "class", "sg-tier-badge " + TierBadgeClass(_tier));
            builder.AddContent(25, TierLabel(_tier));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "sg-summary-row");
            builder.AddMarkupContent(28, "<span class=\"sg-summary-key\">Service preset</span>");
            builder.OpenElement(29, "span");
            builder.AddAttribute(30, "class", "sg-summary-val");
            // The "none" key finds the Smart Defaults entry, so "None" is shown only if _preset
            // holds a key that is missing from _presets.
            builder.AddContent(31, _presets.FirstOrDefault(p => p.Key == _preset)?.Name ?? "None");
            builder.CloseElement();
            builder.CloseElement();

            // The auto-provision row is tied only to the Production tier; it repeats what the
            // Production card advertises and is not derived from the request.
            if (_tier == ProxyPrivacyTierDto.Production)
            {
                builder.AddMarkupContent(32,
                    "<div class=\"sg-summary-row\"><span class=\"sg-summary-key\">Auto-provisions</span>" +
                    "<span class=\"sg-summary-val\" style=\"color:var(--ss-success,#22c55e);\">" +
                    "<span class=\"material-icons\" style=\"font-size:13px;vertical-align:middle;\">check_circle</span> Let's Encrypt + HSTS</span></div>");
            }
            builder.CloseElement();

            if (_createError != null)
            {
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "style", "background:rgba(239,68,68,.08);border:1px solid rgba(239,68,68,.2);border-radius:8px;padding:12px 16px;display:flex;align-items:center;gap:8px;");
                builder.AddMarkupContent(35, "<span class=\"material-icons\" style=\"color:var(--ss-error,#ef4444);font-size:18px;\">error_outline</span>");
                builder.OpenElement(36, "span");
                builder.AddAttribute(37, "style", "font-size:13px;color:var(--ss-error,#ef4444);");
                builder.AddContent(38, _createError);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseRegion();
        }

        private void RenderActions(RenderTreeBuilder builder, int sequence)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<RadzenStack>(0);
            builder.AddAttribute(1, "Orientation", Orientation.Horizontal);
            builder.AddAttribute(2, "JustifyContent", JustifyContent.SpaceBetween);
            builder.AddAttribute(3, "Gap", "0.75rem");
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(actions =>
            {
                actions.OpenComponent<RadzenButton>(5);
                // On step 0 this button reads Cancel and GoBack leaves the wizard; on later steps
                // it reads Back and steps back one page.
                actions.AddAttribute(6, "Text", _step == 0 ? "Cancel" : "Back");
                actions.AddAttribute(7, "Icon", _step == 0 ? "close" : "arrow_back");
                actions.AddAttribute(8, "ButtonStyle", ButtonStyle.Light);
                // Disabled while saving so the user cannot step away from the review step in the
                // middle of a create.
                actions.AddAttribute(9, "Disabled", _saving);
                actions.AddAttribute(10, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, GoBack));
                actions.CloseComponent();

                // Steps 0 to 2 get Continue and step 3 gets Create, so GoNext is never reachable
                // from the review step.
                if (_step < 3)
                {
                    actions.OpenComponent<RadzenButton>(11);
                    actions.AddAttribute(12, "Text", "Continue");
                    actions.AddAttribute(13, "Icon", "arrow_forward");
                    actions.AddAttribute(14, "IconPosition", "IconPosition.Right");
                    actions.AddAttribute(15, "ButtonStyle", ButtonStyle.Primary);
                    actions.AddAttribute(16, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, GoNext));
                    actions.CloseComponent();
                }
                else
                {
                    actions.OpenComponent<RadzenButton>(17);
                    // While _saving is true the label, icon and IsBusy state all switch together,
                    // and each click during that time returns at CreateHost's guard.
                    actions.AddAttribute(18, "Text", _saving ? "Creating…" : "Create Host");
                    actions.AddAttribute(19, "Icon", _saving ? "hourglass_empty" : "rocket_launch");
                    actions.AddAttribute(20, "ButtonStyle", ButtonStyle.Primary);
                    actions.AddAttribute(21, "IsBusy", _saving);
                    actions.AddAttribute(22, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, CreateHost));
                    actions.CloseComponent();
                }
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
