// Stand-in for the device: typed commands, one a line, drive the player loop (not a Unity API).
//   wait SECONDS    runs frames for that much unscaled time, 50 frames a second
//   click PATH      the active object's enabled Button, and its IPointerDownHandler components; a frame runs
//   drag PATH X Y   holds the mouse at screen pixel (X, Y): OnBeginDrag, OnDrag, OnEndDrag, a frame apart
//                   Both touch PATH at its centre, as the event system does: off the screen, or under an
//                   active, enabled Image drawn after it, or outside a native popup that is up, nothing happens.
//   key NAME        that key is down for one frame; Escape closes a native popup that is up, and nothing else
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
                    var key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1]);
                    if (key == KeyCode.Escape && MNPopup.shown != null) MNPopup.shown.Dismiss();
                    else Input.keysDown.Add(key);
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

        // A UI root is a canvas over the whole screen: one unit of its own is one pixel, (0, 0) the screen's centre.
        static Vector2 OnCanvas(Transform t)
        {
            Vector3 p = t.root.InverseTransformPoint(t.position);
            return new Vector2(p.x, p.y);
        }

        static bool Holds(RectTransform t, Vector2 point)
        {
            Vector2 centre = OnCanvas(t);
            Vector3 scale = t.lossyScale, rootScale = t.root.lossyScale;
            return Math.Abs(point.x - centre.x) <= Math.Abs(t.sizeDelta.x * scale.x / rootScale.x) / 2
                && Math.Abs(point.y - centre.y) <= Math.Abs(t.sizeDelta.y * scale.y / rootScale.y) / 2;
        }

        // The last active, enabled Image drawn after the target, not inside it, that holds the point.
        static string Cover(Transform t, string path, Transform target, Vector2 point, ref bool after)
        {
            if (t == target)
            {
                after = true;
                return null;
            }
            if (!t.gameObject.activeInHierarchy) return null;
            string cover = null;
            Image image = t.GetComponent<Image>();
            if (after && image != null && image.enabled && Holds(image.rectTransform, point)) cover = path;
            foreach (Transform child in t.children) cover = Cover(child, path + "/" + child.name, target, point, ref after) ?? cover;
            return cover;
        }

        // The object at PATH if a touch at its centre reaches it, as the event system's raycast would.
        static GameObject Touch(string path)
        {
            GameObject go = Target(path);
            if (go == null) return null;
            if (MNPopup.shown != null)
            {
                if (go.transform.root == MNPopup.shown.Root) return go;
                Console.WriteLine("Covered: " + path + " by MNPopup");
                return null;
            }
            var rect = go.transform as RectTransform;
            if (rect == null) return go;
            Vector2 centre = OnCanvas(rect);
            if (Math.Abs(centre.x) > Screen.width / 2f || Math.Abs(centre.y) > Screen.height / 2f)
            {
                Console.WriteLine("Off screen: " + path);
                return null;
            }
            bool after = false;
            string cover = null;
            foreach (GameObject root in Engine.Roots()) cover = Cover(root.transform, root.name, rect, centre, ref after) ?? cover;
            if (cover == null) return go;
            Console.WriteLine("Covered: " + path + " by " + cover);
            return null;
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
            GameObject go = Touch(path);
            if (go != null)
            {
                var data = new PointerEventData(null) { position = Input.mousePosition };
                Handle<Button>(go, b => b.onClick.Invoke());
                Handle<IPointerDownHandler>(go, h => h.OnPointerDown(data));
            }
            Engine.Frame();
        }

        static void Drag(string path, float x, float y)
        {
            GameObject go = Touch(path);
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
