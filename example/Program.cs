using System;
using System.IO;
using BepInEx;
using FehuServerNotice;
using Jotunn.Managers;
using UnityEngine;

/// <summary>
/// Does the host's part of one start, as BepInEx, Jotunn, the engine and a player would:
/// Program config-folder [host:port ...]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        Paths.ConfigPath = Path.GetFullPath(args[0]);
        FehuServerNoticePlugin plugin = new GameObject("BepInEx_Manager").AddComponent<FehuServerNoticePlugin>();
        GUIManager.CreateCustomGUI();
        plugin.SendMessage("Update");
        Event.current = new Event { type = EventType.Repaint };
        plugin.SendMessage("OnGUI");
        Event.current = new Event { type = EventType.KeyDown, keyCode = KeyCode.Return };
        plugin.SendMessage("OnGUI");
        for (int index = 1; index < args.Length; index++)
        {
            string host; int port;
            if (EndpointMatcher.TryParse(args[index], out host, out port)) ZNet.SetServerHost(host, port);
            else Console.WriteLine("Not a host:port: " + args[index]);
        }
        plugin.SendMessage("OnDestroy");
    }
}
