// Stand-in for the Unity engine: cameras, meshes, materials, textures and 2D physics.
// Nothing is drawn; the data that the game's scripts set and read is kept.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public Color backgroundColor;

        public static Camera main
        {
            get
            {
                return Engine.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy)
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            // Assumes an orthographic, unrotated camera. Unity also handles perspective projection
            // and camera rotation.
            float unit = orthographicSize * 2 / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
        }

        /// <summary>
        /// Empty here, and no normals are stored, unlike Unity, which reorders mesh data and
        /// computes normals.
        /// </summary>
        public void Optimize() { }

        public void RecalculateNormals() { }
    }

    public class MeshFilter : Component
    {
        Mesh meshValue;

        public Mesh mesh
        {
            get { return meshValue ?? (meshValue = new Mesh()); }
            set { meshValue = value; }
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTexture = source.mainTexture;
        }
    }

    public class Renderer : Component
    {
        [SerializeField] private Material materialValue;
        bool own;

        /// <summary>Made on first use, as a copy of the shared one when there is one.</summary>
        public Material material
        {
            get
            {
                if (!own)
                {
                    materialValue = materialValue == null ? new Material() : new Material(materialValue);
                    own = true;
                }
                return materialValue;
            }
            set
            {
                materialValue = value;
                own = true;
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public enum TextureFormat { ARGB32 }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Texture2D : Texture
    {
        byte[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        byte[] Pixels => pixels ?? (pixels = new byte[width * height * 4]);

        /// <summary>Nothing is drawn, so the active render texture's pixels are blank, as these are.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Array.Clear(Pixels, 0, Pixels.Length);
        }

        public void Apply() { }

        /// <summary>A real PNG of the texture's RGBA pixels.</summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            WriteInt(header, width);
            WriteInt(header, height);
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var raw = new MemoryStream();
            using (var z = new ZLibStream(raw, CompressionLevel.Fastest, true))
            {
                for (int y = height - 1; y >= 0; y--)
                {
                    z.WriteByte(0);
                    z.Write(Pixels, y * width * 4, width * 4);
                }
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>Takes the size from the PNG's header.</summary>
        public bool LoadImage(byte[] data)
        {
            // Unity decodes the image and fails on data that is not a PNG or JPEG. Here the only
            // check is the length, and the pixels come back blank.
            if (data.Length < 24) return false;
            width = ReadInt(data, 16);
            height = ReadInt(data, 20);
            pixels = null;
            return true;
        }

        static int ReadInt(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

        static void WriteInt(Stream s, int v)
        {
            s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            WriteInt(s, data.Length);
            s.Write(t);
            s.Write(data);
            uint crc = Crc(Crc(0xffffffff, t), data) ^ 0xffffffff;
            WriteInt(s, (int)crc);
        }

        static uint Crc(uint crc, byte[] data)
        {
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xedb88320 ^ (crc >> 1) : crc >> 1;
            }
            return crc;
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform => collider?.transform;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>The active box collider within the layer mask that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Unity casts a ray along direction up to distance against all 2D colliders. Here
            // direction and distance are ignored: only enabled box colliders are tested for
            // holding the origin, without rotation or scale, and the first one found wins.
            foreach (GameObject go in Engine.Live())
            {
                if (!go.activeInHierarchy || ((1 << go.layer) & layerMask) == 0) continue;
                BoxCollider2D box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled) continue;
                Vector2 centre = (Vector2)go.transform.position + box.offset;
                if (Math.Abs(origin.x - centre.x) <= box.size.x / 2 && Math.Abs(origin.y - centre.y) <= box.size.y / 2)
                {
                    return new RaycastHit2D { collider = box };
                }
            }
            return new RaycastHit2D();
        }
    }

    public static class LayerMask
    {
        /// <summary>The project's layer table.</summary>
        public static int NameToLayer(string layerName)
        {
            switch (layerName)
            {
                case "Default": return 0;
                case "UI": return 5;
                case "block": return 8;
                case "background": return 9;
                default: return -1;
            }
        }
    }
}
