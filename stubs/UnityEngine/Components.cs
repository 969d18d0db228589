// Stand-in for the Unity engine's sound, particles, sprites and UI: nothing is drawn or heard.
// Text writes each text it is given to standard output, as the screen of a run here.
using System;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        public float pitch = 1f;
        public bool isPlaying { get; private set; }
        internal double position;
        public float time => (float)position;

        public void Play()
        {
            position = 0;
            isPlaying = true;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isStopped { get; private set; }
        MinMaxGradient startColor = Color.white;
        public MainModule main => new MainModule { system = this };

        public void Stop()
        {
            isStopped = true;
        }

        public struct MainModule
        {
            internal ParticleSystem system;

            public MinMaxGradient startColor
            {
                get => system.startColor;
                set => system.startColor = value;
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient { color = color };
        }
    }

    // A blank placeholder for the game's art.
    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
    }

    public class Text : Component
    {
        public Color color = Color.white;
        string shown;

        public string text
        {
            get => shown;
            set
            {
                shown = value;
                Console.WriteLine($"{Time.time,8:F2}s {gameObject.name}: {value}");
            }
        }
    }
}
