// Stand-in for the Unity engine: materials, renderers, sound, particles, UI images and events.
// Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }
        public Material(Material source) => colors = new Dictionary<string, Color>(source.colors);

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public bool HasProperty(string property) => colors.ContainsKey(property);
        public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : default;
        public void SetColor(string property, Color value) => colors[property] = value;
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials = new Material[0];
        internal Material[] own;

        public Material material => materials.FirstOrDefault();

        // The renderer's own copies, made on first use.
        public Material[] materials => (Material[])(own ??= sharedMaterials.Select(m => new Material(m)).ToArray()).Clone();
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;

        /// <summary>
        /// Plays nothing here, unlike Unity, which plays the clip once at the given volume scale.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            public float duration;
        }

        public MainModule main = new MainModule { duration = 1f };

        /// <summary>
        /// Play and Stop do nothing here; in Unity they start and stop emitting particles.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}
