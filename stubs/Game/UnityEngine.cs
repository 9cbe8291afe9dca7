// Stand-in for the parts of Unity's UnityEngine that the plugin calls: no engine, no rendering;
// input is what the host sets for the current frame, and drawing is written to the console.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class MonoBehaviour
    {
    }

    public static class Application
    {
        /// <summary>
        /// A writable field with a fixed path in this stub; in Unity persistentDataPath is a
        /// read-only property that the engine fills in.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
    }

    public enum KeyCode
    {
        LeftControl,
        RightControl,
        LeftShift,
        RightShift
    }

    public static class Input
    {
        public static HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        public static float scrollWheel;

        public static bool GetKey(KeyCode key)
        {
            return keysHeld.Contains(key);
        }

        public static float GetAxis(string axisName)
        {
            return axisName == "Mouse ScrollWheel" ? scrollWheel : 0f;
        }
    }

    public static class Mathf
    {
        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes in this stub, unlike Unity, which gives the current screen size.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public override string ToString()
        {
            return $"(x:{x}, y:{y}, width:{width}, height:{height})";
        }
    }

    public class RectOffset
    {
        /// <summary>
        /// The arguments are dropped in this stub, unlike Unity, which keeps them as left, right,
        /// top and bottom.
        /// </summary>
        public RectOffset(int left, int right, int top, int bottom)
        {
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public static Color white => new Color { r = 1, g = 1, b = 1, a = 1 };
        public static Color clear => new Color();
    }

    public enum TextAnchor
    {
        MiddleLeft
    }

    public class Texture2D
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixel(int x, int y, Color color)
        {
        }

        public void Apply()
        {
        }

        /// <summary>
        /// Only the size is read in this stub and no pixels are decoded, unlike Unity, which
        /// decodes the whole PNG or JPG into the texture.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            // A PNG's IHDR chunk holds the width and height as big-endian ints at bytes 16 and 20.
            if (data.Length < 24)
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class GUIStyleState
    {
        public Color textColor;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
        public RectOffset border;
        public RectOffset margin;
        public RectOffset padding;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
            border = other.border;
            margin = other.margin;
            padding = other.padding;
        }
    }

    public class GUISkin
    {
        public GUIStyle textField = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();

        /// <summary>
        /// Text the player typed into the field this frame, or null; the host sets it.
        /// </summary>
        public static string typedText;

        public static void DrawTexture(Rect position, Texture2D image)
        {
            Console.WriteLine($"draw texture {position}");
        }

        public static string TextField(Rect position, string text, GUIStyle style)
        {
            string shown = typedText ?? text;
            Console.WriteLine($"text field: {shown}");
            return shown;
        }
    }
}
