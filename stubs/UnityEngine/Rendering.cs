// Stand-in for the Unity engine: cameras, renderers, sprites, animators and audio. Nothing is drawn or
// played; each keeps the values it is given.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Camera : Behaviour
    {
        static readonly List<Camera> cameras = new List<Camera>();

        public float orthographicSize = 5;

        public Camera()
        {
            cameras.Add(this);
        }

        // the enabled camera tagged MainCamera
        public static Camera main
        {
            get
            {
                cameras.RemoveAll(c => c.destroyed);
                return cameras.Find(c => c.enabled && c.tag == "MainCamera" && c.gameObject.activeInHierarchy);
            }
        }

        /// <summary>
        /// Every conversion treats the camera as orthographic and unrotated, unlike Unity, where
        /// the conversions follow the camera's projection and rotation.
        /// </summary>
        Vector2 HalfSize { get { return new Vector2(orthographicSize * Screen.width / Screen.height, orthographicSize); } }

        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            Vector2 h = HalfSize;
            return new Vector3(c.x + (p.x - 0.5f) * 2 * h.x, c.y + (p.y - 0.5f) * 2 * h.y, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            Vector2 h = HalfSize;
            return new Vector3((p.x - c.x) / (2 * h.x) + 0.5f, (p.y - c.y) / (2 * h.y) + 0.5f, p.z - c.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p)
        {
            return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }
    }

    public class Renderer : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public bool useWorldSpace = true;
        public Vector3[] positions = new Vector3[0];

        public int numPositions
        {
            get { return positions.Length; }
            set { System.Array.Resize(ref positions, value); }
        }

        public void SetPosition(int index, Vector3 position) { positions[index] = position; }

        public void SetPositions(Vector3[] values)
        {
            for (int i = 0; i < values.Length && i < positions.Length; i++) positions[i] = values[i];
        }
    }

    public class Animator : Behaviour
    {
        public string stateName;

        /// <summary>
        /// Play only stores the name, and no state machine runs.
        /// </summary>
        public void Play(string stateName) { this.stateName = stateName; }
    }

    public class AudioSource : Behaviour
    {
        public bool mute;

        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
