/*
 * Loads every edge node once on initialization for an authorized page, read-only, into a list the
 * markup renders.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using SolmeRex.Panel.Core.Entities;
using SolmeRex.Panel.Infrastructure.Data;

namespace SolmeRex.Panel.Components.Pages;

[Authorize]
[Route("/proxy/cluster")]
public partial class EdgeCluster : ComponentBase
{
    private List<EdgeNode> _nodes = new();
    private bool _loading = true;

    protected override async Task OnInitializedAsync()
    {
        // Descending on a bool puts the leader (true) first, then the rest by name; finally clears
        // the loading flag even if the query throws.
        try { _nodes = await Db.EdgeNodes.AsNoTracking().OrderByDescending(n => n.IsLeader).ThenBy(n => n.Name).ToListAsync(); }
        finally { _loading = false; }
    }

    [Inject] private SolmeRexDbContext Db { get; set; } = null!;
}
