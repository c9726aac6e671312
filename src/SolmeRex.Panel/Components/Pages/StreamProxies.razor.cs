/*
 * Loads every stream proxy once on initialization, read-only and ordered by incoming port, for an
 * authorized page's markup.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using SolmeRex.Panel.Core.Entities;
using SolmeRex.Panel.Infrastructure.Data;

namespace SolmeRex.Panel.Components.Pages;

[Authorize]
[Route("/proxy/streams")]
public partial class StreamProxies : ComponentBase
{
    private List<StreamProxy> _streams = new();
    private bool _loading = true;

    protected override async Task OnInitializedAsync()
    {
        // The finally block clears _loading even when the query throws, so it never stays true
        // after a failed load.
        try { _streams = await Db.StreamProxies.AsNoTracking().OrderBy(s => s.IncomingPort).ToListAsync(); }
        finally { _loading = false; }
    }

    [Inject] private SolmeRexDbContext Db { get; set; } = null!;
}
