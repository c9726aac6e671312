/*
 * Brings a PostgreSQL database in line with the EF model at startup. UpdateAsync first lets EF
 * create the whole schema when the database is absent, then adds a fixed set of columns to
 * existing tables if they are not yet there. Each column is checked and added inside an anonymous
 * DO block, so running this repeatedly leaves an up-to-date database unchanged.
 */
using System;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using SolmeRex.Panel.Core.Entities;

namespace SolmeRex.Panel.Infrastructure.Data;

public sealed class DatabaseSchemaUpdater
{
    private readonly SolmeRexDbContext _db;
    private readonly ILogger<DatabaseSchemaUpdater> _logger;

    public DatabaseSchemaUpdater(SolmeRexDbContext db, ILogger<DatabaseSchemaUpdater> logger)
    {
        _db = db;
        _logger = logger;
    }

    public async Task UpdateAsync()
    {
        _logger.LogInformation("Checking SolmeRex schema...");
        // EnsureCreatedAsync does nothing on an existing database, so columns added to the model
        // later reach older databases only through the next step; it runs first so the tables
        // exist.
        await _db.Database.EnsureCreatedAsync();
        await AddMissingColumnsAsync();
        _logger.LogInformation("Schema check complete.");
    }

    private async Task AddMissingColumnsAsync()
    {
        // Every name here is lowercase, so the lowercased lookup and the quoted name in ALTER
        // TABLE agree; each DEFAULT fills existing rows when a NOT NULL column is added.
        await EnsureColumnAsync("ProxyHosts", "privacy_tier",        "INTEGER NOT NULL DEFAULT 2");
        await EnsureColumnAsync("ProxyHosts", "rate_limit_enabled",          "BOOLEAN NOT NULL DEFAULT FALSE");
        await EnsureColumnAsync("ProxyHosts", "maintenance_mode_enabled",    "BOOLEAN NOT NULL DEFAULT FALSE");
        await EnsureColumnAsync("EdgeNodes",  "cpu_percent",                 "DOUBLE PRECISION");
        await EnsureColumnAsync("EdgeNodes",  "memory_percent",              "DOUBLE PRECISION");
        await EnsureColumnAsync("EdgeNodes",  "edge_version",               "TEXT");
        await EnsureColumnAsync("AuditLogs",  "actor_user_id",              "UUID");
        await EnsureColumnAsync("AuditLogs",  "actor_email",                "TEXT");
    }

    private async Task EnsureColumnAsync(string table, string column, string columnDef)
    {
        // The existence check and the ALTER run as one server-side statement, so only a missing
        // column is added.
        var rows = await _db.Database.ExecuteSqlRawAsync(
            $"""
            DO $$
            BEGIN
                IF NOT EXISTS (
                    SELECT 1 FROM information_schema.columns
                    WHERE table_name = '{table}' AND column_name = '{column.ToLower()}'
                ) THEN
                    ALTER TABLE "{table}" ADD COLUMN "{column}" {columnDef};
                END IF;
            END $$;
            """);

        if (rows >= 0)
            _logger.LogDebug("Column {Table}.{Column} ensured.", table, column);
    }
}
