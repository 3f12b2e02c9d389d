// Stand-in for the Unity engine's rendering, particle and audio components. Nothing is drawn or heard: they keep
// the state the game sets, an audio source prints the clip it plays, and a screenshot is a real PNG of the blank screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new shader named as asked, whereas Unity returns null when no shader has
        /// that name.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        /// <summary>
        /// Fixed at 2000 whatever the shader, whereas Unity takes the queue from the shader.
        /// </summary>
        public int renderQueue = 2000;

        public Material(Shader shader)
        {
            name = shader == null ? "Material" : shader.name;
        }

        public Material(Material source)
        {
            name = source.name;
            renderQueue = source.renderQueue;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
        }

        public void SetColor(string property, Color color) { colors[property] = color; }
        public Color GetColor(string property) { return colors.TryGetValue(property, out Color c) ? c : Color.white; }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float f) ? f : 0; }
    }

    public class Renderer : Component
    {
        Material shared;
        bool ownCopy;

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                ownCopy = false;
            }
        }

        /// <summary>
        /// The renderer's own copy, made on first use.
        /// </summary>
        public Material material
        {
            get
            {
                if (!ownCopy && shared != null)
                {
                    shared = new Material(shared);
                    ownCopy = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                ownCopy = true;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Color[] colors = new Color[0];

        internal Mesh Copy()
        {
            return new Mesh { name = name, vertices = (Vector3[])vertices.Clone(), triangles = (int[])triangles.Clone(), colors = (Color[])colors.Clone() };
        }
    }

    public class MeshFilter : Component
    {
        Mesh shared;
        bool ownCopy;

        public Mesh sharedMesh
        {
            get { return shared; }
            set
            {
                shared = value;
                ownCopy = false;
            }
        }

        /// <summary>
        /// The filter's own copy, made on first use.
        /// </summary>
        public Mesh mesh
        {
            // Only a getter here, whereas Unity's MeshFilter.mesh can also be assigned.
            get
            {
                if (!ownCopy && shared != null)
                {
                    shared = shared.Copy();
                    ownCopy = true;
                }
                return shared;
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera cam in FindObjectsOfType<Camera>())
                    if (cam.CompareTag("MainCamera"))
                        return cam;
                return null;
            }
        }

        /// <summary>
        /// Always the full screen width, whereas Unity uses the camera's viewport in pixels.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }

        /// <summary>
        /// An orthographic view: the ray starts on the camera plane under the screen point and looks forward.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 point)
        {
            // Always treats the camera as orthographic, whereas Unity builds a perspective ray for
            // a perspective camera. With orthographicSize 5 on a 1920-high screen, one pixel is
            // 10/1920 world units.
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 origin = transform.position + transform.right * ((point.x - Screen.width / 2f) * unit) + transform.up * ((point.y - Screen.height / 2f) * unit);
            return new Ray(origin, transform.forward);
        }
    }

    public class Sprite : Object
    {
    }

    public enum TextureFormat { RGB24 }

    public class RenderTexture : Object
    {
    }

    public class Texture2D : Object
    {
        readonly byte[] pixels;
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width;
            this.height = height;
            pixels = new byte[width * height * 3];
        }

        /// <summary>
        /// The screen is blank: the rows read are black.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
        {
            Array.Clear(pixels, 0, pixels.Length);
        }

        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                raw.Write(pixels, y * width * 3, width * 3);
            }
            var zipped = new MemoryStream();
            using (var z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
                raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 2, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            Chunk(png, "IDAT", zipped.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = new byte[4 + data.Length];
            System.Text.Encoding.ASCII.GetBytes(type).CopyTo(body, 0);
            data.CopyTo(body, 4);
            s.Write(body);
            uint crc = 0xffffffff;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                    crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public static class Graphics
    {
        /// <summary>
        /// Does nothing, whereas Unity draws source into dest through the material.
        /// </summary>
        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        bool paused;
        public bool isPlaying { get; private set; }

        void Say(string what)
        {
            if (clip != null)
                Engine.Print("Sound: " + clip.name + what);
        }

        public void Play()
        {
            isPlaying = true;
            paused = false;
            Say("");
        }

        public void Stop()
        {
            isPlaying = false;
            paused = false;
        }

        public void Pause()
        {
            if (isPlaying)
                Say(" paused");
            paused = isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            if (paused)
            {
                isPlaying = true;
                Say(" resumed");
            }
            paused = false;
        }
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }
}
