// Stand-in for Jotunn, the mod library (Jotunn, Jotunn.Managers, Jotunn.Utils): only the members that
// src/ and example/ call.
using System;
using UnityEngine;

namespace Jotunn
{
    public static class Main { public const string ModGuid = "com.jotunn.jotunn"; }
}

namespace Jotunn.Managers
{
    public sealed class GUIManager
    {
        public static readonly GUIManager Instance = new GUIManager();
        public static GameObject CustomGUIFront { get; private set; }
        public static event Action OnCustomGUIAvailable;
        /// <summary>Blank fonts: glyphs are the renderer's.</summary>
        public readonly Font AveriaSerif = new Font(), AveriaSerifBold = new Font();

        /// <summary>
        /// What Jotunn does when a scene with a menu loads: builds the front canvas, a screen-sized
        /// RectTransform, and raises OnCustomGUIAvailable.
        /// </summary>
        public static void CreateCustomGUI()
        {
            CustomGUIFront = new GameObject("CustomGUIFront", typeof(RectTransform));
            if (OnCustomGUIAvailable != null) OnCustomGUIAvailable();
        }
    }
}

namespace Jotunn.Utils
{
    public enum CompatibilityLevel { NotEnforced }
    public enum VersionStrictness { None }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class NetworkCompatibilityAttribute : Attribute
    {
        public NetworkCompatibilityAttribute(CompatibilityLevel enforceModOnClients, VersionStrictness enforceSameVersion) { }
    }
}
