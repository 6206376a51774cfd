// Stand-in for UnityEngine (Unity's engine): Animator, AudioSource, AudioClip, Camera, Light, MeshRenderer, Material, Texture2D.
using System;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string state;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
    }

    // Plays the clip the host gave it: time runs while enabled, each passed event goes to the object's components.
    public class Animator : Behaviour
    {
        float length = 1, t;
        bool fresh = true;
        (float time, string function)[] events = new (float, string)[0];
        string state = "";
        public void SetClip(float length, params (float time, string function)[] events)
        {
            this.length = length;
            this.events = events ?? new (float, string)[0];
            t = 0; fresh = true;
        }
        internal override void OnEnabled() { t = 0; fresh = true; }
        public void Play(string stateName) => Play(stateName, -1, float.NegativeInfinity);
        public void Play(string stateName, int layer, float normalizedTime = float.NegativeInfinity)
        {
            if (!float.IsNegativeInfinity(normalizedTime)) { t = normalizedTime * length; fresh = true; }
            else if (stateName != state) { t = 0; fresh = true; }
            state = stateName;
        }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) =>
            new AnimatorStateInfo { state = state, length = length, normalizedTime = length > 0 ? t / length : 0 };
        internal void Advance(float dt)
        {
            float from = t;
            bool incl = fresh;
            fresh = false;
            t += dt;
            foreach (var e in events)
            {
                if (!(e.time > from || (incl && e.time == from)) || e.time > t) continue;
                if (!enabled || !go.activeInHierarchy || destroyed) break;
                // An event whose function no component has passes silently here; Unity logs an
                // error for an animation event with no receiver.
                go.SendMessage(e.function, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    public class AudioClip : Object
    {
        public AudioClip() { }
        internal AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        void Say(string what, AudioClip c) => Engine.Log("sound: " + what + " " + (c == null ? "(no clip)" : c.name) + " on " + name);
        public void Play() { isPlaying = true; Say("play", clip); }
        public void Stop() { if (isPlaying) Say("stop", clip); isPlaying = false; }
        public void Pause() { if (isPlaying) Say("pause", clip); isPlaying = false; }
        public void PlayOneShot(AudioClip c, float volumeScale) => Say("play once", c);
    }

    public class Camera : Behaviour
    {
        public Rect rect = new Rect(0, 0, 1, 1);
        public bool orthographic;
        public float orthographicSize = 5, fieldOfView = 60, nearClipPlane = 0.3f;
        /// <summary>
        /// With no enabled camera tagged MainCamera this returns the first enabled camera found;
        /// Unity returns null in that case.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var g in Engine.objects)
                    if (g.activeInHierarchy)
                        foreach (var c in g.GetComponents<Camera>())
                            if (c.enabled) { if (g.CompareTag("MainCamera")) return c; if (first == null) first = c; }
                return first;
            }
        }
        Rect Pixels => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height);
        // Half extents of the view at camera-space depth z: orthographicSize and aspect, or a pinhole with fieldOfView.
        Vector2 Half(float z)
        {
            var r = Pixels; float aspect = r.height > 0 ? r.width / r.height : 1;
            float h = orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * z;
            return new Vector2(h * aspect, h);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            var h = Half(l.z); var r = Pixels;
            float vx = h.x == 0 ? 0.5f : 0.5f + l.x / (2 * h.x), vy = h.y == 0 ? 0.5f : 0.5f + l.y / (2 * h.y);
            return new Vector3(r.x + vx * r.width, r.y + vy * r.height, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var h = Half(v.z);
            return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h.x, (v.y - 0.5f) * 2 * h.y, v.z);
        }
        public Ray ScreenPointToRay(Vector3 s)
        {
            var r = Pixels;
            float vx = r.width == 0 ? 0 : (s.x - r.x) / r.width - 0.5f, vy = r.height == 0 ? 0 : (s.y - r.y) / r.height - 0.5f;
            var q = transform.rotation;
            if (orthographic) { var h = Half(0); return new Ray(transform.position + q * new Vector3(vx * 2 * h.x, vy * 2 * h.y, nearClipPlane), q * Vector3.forward); }
            // The perspective ray starts at the camera's position, not on the near clip plane as
            // Unity's does, though it points through the same spot.
            var d = Half(1);
            return new Ray(transform.position, q * new Vector3(vx * 2 * d.x, vy * 2 * d.y, 1));
        }
    }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour
    {
        public Color color = Color.white;
        public LightShadows shadows;
    }

    public class MeshRenderer : Behaviour { }
    public class Material : Object { }

    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    // Holds its size only: reading the screen's pixels and applying them are no-ops here.
    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) { this.width = width; this.height = height; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }
}
