// Stand-in for Unity's rendering side. There is no renderer: Camera does the projection math (orthographic) and
// Render draws nothing, so a texture read back from it is blank; Texture2D.EncodeToPNG writes a valid PNG.
// Renderers, materials, sprites and particle systems hold just their state.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }
    public class Sprite : Object
    {
        internal static Sprite Named(string name) { return name == null ? null : new Sprite { name = name }; }
    }
    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }
    }
    public enum TextureFormat { RGB24, RGBA32 }
    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }
    public class Texture2D : Texture
    {
        readonly TextureFormat mFormat;
        byte[] mPixels;
        /// <summary>
        /// mipChain is ignored and no mip levels are kept; Unity builds a mip chain when it is
        /// true.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGBA32, bool mipChain = true)
        {
            this.width = width; this.height = height; mFormat = format;
            mPixels = new byte[width * height * Channels];
        }
        int Channels { get { return mFormat == TextureFormat.RGB24 ? 3 : 4; } }
        // Reads from RenderTexture.active, which no renderer has drawn into: the pixels come back black.
        public void ReadPixels(Rect source, int destX, int destY) { Array.Clear(mPixels, 0, mPixels.Length); }
        /// <summary>
        /// Does nothing, since there is no GPU copy to upload the pixels to as in Unity.
        /// </summary>
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, (uint)width); BigEndian(header, 4, (uint)height);
            header[8] = 8; header[9] = (byte)(Channels == 3 ? 2 : 6);
            Chunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                int stride = width * Channels;
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(mPixels, y * stride, stride);
                }
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BigEndian(byte[] b, int at, uint v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4]; BigEndian(len, 0, (uint)data.Length); s.Write(len, 0, 4);
            byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in body)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            byte[] c = new byte[4]; BigEndian(c, 0, ~crc); s.Write(c, 0, 4);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }
    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public enum ParticleSystemStopAction { None, Disable, Destroy }
    public class ParticleSystem : Component
    {
        public float duration = 1f;
        public bool playOnAwake = true;
        public ParticleSystemStopAction stopAction = ParticleSystemStopAction.None;
        [NonSerialized] float mElapsed;
        [NonSerialized] bool mPlaying;
        public void Play() { mPlaying = true; mElapsed = 0; }
        void Awake() { if (playOnAwake) Play(); }
        /// <summary>
        /// Playback ends after one duration, as if looping were off; Unity's particle systems loop
        /// by default and then never reach their stop action until they are stopped.
        /// </summary>
        void Update()
        {
            if (!mPlaying) return;
            mElapsed += Time.deltaTime;
            if (mElapsed < duration) return;
            mPlaying = false;
            if (stopAction == ParticleSystemStopAction.Destroy) Destroy(gameObject);
            else if (stopAction == ParticleSystemStopAction.Disable) gameObject.SetActive(false);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.AllSceneObjects())
                    if (go.activeInHierarchy && go.tag == "MainCamera") { Camera c = go.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        public int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        public int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
        public float aspect { get { return (float)pixelWidth / pixelHeight; } }
        float HalfH { get { return orthographicSize; } }
        float HalfW { get { return orthographicSize * aspect; } }

        public Ray ScreenPointToRay(Vector3 p)
        {
            Transform t = transform;
            Vector3 origin = t.position + t.right * ((p.x / pixelWidth * 2 - 1) * HalfW) + t.up * ((p.y / pixelHeight * 2 - 1) * HalfH);
            return new Ray(origin, t.forward);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 d = p - t.position;
            return new Vector3((Vector3.Dot(d, t.right) / HalfW + 1) / 2 * pixelWidth, (Vector3.Dot(d, t.up) / HalfH + 1) / 2 * pixelHeight, Vector3.Dot(d, t.forward));
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Ray r = ScreenPointToRay(p);
            return r.origin + r.direction * p.z;
        }
        // No renderer here: nothing is drawn.
        public void Render() { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        readonly System.Collections.Generic.Dictionary<string, Sprite> mSprites = new System.Collections.Generic.Dictionary<string, Sprite>();
        internal SpriteAtlas(System.Collections.Generic.IEnumerable<string> names) { foreach (string n in names) mSprites[n] = Sprite.Named(n); }
        /// <summary>
        /// The same Sprite instance is returned on each call; Unity's GetSprite returns a clone of
        /// the matching sprite.
        /// </summary>
        public Sprite GetSprite(string name) { return name != null && mSprites.TryGetValue(name, out Sprite s) ? s : null; }
    }
}
