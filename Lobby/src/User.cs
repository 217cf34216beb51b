using System.Collections.Generic;
using Engine;

/// <summary>
/// The player's balances, level and the machine bundles last sent to the game.
/// </summary>
public class User
{
    public User()
    {
        Resources = new List<Resource>();
        Level = new Level();
        LastBundleConfig = new BundleConfig();
    }

    public List<Resource> Resources { get; private set; }

    public Level Level { get; set; }

    public BundleConfig LastBundleConfig { get; set; }

    public int Credits
    {
        get { return (int)GetResource("Credits").Count; }
        set { GetResource("Credits").Count = value; }
    }

    /// <summary>
    /// The user's resource of that name, made at zero if the user has none yet.
    /// </summary>
    public Resource GetResource(string name)
    {
        Resource resource = Resources.Find(r => r.Name == name);
        if(resource == null)
        {
            resource = new Resource() { Name = name };
            Resources.Add(resource);
        }
        return resource;
    }

    public void UpdateResource(Resource resource)
    {
        GetResource(resource.Name).Count += resource.Count;
    }

    public void UpdateResources(List<Resource> resources)
    {
        foreach(Resource resource in resources)
        {
            UpdateResource(resource);
        }
    }

    public void AddVIPPoints(int points, string source)
    {
        GetResource("VIPPoints").Count += points;
        StatsManager.Instance.AppendHeartbeatStatsData("VIPPoints", source, points);
    }
}

public class Level
{
    public int LevelNum { get; set; }
}
