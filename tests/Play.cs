using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in holds one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the start's scene and plays input lines on it, as the start does.</summary>
static class Play
{
    static Play() => Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:8089");

    public static Host New() => new Host();

    public static Host Deployed(string shield = "SelectShieldSpeed", string gun = "SelectLmg")
    {
        var host = new Host();
        host.scene.turret.enabled = false;
        // 121 frames: past the 2 s of spawn immunity.
        host.Lines("click TeamSelectedCanDeploy", "300", "click " + gun, "click " + shield, "click DeployButtonPress", "121");
        return host;
    }

    public static void Lines(this Host host, params string[] lines)
    {
        foreach (var line in lines) host.Play(line);
    }

    public static void Teleport(this Host host, float x, float y, float z)
    {
        host.scene.player.transform.position = new Vector3(x, y, z);
        host.Play("1");
    }

    public static string Tutorial => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "tutorial.txt"));
}
