// Stand-in for the Unity engine (not rebuilt here): the built-in components the scripts use:
// camera, rigidbody, colliders, renderer, particle system and audio. No drawing and no sound.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 10f;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in EngineLoop.objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera != null && go.tag == "MainCamera" && go.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Orthographic: the screen's height spans twice orthographicSize world units around the
        /// camera; z is the camera's plus the given depth.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            float unitsPerPixel = 2f * orthographicSize / Screen.height;
            Vector3 center = transform.position;
            return new Vector3(center.x + (screen.x - Screen.width / 2f) * unitsPerPixel,
                center.y + (screen.y - Screen.height / 2f) * unitsPerPixel, center.z + screen.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    /// <summary>
    /// A trigger volume; overlaps are tested as circles on the x-y plane.
    /// </summary>
    public class Collider : Component
    {
        internal virtual float LocalRadius { get { return 0.5f; } }

        internal float WorldRadius
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return LocalRadius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
            }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float LocalRadius { get { return radius; } }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class ParticleSystem : Component
    {
    }

    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return samples / (float)frequency; } }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    /// <summary>
    /// A playing source plays for its clip's length, then stops with time 0, unless looped.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; }
        public bool loop { get; set; }
        public float maxDistance { get; set; }
        public AudioRolloffMode rolloffMode { get; set; }
        public bool isPlaying { get; private set; }
        public float time { get; set; }

        public void Play()
        {
            time = 0f;
            isPlaying = clip != null;
            if (isPlaying && !EngineLoop.playing.Contains(this))
            {
                EngineLoop.playing.Add(this);
            }
        }

        public void Stop()
        {
            isPlaying = false;
            time = 0f;
            EngineLoop.playing.Remove(this);
        }

        internal void Advance(float deltaTime)
        {
            if (destroyed)
            {
                EngineLoop.playing.Remove(this);
                return;
            }
            time += deltaTime;
            if (time >= clip.length)
            {
                if (loop)
                {
                    time -= clip.length;
                }
                else
                {
                    Stop();
                }
            }
        }
    }
}
