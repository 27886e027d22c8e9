using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Starts the game as the engine would, runs the typed commands, and after each one tells what the
    /// screen shows: the panels that opened or closed, the visible widgets and the buttons that can be clicked.
    /// </summary>
    public class Game
    {
        HashSet<string> panels = new HashSet<string>();

        /// <summary>Loads scene 0, whose loading bar then loads scene 1, and lets the main menu settle.</summary>
        public string Start(int? seed, string dataPath, string serverFolder) => Capture(() =>
        {
            EngineHost.Reset();
            EngineHost.DataPath = dataPath;
            EngineHost.ServerFolder = serverFolder;
            if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
            Scenes.Register();
            EngineHost.LoadScene(0);
            for (EngineHost.Run(EngineHost.FrameTime); EngineHost.Objects.Any(o => o.name == "Loading"); EngineHost.Run(EngineHost.FrameTime))
                Console.Write(Screen(false));
            EngineHost.Run(1);
        });

        public string Command(string line) => Capture(() =>
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 1 && words[0] == "tap") EngineHost.Tap();
            else if (words.Length == 2 && words[0] == "wait" && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                EngineHost.Run(seconds);
            else if (words.Length == 3 && words[0] == "click") Click(words[1], words[2]);
            else Console.WriteLine("commands: tap | wait SECONDS | click OBJECT METHOD");
        });

        string Capture(Action action)
        {
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try
            {
                action();
                output.Write(Screen(true));
            }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        void Click(string name, string method)
        {
            GameObject button = EngineHost.Objects.FirstOrDefault(o => o.name == name && o.GetComponent<UIButton>() != null && Visible(o));
            EventDelegate call = button?.GetComponent<UIButton>().onClick.FirstOrDefault(d => d.methodName == method);
            if (call == null)
            {
                Console.WriteLine(button != null ? name + " does not call " + method
                    : EngineHost.Objects.Any(o => o.name == name) ? name + " is not on the screen" : "no button " + name);
                return;
            }
            try { call.Execute(); }
            catch (Exception e)
            {
                EngineHost.Errors.Add(e);
                Console.Error.WriteLine(e);
            }
            EngineHost.Run(EngineHost.FrameTime);
        }

        /// <summary>Active, and inside the 1080 x 1920 screen that the UI root spans.</summary>
        static bool Visible(GameObject o)
        {
            Vector3 p = o.transform.position;
            return o.activeInHierarchy && Math.Abs(p.x) <= 541 && Math.Abs(p.y) <= 961;
        }

        string Screen(bool full)
        {
            var text = new StringBuilder();
            var now = EngineHost.Objects.Where(o => o.name.StartsWith("Pnl") && Visible(o)).Select(o => o.name).ToHashSet();
            if (now.Except(panels).Any()) text.Append("opened: " + string.Join(" ", now.Except(panels)) + "\n");
            if (panels.Except(now).Any()) text.Append("closed: " + string.Join(" ", panels.Except(now)) + "\n");
            panels = now;
            var widgets = new List<string>();
            var buttons = new List<string>();
            foreach (GameObject o in EngineHost.Objects.Where(Visible).ToList())
            {
                foreach (UIWidget w in o.GetComponents<UIWidget>().Where(w => w.enabled))
                    widgets.Add(w is UILabel label ? o.name + ": " + label.text
                        : w is UISprite sprite ? o.name + " [" + sprite.spriteName + "]"
                        : w is UI2DSprite sprite2D ? o.name + " fill " + sprite2D.fillAmount.ToString("0.##", CultureInfo.InvariantCulture)
                            + (sprite2D.sprite2D != null ? " image " + w.width + "x" + w.height : "")
                        : o.name);
                foreach (UIButton b in o.GetComponents<UIButton>())
                    buttons.AddRange(b.onClick.Select(d => o.name + " " + d.methodName));
            }
            foreach (var group in widgets.GroupBy(w => w))
                text.Append("  " + group.Key + (group.Count() > 1 ? " x" + group.Count() : "") + "\n");
            if (full && buttons.Count > 0) text.Append("buttons: " + string.Join(", ", buttons) + "\n");
            return text.ToString();
        }
    }
}
