// Stand-in for the Unity engine's art and sound: nothing is drawn or heard. Renderers, materials,
// GUI elements, cameras, animations, animators, audio sources and particles keep the state the
// scripts set and read; a clip or texture the host did not provide is a blank placeholder.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;
        public int renderQueue = 2000;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
            renderQueue = source.renderQueue;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
        }

        public void SetFloat(string property, float value) => floats[property] = value;
        public float GetFloat(string property) => floats.TryGetValue(property, out var v) ? v : 0f;
        public void SetColor(string property, Color value) => colors[property] = value;
        public Color GetColor(string property) => colors.TryGetValue(property, out var v) ? v : Color.white;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        [System.NonSerialized] bool ownMaterial;

        // As in Unity, the first use of material gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!ownMaterial) { sharedMaterial = sharedMaterial ? new Material(sharedMaterial) : new Material(); ownMaterial = true; }
                return sharedMaterial;
            }
            set { sharedMaterial = value; ownMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Material material = new Material();
    }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Rect pixelInset;

        // The element's screen rectangle: its position as a fraction of the screen, plus pixelInset.
        public bool HitTest(Vector3 screenPosition)
        {
            Vector3 p = transform.position;
            var r = new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
            return r.Contains(screenPosition);
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public float fieldOfView = 60f;
        Matrix4x4? customProjection;

        public static Camera main
        {
            get
            {
                foreach (var go in GameObject.FindGameObjectsWithTag("MainCamera"))
                    if (go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        float Aspect => Screen.width * rect.width / (Screen.height * rect.height);

        public Matrix4x4 projectionMatrix
        {
            // The near and far planes are fixed at 0.3 and 1000, where Unity uses the camera's own
            // clip plane settings.
            get => customProjection ?? Matrix4x4.Perspective(fieldOfView, Aspect, 0.3f, 1000f);
            set => customProjection = value;
        }

        // Camera space looks down -z, as in Unity (and OpenGL).
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var flip = Matrix4x4.identity;
                flip[2, 2] = -1f;
                return flip * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float f = 1f / Mathf.Tan(fieldOfView * Mathf.Deg2Rad / 2f);
            float z = Mathf.Abs(local.z) < 1e-5f ? 1e-5f : local.z;
            float nx = local.x / z * f / Aspect, ny = local.y / z * f;
            return new Vector3(
                (rect.x + (nx + 1f) / 2f * rect.width) * Screen.width,
                (rect.y + (ny + 1f) / 2f * rect.height) * Screen.height,
                local.z);
        }
    }

    public class AnimationState
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        public string clip = "";

        // Stand-in only: the clip the host gives (name and length in seconds), and the last one played.
        public void AddClip(string name, float length) => this[name].length = length;
        public string LastPlayed { get; private set; }

        public AnimationState this[string name]
        {
            get
            {
                if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState();
                return s;
            }
        }

        public bool Play() => Play(clip);
        /// <summary>
        /// Always returns true and only records the name, unlike Unity, which returns false for an
        /// animation it cannot play.
        /// </summary>
        public bool Play(string animation) { LastPlayed = animation; return true; }
        public void CrossFade(string animation, float fadeLength) => Play(animation);
        public void Stop() => LastPlayed = null;
    }

    public class Animator : Behaviour
    {
        static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        // Stand-in only: the triggers set, by name, in order.
        public readonly List<string> Triggers = new List<string>();

        /// <summary>
        /// This is not Unity's hash function, so the ids differ from Unity's; each name is kept so
        /// SetTrigger(int) can record it by name.
        /// </summary>
        public static int StringToHash(string name)
        {
            int h = 17;
            foreach (char ch in name) h = h * 31 + ch;
            names[h] = name;
            return h;
        }

        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetTrigger(int id) => Triggers.Add(names.TryGetValue(id, out var n) ? n : id.ToString());
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool ignoreListenerVolume;
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Plays nothing; isPlaying stays true until Stop, whereas Unity clears it once a
        /// non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class ParticleEmitter : Component
    {
        public bool emit = true;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
        public bool enableEmission = true;
        public bool isPlaying { get; private set; } = true;

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public enum EventType { Repaint }

    // OnGUI is sent once a frame, as the repaint event.
    public sealed class Event
    {
        public static Event current { get; } = new Event();
        /// <summary>
        /// Fixed at Repaint, unlike Unity, where OnGUI also receives Layout and input events.
        /// </summary>
        public EventType type => EventType.Repaint;
    }

    public static class Graphics
    {
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the texture into screenRect.
        /// </summary>
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
    }
}

namespace UnityEngine.UI
{
    // Imported, unused, by two scripts; the namespace needs a type to exist.
    internal static class Placeholder { }
}
