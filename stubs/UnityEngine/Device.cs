// Stand-in for the device: typed commands, one a line, drive the player loop (not a Unity API).
//   wait SECONDS    runs frames for that much unscaled time, 50 frames a second
//   click PATH      the active object's enabled Button, and its IPointerDownHandler components
//   drag PATH X Y   holds the mouse at screen pixel (X, Y): OnBeginDrag, OnDrag, OnEndDrag, a frame apart
//   key NAME        that key is down for one frame
//   screen          lists the active buttons, the active texts that are not empty, and the GUI labels
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Device
    {
        // Runs the commands until the input ends or the game quits; the end of input quits.
        public static void Run(TextReader input)
        {
            string line;
            while (!Application.isQuitting && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                Console.WriteLine("> " + line);
                Execute(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            }
            Application.Quit();
        }

        static void Execute(string[] words)
        {
            switch (words[0])
            {
                case "wait":
                    int frames = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / Time.unscaledDeltaTime);
                    for (int i = 0; i < frames && !Application.isQuitting; i++) Engine.Frame();
                    break;
                case "click":
                    Click(words[1]);
                    break;
                case "drag":
                    Drag(words[1], float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
                    break;
                case "key":
                    Input.keysDown.Add((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    Engine.Frame();
                    break;
                case "screen":
                    Console.WriteLine("--- screen ---");
                    foreach (GameObject root in Engine.Roots()) List(root.transform, root.name);
                    foreach (string label in GUI.labels) Console.WriteLine("[label] " + label);
                    Console.WriteLine("--- end of screen ---");
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }

        static GameObject Target(string path)
        {
            GameObject go = GameObject.Find(path);
            if (go == null) Console.WriteLine("No active object: " + path);
            return go;
        }

        static void Handle<T>(GameObject go, Action<T> handler)
        {
            foreach (T h in go.GetComponents<T>())
            {
                var b = h as Behaviour;
                if (b != null && (!b.enabled || !go.activeInHierarchy)) continue;
                try
                {
                    handler(h);
                }
                catch (Exception e)
                {
                    Engine.LogException(e);
                }
            }
        }

        static void Click(string path)
        {
            GameObject go = Target(path);
            if (go == null) return;
            var data = new PointerEventData(null) { position = Input.mousePosition };
            Handle<Button>(go, b => b.onClick.Invoke());
            Handle<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }

        static void Drag(string path, float x, float y)
        {
            GameObject go = Target(path);
            if (go == null) return;
            Input.mousePosition = new Vector3(x, y, 0);
            Input.mouseHeld = true;
            var data = new PointerEventData(null) { position = Input.mousePosition };
            Handle<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
            Engine.Frame();
            Handle<IDragHandler>(go, h => h.OnDrag(data));
            Engine.Frame();
            Handle<IEndDragHandler>(go, h => h.OnEndDrag(data));
            Input.mouseHeld = false;
        }

        static readonly Regex richText = new Regex("</?(color|size|b|i)(=[^>]*)?>");

        static void List(Transform t, string path)
        {
            if (!t.gameObject.activeInHierarchy) return;
            Button button = t.GetComponent<Button>();
            if (button != null && button.enabled) Console.WriteLine("[button] " + path);
            Text text = t.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0)
            {
                Console.WriteLine("[text] " + path + ": " + richText.Replace(text.text, "").Replace("\n", " / "));
            }
            foreach (Transform child in t.children) List(child, path + "/" + child.name);
        }
    }
}
