// The start: does the host's part. Builds the tutorial scene, feeds the keyboard and mouse from an
// input script on standard input, runs the frames and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class Host
{
    public const float Step = 1f / 60;

    /// <summary>The project's input settings: each token of the input script and what it holds.</summary>
    static readonly Dictionary<string, Action<float>> Bindings = new Dictionary<string, Action<float>>
    {
        ["W"] = v => Input.axes["Vertical"] = v,
        ["S"] = v => Input.axes["Vertical"] = -v,
        ["D"] = v => Input.axes["Horizontal"] = v,
        ["A"] = v => Input.axes["Horizontal"] = -v,
        ["MouseX"] = v => Input.axes["Mouse X"] = v,
        ["MouseY"] = v => Input.axes["Mouse Y"] = v,
        ["Space"] = v => Input.buttons.Add("Jump"),
        ["LeftShift"] = v => Input.buttons.Add("Fire3"),
        ["Q"] = v => Input.buttons.Add("sleft"),
        ["E"] = v => Input.buttons.Add("sright"),
        ["R"] = v => Input.keys.Add(KeyCode.R),
        ["Escape"] = v => Input.keys.Add(KeyCode.Escape),
        ["Mouse0"] = v => Input.mouseButtons.Add(0),
        ["Mouse1"] = v => Input.mouseButtons.Add(1),
    };

    public readonly TutorialScene scene;

    public Host()
    {
        Engine.Clear();
        UnityEngine.Random.InitState(1);
        scene = new TutorialScene();
    }

    /// <summary>
    /// One line of the input script: "frames token...", "click Method" or "focus on|off".
    /// False for a blank line or a comment.
    /// </summary>
    public bool Play(string line)
    {
        var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return false;
        if (words[0] == "click") Click(words.ElementAtOrDefault(1));
        else if (words[0] == "focus") Engine.Focus(words.ElementAtOrDefault(1) == "on");
        else
        {
            Input.Release();
            foreach (var token in words.Skip(1))
            {
                var parts = token.Split('=');
                if (Bindings.TryGetValue(parts[0], out var hold)) hold(parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1);
                else Console.WriteLine("no input is bound to " + token);
            }
            for (int i = int.Parse(words[0]); i > 0 && !Application.quitRequested; i--) Engine.Frame(Step);
        }
        return true;
    }

    /// <summary>A button on the UI: it calls the player's script method of that name.</summary>
    void Click(string method)
    {
        foreach (var script in scene.playerScripts)
        {
            var button = script.GetType().GetMethod(method ?? "", Type.EmptyTypes);
            if (button == null) continue;
            button.Invoke(script, null);
            return;
        }
        Console.WriteLine("no button calls " + (method ?? "nothing"));
    }

    /// <summary>What the screen shows.</summary>
    public string Status()
    {
        var s = scene;
        var on = new List<string>();
        if (s.hitInd.activeSelf) on.Add("hit");
        if (s.shieldHit.activeSelf) on.Add("shield hit");
        if (s.killText.enabled) on.Add("kill");
        if (s.damagedInd.activeSelf) on.Add("damage");
        var h = s.shieldHand;
        string shield = !h.hasShield ? "none" : h.shieldoutf ? "front" : h.shieldoutl ? "left" : h.shieldoutr ? "right" : "back";
        return string.Format(CultureInfo.InvariantCulture,
            "[{0:F2}s] pos {1} facing {2:F0} | health {3} shield {4} ammo {5} charges {6}{7} | on: {8} | menu {9} | cursor {10} | shield {11} | flag {12} | door {13} | fov {14:F0}",
            Time.time, s.player.transform.position, s.player.transform.rotation.eulerAngles.y,
            s.healthText.text, s.shieldText.text, s.ammoText.text, s.chargeText.text,
            s.tutText.enabled ? " | \"" + s.tutText.text + "\"" : "",
            on.Count > 0 ? string.Join(", ", on) : "-", s.optionsMenu.activeSelf ? "open" : "closed",
            Cursor.lockState, shield, s.flagInHand.activeSelf ? "in hand" : "-",
            s.door.GetBool("isOpen") ? "open" : "closed", s.nick.playerCam.fieldOfView);
    }

    public static void Main()
    {
        var host = new Host();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (!host.Play(line)) continue;
            Console.WriteLine(host.Status());
            if (Application.quitRequested)
            {
                Console.WriteLine("quit");
                return;
            }
        }
    }
}
