// Stand-in for the SilverSHELL platform's module models (SilverSHELL.AMS.Models), which are not
// on NuGet. Written from their one caller here, SolmeRexPanelModule: the members it uses, no more.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace SilverSHELL.AMS.Models;

/// <summary>A navigation entry the host shows for a module.</summary>
public class ModuleEndPoint
{
    public string Text { get; set; } = string.Empty;
    public string Icon { get; set; } = string.Empty;
    public string Path { get; set; } = string.Empty;
    public string Roles { get; set; } = string.Empty;
}

/// <summary>A dashboard widget a module offers; SolmeRex offers none.</summary>
public class ModuleWidget;

/// <summary>What the host hands a module at start: its configuration and the services to register into.</summary>
public class ModuleContext
{
    public required IConfiguration Configuration { get; init; }
    public required IServiceCollection ModuleServices { get; init; }
}
