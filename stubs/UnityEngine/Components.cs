// Stand-in for the Unity engine's rendering, audio and other components and assets: Camera,
// Renderer, MeshRenderer, MeshFilter, Mesh, Material, Texture, Texture2D, TextAsset, AudioClip,
// AudioSource, ParticleSystem, ParticleEmitter, Animation, Collider and TouchScreenKeyboard.
// Nothing is drawn or played; they keep the state the game sets and reads.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // The first enabled camera on an active object.
        public static Camera main
        {
            get
            {
                foreach (Object c in FindObjectsOfType(typeof(Camera)))
                    if (((Camera)c).enabled) return (Camera)c;
                return null;
            }
        }

        // Screen points map one to one onto the camera's plane, looking along z.
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
        }
    }

    public class Renderer : Component
    {
        private Material _material;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return _material ?? (_material = new Material()); }
        }

        // The world box of the mesh on the same object, moved and scaled with the transform.
        public Bounds bounds
        {
            get
            {
                MeshFilter filter = GetComponent<MeshFilter>();
                Bounds local = filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
                Vector3 s = transform.lossyScale, c = local.center, size = local.size;
                return new Bounds(transform.position + new Vector3(c.x * s.x, c.y * s.y, c.z * s.z),
                    new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Texture : Object
    {
        private readonly int _width;
        private readonly int _height;

        internal Texture(int width, int height)
        {
            _width = width;
            _height = height;
        }

        public int width { get { return _width; } }

        public int height { get { return _height; } }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : base(width, height)
        {
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public sealed class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public float volume { get; set; } = 1f;

        public bool mute { get; set; }

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public float startSize { get; set; } = 1f;

        public void Play()
        {
        }

        public void Stop()
        {
        }

        public void Clear()
        {
        }
    }

    public class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Animation : Behaviour
    {
        // There are no animation clips, so nothing starts playing.
        public bool Play()
        {
            return false;
        }
    }

    public class Collider : Component
    {
    }

    // The on-screen keyboard: it is active from Open until something closes it (setting active
    // to false, as the player pressing Done), and then reports done with the text typed.
    public class TouchScreenKeyboard
    {
        private bool _active;

        public static TouchScreenKeyboard Open(string text)
        {
            return new TouchScreenKeyboard { text = text, _active = true };
        }

        public string text { get; set; }

        public bool active
        {
            get { return _active; }
            set
            {
                if (_active && !value) done = true;
                _active = value;
            }
        }

        public bool done { get; private set; }

        public bool wasCanceled { get; private set; }
    }
}
