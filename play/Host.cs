/*
 * Plays the game as a text session. Start resets PlayerLoop, registers what Scenes builds and
 * loads Splash. After that, each typed line goes through Execute, which turns it into a click, a
 * pointer message, a wait or a quit, runs frames and returns the screen as text. PlayerLoop.Log
 * holds messages from commands and game handlers until Screen prints and empties it, so each
 * message shows once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The host's part that Unity would play: starts the player on the Splash scene, turns typed
    /// commands into input, runs frames and prints the screen as text.
    /// </summary>
    public static class Host
    {
        public static void Start()
        {
            // Register must come before LoadFirstScene, which finds Splash by the name Register
            // gives it.
            PlayerLoop.Reset();
            Scenes.Register();
            PlayerLoop.LoadFirstScene("Splash");
        }

        /// <summary>Runs one command and returns the screen after it.</summary>
        public static string Execute(string line)
        {
            // The line splits into at most two parts, the command and the rest. In "click  3 -1.5"
            // the rest may keep a leading space, so it is trimmed again. A blank line gives the
            // empty command, which only redraws the screen.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string command = words.Length > 0 ? words[0] : "";
            string argument = words.Length > 1 ? words[1].Trim() : "";
            switch (command)
            {
                case "click": Click(argument); break;
                case "press": Send(argument, "OnPointerDown"); break;
                case "release": Send(argument, "OnPointerUp"); break;
                case "wait": Wait(float.Parse(argument, CultureInfo.InvariantCulture)); break;
                case "quit": PlayerLoop.QuitRequested = true; break;
                case "": break;
                default: PlayerLoop.Log.Add("Unknown command: " + line.Trim()); break;
            }
            return Screen();
        }

        public static void Wait(float seconds)
        {
            // The 0.0001 margin keeps float error in the running sum from adding one extra frame.
            // Zero or negative seconds run no frame, and a quit request stops the loop early.
            for (float t = 0; t < seconds - 0.0001f && !PlayerLoop.QuitRequested; t += PlayerLoop.FrameTime)
                PlayerLoop.RunFrame();
        }

        static void Click(string target)
        {
            string[] xy = target.Split(' ');
            // Two numbers are world coordinates, turned into a screen point through the main
            // camera; anything else is taken as an object name.
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
            {
                Input.PressMouse(Camera.main.WorldToScreenPoint(new Vector3(x, y)));
            }
            else
            {
                // Find sees only active objects, so a panel that is still hidden can't be clicked.
                GameObject go = GameObject.Find(target);
                if (go == null) { PlayerLoop.Log.Add("Nothing active is named " + target); return; }
                Button button = go.GetComponent<Button>();
                Toggle toggle = go.GetComponent<Toggle>();
                Collider2D collider = go.GetComponentInChildren<Collider2D>();
                // A Button wins over a Toggle, and a Toggle over a collider; a collider is clicked
                // by a mouse press at its transform's position.
                if (button != null) Guard(() => button.onClick.Invoke());
                else if (toggle != null && toggle.interactable) Guard(() => toggle.isOn = !toggle.isOn);
                else if (collider != null) Input.PressMouse(Camera.main.WorldToScreenPoint(collider.transform.position));
                else { PlayerLoop.Log.Add(target + " takes no click"); return; }
            }
            // One frame runs so the click's effects appear in the returned screen; the early
            // returns above skip it.
            PlayerLoop.RunFrame();
        }

        static void Send(string target, string message)
        {
            GameObject go = GameObject.Find(target);
            if (go == null) { PlayerLoop.Log.Add("Nothing active is named " + target); return; }
            // Calls the method of that name, such as OnPointerDown, on each script of the object.
            go.SendMessage(message);
            PlayerLoop.RunFrame();
        }

        /// <summary>As the engine's event system does, a handler's exception is printed and play goes on.</summary>
        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { PlayerLoop.LogException(e); }
        }

        /// <summary>
        /// The scene's name, every active, non-empty Text by its path (with its world position when it
        /// is not under the Canvas), the clip of every playing AudioSource, then what was logged.
        /// </summary>
        public static string Screen()
        {
            var screen = new StringBuilder();
            screen.AppendLine("== " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + " ==");
            foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>())
                if (!string.IsNullOrEmpty(text.text))
                    screen.AppendLine(PathOf(text.transform) + ": " + text.text.Replace("\n", " | ") + WorldPosition(text.transform));
            foreach (AudioSource source in UnityEngine.Object.FindObjectsOfType<AudioSource>())
                if (source.isPlaying) screen.AppendLine("sound: " + source.clip.name);
            foreach (string logged in PlayerLoop.Log) screen.AppendLine("log: " + logged);
            // Clearing here keeps a logged line off the next screen.
            PlayerLoop.Log.Clear();
            return screen.ToString();
        }

        /// <summary>
        /// Texts under the root Canvas print no position; others print world x and y to one
        /// decimal, so Europe's LevelText, built at (-0.5, 2.4), ends with " at (-0.5, 2.4)" once a
        /// script fills it.
        /// </summary>
        static string WorldPosition(Transform t) => PathOf(t).StartsWith("Canvas/") ? ""
            : string.Format(CultureInfo.InvariantCulture, " at ({0:0.0}, {1:0.0})", t.position.x, t.position.y);

        /// <summary>
        /// The path is built root first, as in "Canvas/TradeWindow/Close/Label".
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
    }
}
