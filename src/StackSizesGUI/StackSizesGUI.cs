/*
 * Draws the stack-size box: an embedded background image with a transparent text field on top,
 * placed 200 pixels right of the screen's center. stackSizeLimit is the one shared value: the
 * maxStackSize postfix fills it, the text field edits it on each OnGUI pass, and the scroll
 * handler parses and rewrites it. Init must load the image before DrawGUI can draw anything.
 */
using BepInEx.Logging;
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace StackSizesGUI
{
    public static class StackSizesGUI
    {
        public static string stackSizeLimit = "";
        public static Texture2D backgroundImage;
        private static Texture2D textFieldBackground;

        public static float xOffset => 200f;
        public static float yPos => Screen.height / 2f;

        /// <summary>
        /// Example: on a 1920x1080 screen with a 300x100 image, xPos is 1160 and yPos is 540, so
        /// the box's rect starts at (1010, 490).
        /// </summary>
        public static float xPos => (Screen.width / 2f) + xOffset;

        public static void Init()
        {
            // The string is the embedded resource's manifest name; if no resource has it,
            // backgroundImage stays null and DrawGUI only logs an error on each call.
            LoadImage("StackSizes.Image.StackSizeBox.png", ref backgroundImage);
        }

        public static void DrawGUI()
        {
            // Custom GUIStyle for TextField
            GUIStyle textFieldStyle = new GUIStyle(GUI.skin.textField)
            {
                fontSize = 16,
                alignment = TextAnchor.MiddleLeft,
                normal = { textColor = Color.white, background = textFieldBackground ??= CreateTransparentTexture() },
                border = new RectOffset(0, 0, 0, 0),
                margin = new RectOffset(0, 0, 0, 0),
                padding = new RectOffset(5, 5, 14, 3)
            };

            if (backgroundImage == null)
            {
                Debug.LogError("Background image not loaded.");
                return;
            }

            // Calculate GUI position
            Rect rect = new Rect(
                xPos - backgroundImage.width / 2,
                yPos - backgroundImage.height / 2,
                backgroundImage.width,
                backgroundImage.height
            );

            GUI.DrawTexture(rect, backgroundImage);

            // Modify the TextField position and size
            Rect textRect = new Rect(
                rect.x + 10,
                rect.y + rect.height / 2 - 15,
                rect.width - 20,
                50
            );

            // The text field sits 10 px in from each side and starts 15 px above the box's middle,
            // with a fixed height of 50 whatever the image height is.
            stackSizeLimit = GUI.TextField(textRect, stackSizeLimit, textFieldStyle);
        }

        // Helper method to load images from embedded resources
        private static void LoadImage(string path, ref Texture2D output)
        {
            var assembly = Assembly.GetExecutingAssembly();
            using (var stream = assembly.GetManifestResourceStream(path))
            {
                if (stream == null)
                {
                    Debug.LogError($"Could not find image with path '{path}'");
                    return;
                }

                using (var ms = new System.IO.MemoryStream())
                {
                    stream.CopyTo(ms);
                    byte[] imageData = ms.ToArray();

                    // LoadImage resizes the texture from 2x2 to the image's real size.
                    output = new Texture2D(2, 2); // Create a placeholder texture
                    output.LoadImage(imageData); // Load the image into the texture
                }
            }
        }

        private static Texture2D CreateTransparentTexture()
        {
            Texture2D transparentTexture = new Texture2D(1, 1);
            transparentTexture.SetPixel(0, 0, Color.clear);
            // Apply uploads the clear pixel; DrawGUI creates this texture only once and reuses it
            // through ??=.
            transparentTexture.Apply();
            return transparentTexture;
        }


    }
}
