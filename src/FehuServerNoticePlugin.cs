using System;
using System.IO;
using BepInEx;
using BepInEx.Configuration;
using BepInEx.Logging;
using HarmonyLib;
using Jotunn.Managers;
using Jotunn.Utils;
using UnityEngine;

namespace FehuServerNotice
{
    /// <summary>
    /// The start class that BepInEx loads: shows the notice on the main menu and limits server joins
    /// to ApprovedEndpoints.
    /// </summary>
    [BepInPlugin(ModGuid, "Fehu Server Notice", "1.0.0")]
    [BepInDependency(Jotunn.Main.ModGuid)]
    [NetworkCompatibility(CompatibilityLevel.NotEnforced, VersionStrictness.None)]
    public sealed class FehuServerNoticePlugin : BaseUnityPlugin
    {
        public const string ModGuid = "FehuServerNotice";
        // Static, because the Harmony prefix on the join call reads them.
        private static ConfigEntry<string> approvedEndpoints;
        private static ManualLogSource log;
        private ConfigEntry<bool> noticeEnabled, showOnFirstRun, showEveryStart;
        private ConfigEntry<int> noticeVersion, reminderDays;
        private ConfigEntry<float> uiScale;
        private ConfigEntry<string> joinUrl;
        private NoticeStateStore store;
        private NoticeView view;
        private Harmony harmony;
        private bool menuSeen;
        private int shownWidth, shownHeight;
        private float shownScale;

        private void Awake()
        {
            noticeEnabled = Config.Bind("Notice", "Enabled", true, "Shows the multiplayer notice on the main menu.");
            showOnFirstRun = Config.Bind("Notice", "ShowOnFirstRun", true, "Shows the notice when it has never been acknowledged.");
            showEveryStart = Config.Bind("Notice", "ShowEveryStart", false, "Shows the notice at every start, whatever was acknowledged.");
            noticeVersion = Config.Bind("Notice", "NoticeVersion", 1, "Raise it to show the notice again to everyone who acknowledged an older one.");
            reminderDays = Config.Bind("Notice", "ReminderDays", 7, "Days after an acknowledgement until the notice shows again (at least 1).");
            uiScale = Config.Bind("Notice", "UiScale", 1.0f, "Largest scale of the notice; it shrinks to fit the screen.");
            approvedEndpoints = Config.Bind("Servers", "ApprovedEndpoints", "", "Semicolon-separated host:port list of the servers that may be joined.");
            joinUrl = Config.Bind("Servers", "JoinUrl", "", "https link handed to the notice for joining the community.");
            log = Logger;
            store = new NoticeStateStore(Path.Combine(Paths.ConfigPath, ModGuid + ".state.json"));
            GUIManager.OnCustomGUIAvailable += ShowOnMainMenu;
            harmony = new Harmony(ModGuid);
            harmony.Patch(AccessTools.Method(typeof(ZNet), "SetServerHost"), new HarmonyMethod(typeof(FehuServerNoticePlugin), "JoinPrefix"));
        }

        /// <summary>Only the first canvas of a start is the main menu; later scenes show nothing.</summary>
        private void ShowOnMainMenu()
        {
            if (menuSeen) return;
            menuSeen = true;
            if (!NoticePolicy.ShouldShow(noticeEnabled.Value, showOnFirstRun.Value, noticeVersion.Value, reminderDays.Value,
                store.Load(Logger.LogWarning), DateTimeOffset.UtcNow, showEveryStart.Value)) return;
            NoticeDocument document = NoticeContentFile.LoadOrCreate(Path.Combine(Paths.ConfigPath, ModGuid + ".notice.json"), Logger.LogWarning);
            string url; EndpointMatcher.TryGetSafeJoinUrl(joinUrl.Value, out url);
            shownWidth = Screen.width; shownHeight = Screen.height; shownScale = uiScale.Value;
            view = new NoticeView();
            view.Show(Acknowledge, url, Application.OpenURL, shownScale, document);
        }

        private void Acknowledge()
        {
            store.Save(NoticeState.Displayed(noticeVersion.Value, DateTimeOffset.UtcNow));
            CloseNotice();
        }

        private void CloseNotice() { if (view != null) view.Close(); view = null; }

        private void Update()
        {
            if (view == null || (Screen.width == shownWidth && Screen.height == shownHeight && uiScale.Value == shownScale)) return;
            shownWidth = Screen.width; shownHeight = Screen.height; shownScale = uiScale.Value;
            view.Resize(shownScale);
        }

        private void OnGUI() { if (view != null) view.Draw(); }

        private void OnDestroy()
        {
            CloseNotice();
            GUIManager.OnCustomGUIAvailable -= ShowOnMainMenu;
            harmony.UnpatchAll(ModGuid);
        }

        /// <summary>Skips the game's join call for a server that is not in ApprovedEndpoints.</summary>
        private static bool JoinPrefix(string host, int port)
        {
            if (EndpointMatcher.IsApproved(host, port, approvedEndpoints.Value)) return true;
            log.LogWarning("Join refused: " + host + ":" + port + " is not in ApprovedEndpoints.");
            return false;
        }
    }
}
