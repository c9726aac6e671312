/*
 * Shows and edits a single proxy host, chosen by the route id, in a Blazor page. Loading fetches
 * the host and copies it into an editable update request plus a separate domain list, then stores
 * a JSON snapshot of both so unsaved edits can be detected. Save, the enable and maintenance
 * toggles, and delete all call the proxy host service. Each host that comes back is copied into
 * the form again, which also resets the snapshot. Results and errors are shown as Radzen
 * notifications.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Radzen;
using SolmeRex.Panel.Core.Interfaces;
using SolmeRex.Shared.Dtos;

namespace SolmeRex.Panel.Components.Pages;

[Authorize]
[Route("/proxy/{Id:int}")]
public partial class ProxyHostDetail : ComponentBase
{
    /// <summary>
    /// Bound from the route; every parameter change reloads the host through OnParametersSetAsync.
    /// </summary>
    [Parameter] public int Id { get; set; }

    /// <summary>
    /// Stays null when the service finds no host, and then the form is left unhydrated.
    /// </summary>
    private ProxyHostDto? _host;
    private ProxyHostUpdateRequest _req = new();
    private bool _loading = true;
    private bool _saving;
    private bool _showAdvanced;
    /// <summary>
    /// Edited apart from _req.DomainNames and copied into the request only when saving.
    /// </summary>
    private List<string> _domains = new();
    private string _domainInput = string.Empty;
    /// <summary>
    /// JSON of (_domains, _req) taken at the last hydrate, used as the clean baseline for _isDirty.
    /// </summary>
    private string _snapshot = string.Empty;
    private ElementReference _domainInputRef;
    private List<CertificateDto>? _certOptions;

    protected override async Task OnParametersSetAsync() => await LoadAsync();

    private async Task LoadAsync()
    {
        _loading = true;
        try
        {
            _host = await ProxyHostSvc.GetByIdAsync(Id);
            if (_host is not null)
                HydrateForm(_host);
        }
        finally { _loading = false; }
    }

    /// <summary>
    /// Rebuilds both the domain list and the request from the host, then retakes the snapshot so
    /// the form counts as clean.
    /// </summary>
    private void HydrateForm(ProxyHostDto h)
    {
        _domains = h.DomainNames.ToList();
        _req = new ProxyHostUpdateRequest
        {
            DomainNames             = h.DomainNames,
            ForwardScheme           = h.ForwardScheme,
            ForwardHost             = h.ForwardHost,
            ForwardPort             = h.ForwardPort,
            PrivacyTier             = h.PrivacyTier,
            Enabled                 = h.Enabled,
            SslForced               = h.SslForced,
            CertificateId           = h.CertificateId,
            RateLimitEnabled        = h.RateLimitEnabled,
            TrafficGateEnabled      = h.TrafficGateEnabled,
            MaintenanceModeEnabled  = h.MaintenanceModeEnabled,
            TorHiddenServiceEnabled = h.TorHiddenServiceEnabled,
            AutoManageDns           = h.AutoManageDns,
            AccessListId            = h.AccessListId,
        };
        _snapshot = CurrentSnapshot();
    }

    /// <summary>
    /// IncludeFields is needed because a ValueTuple stores its items as fields; without it the
    /// tuple would serialize as an empty object and no edit would ever show as dirty.
    /// </summary>
    private string CurrentSnapshot() =>
        System.Text.Json.JsonSerializer.Serialize((_domains, _req), new System.Text.Json.JsonSerializerOptions { IncludeFields = true });

    /// <summary>
    /// Serializes the whole form again on every read.
    /// </summary>
    private bool _isDirty => CurrentSnapshot() != _snapshot;

    private async Task SaveChanges()
    {
        // Stops a second save from starting while one is still awaiting the service.
        if (_saving) return;
        _saving = true;
        try
        {
            // Commits any text still in the domain box, so a name typed but not yet confirmed with
            // a key is still saved.
            CommitDomainInput();
            _req.DomainNames = _domains.ToArray();
            _host = await ProxyHostSvc.UpdateAsync(Id, _req);
            // Hydrating from the returned host makes the saved state the new clean baseline.
            HydrateForm(_host!);
            NotifySvc.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Success,
                Summary  = "Saved",
                Detail   = "Proxy host updated.",
                Duration = 3000,
            });
        }
        catch (Exception ex)
        {
            // The edits and the old snapshot are kept, so the form stays dirty and can be saved
            // again.
            NotifySvc.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Error,
                Summary  = "Save failed",
                Detail   = ex.Message,
                Duration = 3000,
            });
        }
        finally { _saving = false; }
    }

    /// <summary>
    /// Reverts all edits, domains included, to the last host loaded or saved.
    /// </summary>
    private void DiscardChanges()
    {
        if (_host is not null)
            HydrateForm(_host);
    }

    private async Task ToggleEnabled()
    {
        // The toggle runs on the server at once, and rehydrating overwrites any unsaved edits in
        // the form.
        _host = await ProxyHostSvc.ToggleEnabledAsync(Id);
        HydrateForm(_host);
        NotifySvc.Notify(new NotificationMessage
        {
            Severity = NotificationSeverity.Info,
            Summary  = _host.Enabled ? "Enabled" : "Disabled",
            Detail   = _host.DomainNames.FirstOrDefault() ?? "",
            Duration = 3000,
        });
    }

    private async Task ToggleMaintenance()
    {
        _host = await ProxyHostSvc.ToggleMaintenanceAsync(Id);
        HydrateForm(_host);
    }

    /// <summary>
    /// Only clears a set access list; when none is set, nothing changes.
    /// </summary>
    private void ToggleAccessList()
    {
        if (_req.AccessListId is not null) _req.AccessListId = null;
    }

    /// <summary>
    /// Certificates are loaded only when the picker is opened.
    /// </summary>
    private async Task PickCertificate() => _certOptions = await CertSvc.GetAllAsync();

    private async Task ConfirmDelete()
    {
        var ok = await DialogSvc.Confirm(
            $"Delete proxy host for {string.Join(", ", _host!.DomainNames)}?",
            "Confirm Delete",
            new ConfirmOptions { OkButtonText = "Delete", CancelButtonText = "Cancel", CloseDialogOnEsc = true });
        // Confirm returns a nullable bool, so a dialog closed with Esc deletes nothing.
        if (ok == true)
        {
            try { await ProxyHostSvc.DeleteAsync(Id); }
            catch (Exception ex)
            {
                NotifySvc.Notify(new NotificationMessage
                {
                    Severity = NotificationSeverity.Error,
                    Summary  = "Delete failed",
                    Detail   = ex.Message,
                    Duration = 3000,
                });
                // Leaves the page in place and skips the success message.
                return;
            }
            NotifySvc.Notify(new NotificationMessage
            {
                Severity = NotificationSeverity.Success,
                Summary  = "Deleted",
                Detail   = $"{_host.DomainNames.FirstOrDefault()} removed.",
                Duration = 3000,
            });
            Nav.NavigateTo("/proxy");
        }
    }

    private void HandleDomainKeyDown(KeyboardEventArgs e)
    {
        // Each of these keys commits the current text as one domain entry.
        if (e.Key is "Enter" or "," or "Tab" or " ")
            CommitDomainInput();
    }

    private void CommitDomainInput()
    {
        // Example: " Foo.COM/, " trims to "Foo.COM/,", loses the comma to become "Foo.COM/", then
        // is lowercased and slash-trimmed to "foo.com".
        var d = _domainInput.Trim().TrimEnd(',');
        var normalized = d.ToLowerInvariant().Trim('/');
        // Blank and duplicate entries are ignored, but the input box is cleared in either case.
        if (!string.IsNullOrWhiteSpace(normalized) && !_domains.Contains(normalized))
            _domains.Add(normalized);
        _domainInput = string.Empty;
    }

    /// <summary>
    /// Matches exactly, which works because stored entries are already normalized.
    /// </summary>
    private void RemoveDomain(string d) => _domains.Remove(d);

    private async Task FocusDomainInput()
    {
        // Focus errors are swallowed, so a failed focus call leaves the page as it was.
        try { await _domainInputRef.FocusAsync(); }
        catch { }
    }

    /// <summary>
    /// Any status not listed here falls through to the unknown style.
    /// </summary>
    private static string StatusDotClass(ProxyHostDto h) => h.Status switch
    {
        ProxyHostStatusDto.Online      => "sg-status-dot--online",
        ProxyHostStatusDto.Offline     => "sg-status-dot--offline",
        ProxyHostStatusDto.ExpiringSoon => "sg-status-dot--expiring",
        ProxyHostStatusDto.Expired     => "sg-status-dot--expired",
        ProxyHostStatusDto.Maintenance => "sg-status-dot--maintenance",
        _                              => "sg-status-dot--unknown",
    };

    private static string StatusLabel(ProxyHostDto h) => h.Status switch
    {
        ProxyHostStatusDto.Online      => "Online",
        ProxyHostStatusDto.Offline     => "Offline",
        ProxyHostStatusDto.ExpiringSoon => "SSL expiring soon",
        ProxyHostStatusDto.Expired     => "SSL expired",
        ProxyHostStatusDto.Maintenance => "Maintenance mode",
        _                              => "Unknown",
    };

    /// <summary>
    /// Any tier other than Development or Staging is shown as production.
    /// </summary>
    private static string TierBadgeClass(ProxyPrivacyTierDto t) => t switch
    {
        ProxyPrivacyTierDto.Development    => "sg-tier-badge--dev",
        ProxyPrivacyTierDto.Staging => "sg-tier-badge--staging",
        _                          => "sg-tier-badge--prod",
    };

    private static string TierLabel(ProxyPrivacyTierDto t) => t switch
    {
        ProxyPrivacyTierDto.Development    => "Dev",
        ProxyPrivacyTierDto.Staging => "Staging",
        _                          => "Production",
    };

    [Inject] private NotificationService NotifySvc { get; set; } = null!;
    [Inject] private DialogService DialogSvc { get; set; } = null!;
    [Inject] private NavigationManager Nav { get; set; } = null!;
    [Inject] private IProxyHostService ProxyHostSvc { get; set; } = null!;
    [Inject] private ICertificateService CertSvc { get; set; } = null!;
}
