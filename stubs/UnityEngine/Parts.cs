// Stand-in for the Unity engine's sound, animation, sprite, font and UI parts, as plain data that
// the host and tests read back. It is not the engine.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, with or without a clip; in Unity it turns false once a
        /// clip that does not loop has ended.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void SetBool(string name, bool value) => parameters[name] = value;
        public void SetFloat(string name, float value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0;

        internal override Component Clone()
        {
            var copy = (Animator)base.Clone();
            copy.parameters = new Dictionary<string, object>(parameters);
            return copy;
        }
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public enum FilterMode { Point, Bilinear }

    public class Texture : Object
    {
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Material : Object
    {
        public Texture mainTexture = new Texture();
    }

    public class Font : Object
    {
        public Material material = new Material();
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
        public Font font;
    }

    public class Image : Component
    {
        public Color color = new Color(1, 1, 1, 1);
    }
}
