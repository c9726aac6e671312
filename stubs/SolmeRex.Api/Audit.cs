// Part of the SolmeRex API stand-in: records each change it makes as an AuditLog row.
using SolmeRex.Panel.Core.Entities;
using SolmeRex.Panel.Infrastructure.Data;

namespace SolmeRex.Api;

internal static class Audit
{
    public static void Record(this SolmeRexDbContext db, string entityType, int entityId, string? entityName, string action) =>
        db.AuditLogs.Add(new AuditLog
        {
            NodeId = Environment.MachineName,
            EventType = "ConfigurationChange",
            EntityType = entityType,
            EntityId = entityId,
            EntityName = entityName,
            Action = action,
        });
}
