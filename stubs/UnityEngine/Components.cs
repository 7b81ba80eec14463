// Stand-in for the Unity engine: the components, assets and helpers that the game's scripts use.
// Nothing is drawn or played: each change a player would see or hear prints one line.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value)
        {
            Show(name + " " + value);
        }

        public void SetTrigger(string name)
        {
            Show("trigger " + name);
        }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        private float playsUntil;

        public bool isPlaying => Time.time < playsUntil;

        public void Play()
        {
            playsUntil = Time.time + clip.length;
            Show("plays " + clip.name);
        }

        public void PlayOneShot(AudioClip clip)
        {
            Show("plays " + clip.name);
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class SpriteRenderer : Component
    {
        private Sprite _sprite;
        private bool _flipX;

        public Sprite sprite
        {
            get => _sprite;
            set { _sprite = value; Show("sprite " + value?.name); }
        }

        public bool flipX
        {
            get => _flipX;
            set { _flipX = value; Show("flipX " + value); }
        }
    }

    public class CanvasGroup : Component
    {
        private float _alpha = 1;

        public float alpha
        {
            get => _alpha;
            set { _alpha = value; Show("alpha " + value); }
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color clear => new Color(0, 0, 0, 0);
        public static Color white => new Color(1, 1, 1, 1);

        /// <summary>
        /// Each channel prints as a plain float, for example RGBA(1, 1, 1, 1), unlike Unity, which
        /// formats three decimals.
        /// </summary>
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class Mathf
    {
        /// <summary>
        /// This stub has only int overloads, unlike Unity's Mathf, which also clamps floats.
        /// </summary>
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static int Abs(int value) => Math.Abs(value);
    }

    public static class Random
    {
        private static System.Random rng = new System.Random();

        /// <summary>
        /// Here value stays below 1, since NextDouble never reaches it, unlike Unity's
        /// Random.value, which can return 1.0.
        /// </summary>
        public static float value => (float)rng.NextDouble();

        /// <summary>Never returns max.</summary>
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public class AnimationCurve
    {
        private float timeStart, valueStart, timeEnd, valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { timeStart = timeStart, valueStart = valueStart, timeEnd = timeEnd, valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            return valueStart + (valueEnd - valueStart) * Math.Clamp((time - timeStart) / (timeEnd - timeStart), 0, 1);
        }
    }

    public class HideInInspector : Attribute
    {
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        private Sprite _sprite;
        private Color _color = Color.white;

        public Sprite sprite
        {
            get => _sprite;
            set { _sprite = value; Show("sprite " + value?.name); }
        }

        public Color color
        {
            get => _color;
            set { _color = value; Show("color " + value); }
        }
    }

    public class Text : Component
    {
        private string _text = "";

        public string text
        {
            get => _text;
            set { _text = value; Show("text " + value); }
        }
    }
}

// Only named in using lines by the scripts; a namespace needs one type to exist.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Rendering
{
    public static class GraphicsSettings
    {
    }
}
