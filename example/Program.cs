/*
 * Drives the game from standard input: each line is split into words and handed to Run, which
 * clicks or slides UI widgets, holds keys, sets tilt, waits, fires trigger messages or prints the
 * state. Time only moves through Time.Frame in fixed steps, so nothing changes between commands
 * unless a command waits. Commands share Scene.ui, Scene.player, Input and GameData. A malformed
 * command is reported and the loop goes on.
 */
using System;
using System.Globalization;
using System.Linq;
using FluffyUnderware.Curvy.Controllers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Plays the engine's part for the game: loads the scene, then runs one command a line from
    /// standard input, with frames at a fixed step.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Wait turns seconds into whole frames of this length, so 1 second runs 50 frames and 0.1
        /// runs 5.
        /// </summary>
        public const float step = 0.02f;

        public static void Main()
        {
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Scene.Load();
            // One frame runs after loading, so the scene has ticked once before the first command
            // is read.
            Time.Frame(step);
            string line;
            // Reading stops at end of input or at a line that trims to "quit".
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                try
                {
                    Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                }
                catch (Exception e) when (e is CommandException || e is FormatException || e is IndexOutOfRangeException)
                {
                    Console.WriteLine("wrong command: " + line + (e is CommandException ? " (" + e.Message + ")" : ""));
                }
            }
            PlayerPrefs.Save();
        }

        public static void Wait(float seconds)
        {
            // Math.Round may round down, so 0.005 seconds gives zero frames. A negative time runs
            // none.
            for (int i = (int)Math.Round(seconds / step); i > 0; i--)
            {
                Time.Frame(step);
            }
        }

        private static void Run(string[] words)
        {
            // A blank line has no words, so it falls to default and is reported as unknown.
            switch (words.Length > 0 ? words[0] : "")
            {
                case "click":
                    Widget<Button>(words[1]).onClick.Invoke();
                    break;
                case "toggle":
                    Widget<Toggle>(words[1]).isOn = words[2] == "on" ? true : words[2] == "off" ? false : throw new CommandException("on or off");
                    break;
                case "slide":
                    Widget<Slider>(words[1]).value = Number(words[2]);
                    break;
                case "press":
                    Widget<EventTrigger>(words[1]).OnPointerEnter(new PointerEventData());
                    break;
                case "release":
                    // Passing false skips the shown and overlay checks, so a press can still be
                    // ended after its widget is hidden or the screen is changing.
                    Widget<EventTrigger>(words[1], false).OnPointerExit(new PointerEventData());
                    break;
                case "key":
                    // Only A and D are accepted. The key stays in Input.keys just for the frames
                    // Wait runs, then it is removed.
                    KeyCode key = words[1] == "A" ? KeyCode.A : words[1] == "D" ? KeyCode.D : throw new CommandException("A or D");
                    Input.keys.Add(key);
                    Wait(Number(words[2]));
                    Input.keys.Remove(key);
                    break;
                case "tilt":
                    // Only x is set, and the value stays until the next tilt.
                    Input.acceleration = new Vector3(Number(words[1]), 0, 0);
                    break;
                case "wait":
                    Wait(Number(words[1]));
                    break;
                case "hit":
                    Hit();
                    break;
                case "gate":
                    BoxCollider gate = Gate();
                    // A missing or disabled gate is refused rather than sending a null or inactive
                    // collider.
                    if (gate == null || !gate.enabled)
                    {
                        throw new CommandException("no gate on the track");
                    }
                    Scene.player.SendMessage("OnTriggerEnter", gate);
                    break;
                case "show":
                    Show();
                    break;
                default:
                    throw new CommandException("unknown");
            }
        }

        private static float Number(string word)
        {
            // The invariant culture makes "0.5" parse the same under every system locale.
            return float.Parse(word, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A widget under the UIManager object, which a pointer reaches only while it is shown and
        /// the blackImage overlay does not catch it.
        /// </summary>
        private static T Widget<T>(string path, bool reach = true) where T : Component
        {
            // The path is relative to Scene.ui. Existence is checked first, so a missing widget is
            // reported even when reach is false.
            Transform found = Scene.ui.Find(path);
            T widget = found?.GetComponent<T>() ?? throw new CommandException("no " + typeof(T).Name + " at " + path);
            if (reach && !found.gameObject.activeInHierarchy)
            {
                throw new CommandException(path + " is not shown");
            }
            // A blackImage that takes raycasts means a transition is running, so no widget can be
            // reached.
            if (reach && Scene.ui.Find("blackImage").GetComponent<Image>().raycastTarget)
            {
                throw new CommandException("input is blocked while the screen changes");
            }
            return widget;
        }

        /// <summary>
        /// The player's trigger meets the nearest active obstacle ahead on its track.
        /// </summary>
        private static void Hit()
        {
            SplineController player = Scene.player.GetComponent<SplineController>();
            // An obstacle level with the player counts as ahead because of >=. On a tie, the
            // stable OrderBy keeps the first one found.
            SplineController next = Obstacles(player).Where(o => o.RelativePosition >= player.RelativePosition)
                .OrderBy(o => o.RelativePosition).FirstOrDefault() ?? throw new CommandException("no obstacle ahead");
            // The message carries the collider on the obstacle's "Root" child, as a real contact
            // would.
            Scene.player.SendMessage("OnTriggerEnter", next.transform.Find("Root").GetComponent<Collider>());
        }

        private static SplineController[] Obstacles(SplineController player)
        {
            // Only obstacles on the player's own spline count, so other tracks never count as
            // ahead.
            return UnityEngine.Object.FindObjectsOfType<Obstacle>().Select(o => o.GetComponent<SplineController>())
                .Where(o => o.Spline == player.Spline).ToArray();
        }

        private static BoxCollider Gate()
        {
            // The gate is the object tagged "Over". Null means there is none.
            return GameObject.FindGameObjectWithTag("Over")?.GetComponent<BoxCollider>();
        }

        private static void Show()
        {
            SplineController player = Scene.player.GetComponent<SplineController>();
            Transform track = player.Spline.transform.parent;
            BoxCollider gate = Gate();
            // A panel is listed when its own activeSelf is set, even if a parent hides it.
            Console.WriteLine("panels: " + string.Join(", ", Scene.Panels.Where(p => Scene.ui.Find(p).gameObject.activeSelf)));
            foreach (string text in new[] { "CurrLevel", "StartPanel/BestDistanceText", "NewDistanceText" })
            {
                // The label starts after the first '/'. With no '/', IndexOf gives -1, so the
                // whole path is shown, as "CurrLevel".
                Console.WriteLine(text.Substring(text.IndexOf('/') + 1) + ": " + Scene.ui.Find(text).GetComponent<Text>().text);
            }
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "player: {0}/{1}, position {2:0.000}, speed {3:0.0}, roll {4:0.0}",
                track.parent.name, track.name, player.RelativePosition, player.Speed, Scene.player.transform.Find("CamereRoot").eulerAngles.z));
            Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "progress {0:0.000}, badges {1}, multiplier {2}",
                Scene.ui.Find("GamePanel/LevelSlider").GetComponent<Slider>().value,
                Scene.ui.Find("MaxSpeed").GetComponentsInChildren<Image>().Count(i => i.color.a > 0.5f),
                Scene.ui.Find("NewDistanceText/multiple").GetComponent<Text>().color.a > 0.5f ? "on" : "off"));
            Console.WriteLine("isStart " + GameData.isStart + ", isPause " + GameData.isPause + ", isInvincible " + GameData.isInvincible + ", isMaxSpeed " + GameData.isMaxSpeed);
            Console.WriteLine("obstacles: " + Obstacles(player).Length);
            Console.WriteLine("gate: " + (gate != null && gate.enabled ? "on" : "off"));
            Console.WriteLine("skybox: " + Camera.main.GetComponent<Skybox>().material.name + ", road: " + player.Spline.GetComponent<MeshRenderer>().material.name);
            Console.WriteLine("sounds: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying).Select(a => a.clip.name)));
            Console.WriteLine("control: " + GameData.controlType + ", sensitivity: " + GameData.sensivity.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>
    /// The only exception whose message is printed after "wrong command".
    /// </summary>
    public class CommandException : Exception
    {
        public CommandException(string message) : base(message)
        {
        }
    }
}
