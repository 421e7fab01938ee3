// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI, UnityEngine.EventSystems): only the
// members that src/ and example/ call. Nothing is rendered; IMGUI text prints on a Repaint event.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        /// <summary>Deactivates and detaches a GameObject, as the engine does before freeing it.</summary>
        public static void Destroy(Object obj)
        {
            GameObject gameObject = obj as GameObject;
            if (gameObject != null) { gameObject.SetActive(false); gameObject.transform.SetParent(null, false); }
        }
        public static implicit operator bool(Object exists) { return !ReferenceEquals(exists, null); }
    }

    public sealed class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool activeSelf = true;
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Attach(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform));
            foreach (Type type in components) if (!typeof(Transform).IsAssignableFrom(type)) Attach(type);
        }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public void SetActive(bool value) { activeSelf = value; }
        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components) if (component is T) return (T)component;
            return null;
        }
        /// <summary>Runs the new component's Awake, as the engine does.</summary>
        public T AddComponent<T>() where T : Component
        {
            T component = (T)Attach(typeof(T)); component.SendMessage("Awake"); return component;
        }
        private Component Attach(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type); component.gameObject = this;
            components.Add(component); return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        /// <summary>Runs this component's method of that name, private ones too, as the engine runs Update or OnGUI.</summary>
        public void SendMessage(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null) method.Invoke(this, null);
        }
    }

    public class MonoBehaviour : Component { }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        public void SetParent(Transform parent, bool worldPositionStays) { this.parent = parent; }
        /// <summary>Draw order is the renderer's, which is not here.</summary>
        public void SetAsLastSibling() { }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin, anchorMax, offsetMin, offsetMax;
        /// <summary>Only a screen-space canvas's rect is read: it has the screen's size.</summary>
        public Rect rect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
    }

    public sealed class CanvasRenderer { public bool cullTransparentMesh = true; }

    public static class Screen { public static int width = 1920, height = 1080; }

    public static class Application
    {
        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color clear { get { return new Color(0, 0, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 one { get { return new Vector2(1, 1); } }
        public float sqrMagnitude { get { return x * x + y * y; } }
        public static Vector2 operator +(Vector2 left, Vector2 right) { return new Vector2(left.x + right.x, left.y + right.y); }
        public static Vector2 operator -(Vector2 left, Vector2 right) { return new Vector2(left.x - right.x, left.y - right.y); }
        public static Vector2 operator *(float scale, Vector2 vector) { return new Vector2(scale * vector.x, scale * vector.y); }
        public static float Dot(Vector2 left, Vector2 right) { return left.x * right.x + left.y * right.y; }
        public static float Distance(Vector2 left, Vector2 right) { return (float)Math.Sqrt((left - right).sqrMagnitude); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion { public static Quaternion identity { get { return new Quaternion(); } } }

    /// <summary>Only saved, set and restored: it would place what the renderer draws.</summary>
    public struct Matrix4x4
    {
        public static Matrix4x4 identity { get { return new Matrix4x4(); } }
        public static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale) { return new Matrix4x4(); }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 size { get { return new Vector2(width, height); } }
        public bool Contains(Vector2 point) { return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height; }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.#}, {1:0.#}, {2:0.#}x{3:0.#})", x, y, width, height); }
    }

    public static class Mathf
    {
        public static float Min(float a, float b) { return Math.Min(a, b); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Ceil(float value) { return (float)Math.Ceiling(value); }
        public static float Clamp01(float value) { return Math.Max(0f, Math.Min(1f, value)); }
        public static int RoundToInt(float value) { return (int)Math.Round(value); }
    }

    public class Texture : Object { }

    public sealed class Texture2D : Texture
    {
        private readonly int width, height;
        public FilterMode filterMode;
        public TextureWrapMode wrapMode;
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
        public static readonly Texture2D whiteTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
        public void SetPixels32(Color32[] colors)
        {
            if (colors.Length != width * height) throw new ArgumentException("SetPixels32 needs width*height colors.");
        }
        /// <summary>Uploading the pixels to the graphics card is the renderer's work.</summary>
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }
    }

    public enum TextureFormat { RGBA32 }
    public enum FilterMode { Bilinear }
    public enum TextureWrapMode { Clamp }
    public enum TextAnchor { UpperLeft, MiddleCenter }
    public enum FontStyle { Normal }
    public enum EventType { MouseDown, MouseUp, KeyDown, ScrollWheel, Repaint, Used }
    public enum KeyCode { None, Return }

    public class Font : Object { }

    public sealed class GUIContent
    {
        public static readonly GUIContent none = new GUIContent("");
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public sealed class GUIStyleState { public Color textColor; }

    public sealed class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }

    public sealed class GUIStyle
    {
        public static readonly GUIStyle none = new GUIStyle();
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public FontStyle fontStyle;
        public bool wordWrap, richText;
        public RectOffset padding = new RectOffset(0, 0, 0, 0);
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();

        /// <summary>
        /// The height of the text wrapped at width, taking a glyph as half the font size wide and a
        /// line as 1.2 times its height. Rich text tags take no room.
        /// </summary>
        public float CalcHeight(GUIContent content, float width)
        {
            string text = richText ? Regex.Replace(content.text, "<[^>]*>", "") : content.text;
            int perLine = Math.Max(1, (int)((width - padding.left - padding.right) / (fontSize * 0.5f))), lines = 0;
            foreach (string line in text.Split('\n'))
            {
                int used = 0; lines++;
                foreach (string word in line.Split(' '))
                {
                    if (wordWrap && used > 0 && used + 1 + word.Length > perLine) { lines++; used = 0; }
                    used += (used > 0 ? 1 : 0) + word.Length;
                }
            }
            return lines * fontSize * 1.2f + padding.top + padding.bottom;
        }
    }

    public sealed class Event
    {
        public static Event current;
        private EventType first;
        private bool used;
        public Vector2 mousePosition;
        public int button;
        public KeyCode keyCode;
        public EventType type { get { return used ? EventType.Used : first; } set { first = value; used = false; } }
        /// <summary>Keeps the first type after Use.</summary>
        public EventType rawType { get { return first; } }
        public void Use() { used = true; }
    }

    public static class GUI
    {
        public delegate void WindowFunction(int id);
        public static int depth;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white, backgroundColor = Color.white, contentColor = Color.white;
        public static bool enabled = true;
        private static string nextControlName, focusedControl;

        public static Rect ModalWindow(int id, Rect clientRect, WindowFunction func, GUIContent content, GUIStyle style)
        {
            func(id); return clientRect;
        }
        public static void Label(Rect position, string text, GUIStyle style) { Print("Label", position, text); }
        /// <summary>
        /// True, using the event, on a mouse release inside the rect, or on Return while the button
        /// holds keyboard focus.
        /// </summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            string controlName = nextControlName; nextControlName = null;
            Print("Button", position, text);
            Event current = Event.current;
            bool clicked = current.type == EventType.MouseUp && position.Contains(current.mousePosition) ||
                current.type == EventType.KeyDown && current.keyCode == KeyCode.Return && controlName != null && controlName == focusedControl;
            if (clicked) current.Use();
            return clicked;
        }
        public static void DrawTexture(Rect position, Texture image) { }
        public static void SetNextControlName(string name) { nextControlName = name; }
        public static void FocusControl(string name) { focusedControl = name; }
        private static void Print(string control, Rect position, string text)
        {
            if (Event.current.type == EventType.Repaint) Console.WriteLine(control + " " + position + ": " + text);
        }
    }
}

namespace UnityEngine.UI
{
    public sealed class Image : MonoBehaviour
    {
        public Color color = Color.white;
        public readonly CanvasRenderer canvasRenderer = new CanvasRenderer();
    }
}

namespace UnityEngine.EventSystems
{
    public sealed class EventSystem : MonoBehaviour
    {
        public static EventSystem current;
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}
