using System.Collections.Generic;

/// <summary>
/// A machine's bundle and how it is loaded.
/// </summary>
public class BundleDescription
{
    public string Name { get; set; }

    public string LoadType { get; set; }
}

/// <summary>
/// The machine bundles sent to the game.
/// </summary>
public class BundleConfig
{
    public List<BundleDescription> Bundles { get; set; } = new List<BundleDescription>();
}
