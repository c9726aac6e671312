/*
 * Checks the stream, edge cluster and activity list pages against rows written straight into the
 * shared database. Each test empties its table, renders the page to see the empty state, then adds
 * rows and renders again to read them.
 */
using Bunit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using SolmeRex.Panel.Components.Pages;
using SolmeRex.Panel.Core.Entities;
using SolmeRex.Panel.Infrastructure.Data;

namespace SolmeRex.Panel.Tests;

/// <summary>The read-only Streams, Edge Cluster and Activity pages, on rows in the database.</summary>
[Collection("api")]
public class ListPageTests(ApiFixture api) : PageTestContext(api)
{
    /// <summary>
    /// Deletes every row of T in one bulk statement without loading any entities. It returns the
    /// context so the test can add its own rows through it.
    /// </summary>
    private async Task<SolmeRexDbContext> EmptyTable<T>() where T : class
    {
        var db = Api.Services.CreateScope().ServiceProvider.GetRequiredService<SolmeRexDbContext>();
        await db.Set<T>().ExecuteDeleteAsync();
        return db;
    }

    [Fact]
    public async Task Streams_lists_stream_proxies_or_its_empty_state()
    {
        var db = await EmptyTable<StreamProxy>();
        Assert.Contains("No streams yet", RenderLoaded<StreamProxies>().Markup);

        db.StreamProxies.Add(new StreamProxy { IncomingPort = 2222, ForwardingHost = "10.0.0.9", ForwardingPort = 22, Protocol = "udp", Enabled = false });
        await db.SaveChangesAsync();
        var row = Assert.Single(RenderLoaded<StreamProxies>().FindAll(".rz-data-row")).TextContent;
        Assert.Contains("2222", row);
        Assert.Contains("10.0.0.9:22", row);
        Assert.Contains("udp", row);
        Assert.Contains("Disabled", row);
    }

    [Fact]
    public async Task Edge_cluster_lists_nodes_or_its_empty_state()
    {
        var db = await EmptyTable<EdgeNode>();
        Assert.Contains("No edge nodes yet", RenderLoaded<EdgeCluster>().Markup);

        db.EdgeNodes.AddRange(
            new EdgeNode { Name = "edge-b", IpAddress = "127.0.0.3", Status = EdgeNodeStatus.Offline },
            new EdgeNode { Name = "edge-a", IpAddress = "127.0.0.2", ApiPort = 5003, Status = EdgeNodeStatus.Online, IsLeader = true,
                           LastHeartbeatAt = DateTime.UtcNow, CpuPercent = 12.4, MemoryPercent = 40, EdgeVersion = "1.4.2" });
        await db.SaveChangesAsync();
        // edge-a is added second yet must be rows[0], so the page orders nodes rather than keeping
        // insertion order. Its 12.4 CPU shows as 12%.
        var rows = RenderLoaded<EdgeCluster>().FindAll(".rz-data-row").Select(r => r.TextContent).ToList();
        Assert.Equal(2, rows.Count);
        foreach (var part in new[] { "edge-a", "Leader", "127.0.0.2:5003", "Online", "12%", "40%", "1.4.2" })
            Assert.Contains(part, rows[0]);
        // edge-b has no LastHeartbeatAt, which the page shows as never.
        Assert.Contains("never", rows[1]);
    }

    [Fact]
    public async Task Activity_lists_the_api_changes_newest_first_or_its_empty_state()
    {
        await EmptyTable<AuditLog>();
        Assert.Contains("No activity yet", RenderLoaded<ActivityLog>().Markup);

        var host = await Api.NewHost("activity.test");
        // Creating and then toggling an enabled host leaves two audit rows, and newest-first order
        // puts Disable above Create.
        await Hosts.ToggleEnabledAsync(host.Id);
        var rows = RenderLoaded<ActivityLog>().FindAll(".rz-data-row").Select(r => r.TextContent).ToList();
        Assert.Equal(2, rows.Count);
        Assert.Contains("Disable", rows[0]);
        Assert.Contains("Create", rows[1]);
        Assert.Contains("activity.test", rows[1]);
    }
}
