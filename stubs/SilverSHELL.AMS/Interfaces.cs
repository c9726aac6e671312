// Stand-in for the SilverSHELL platform's module contract (SilverSHELL.AMS.Interfaces), which is not
// on NuGet. Written from its one caller here, SolmeRexPanelModule: the members it implements, no more.
using SilverSHELL.AMS.Models;

namespace SilverSHELL.AMS.Interfaces;

/// <summary>A module the SilverSHELL host loads: its identity, its menu entries and its service registrations.</summary>
public interface IAppModule
{
    string Name { get; set; }
    string Icon { get; set; }
    Version Version { get; }
    string Description { get; }
    List<string> Dependencies { get; }
    bool IsPlatformAdminOnly { get; }
    bool Enabled { get; set; }
    List<ModuleEndPoint> EndPoints { get; }
    List<ModuleWidget> Widgets { get; }
    IModuleSearchProvider? SearchProvider { get; }
    IModuleTest? Tests { get; }
    Task InitializeAsync(ModuleContext context);
    Task DisposeAsync();
}

/// <summary>A module's contribution to the host's search; SolmeRex offers none.</summary>
public interface IModuleSearchProvider;

/// <summary>A module's self-tests run by the host; SolmeRex offers none.</summary>
public interface IModuleTest;
