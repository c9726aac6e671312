/*
 * Lists every stored audit log entry on an authorized page, read once when the component
 * initializes and without change tracking, for the markup to render.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using SolmeRex.Panel.Core.Entities;
using SolmeRex.Panel.Infrastructure.Data;

namespace SolmeRex.Panel.Components.Pages;

[Authorize]
[Route("/proxy/activity")]
public partial class ActivityLog : ComponentBase
{
    private List<AuditLog> _logs = new();
    private bool _loading = true;

    protected override async Task OnInitializedAsync()
    {
        // Id breaks timestamp ties so entries logged at the same instant keep a stable order.
        try { _logs = await Db.AuditLogs.AsNoTracking().OrderByDescending(l => l.Timestamp).ThenByDescending(l => l.Id).ToListAsync(); }
        finally { _loading = false; }
    }

    [Inject] private SolmeRexDbContext Db { get; set; } = null!;
}
