// Stand-in for the Unity engine: textures, sprites, shaders, materials, meshes and renderers.
// Not Unity's code; written from what src/ calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Texture : Object
    {
        protected Texture()
        {
        }

        public virtual int width { get { return 0; } }

        public virtual int height { get { return 0; } }
    }

    // Pixels are kept bottom row first, as Unity does: index = y * width + x.
    public class Texture2D : Texture
    {
        int texWidth;
        int texHeight;
        Color32[] pixels;

        public Texture2D(int width, int height)
        {
            texWidth = width;
            texHeight = height;
            pixels = new Color32[width * height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = new Color32(205, 205, 205, 205);
            }
        }

        public override int width { get { return texWidth; } }

        public override int height { get { return texHeight; } }

        public Color[] GetPixels()
        {
            Color[] result = new Color[pixels.Length];
            for (int i = 0; i < pixels.Length; i++)
            {
                result[i] = pixels[i];
            }
            return result;
        }

        // A block of pixels, bottom row first.
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            if (x < 0 || y < 0 || blockWidth < 0 || blockHeight < 0
                || x + blockWidth > texWidth || y + blockHeight > texHeight)
            {
                throw new ArgumentException("Texture2D.GetPixels: the texture rectangle is out of bounds");
            }
            Color[] result = new Color[blockWidth * blockHeight];
            for (int row = 0; row < blockHeight; row++)
            {
                for (int col = 0; col < blockWidth; col++)
                {
                    result[row * blockWidth + col] = pixels[(y + row) * texWidth + x + col];
                }
            }
            return result;
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])pixels.Clone();
        }

        public void SetPixels(Color[] colors)
        {
            CheckLength(colors == null ? -1 : colors.Length, "SetPixels");
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = colors[i];
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            CheckLength(colors == null ? -1 : colors.Length, "SetPixels32");
            Array.Copy(colors, pixels, pixels.Length);
        }

        void CheckLength(int length, string method)
        {
            if (length != pixels.Length)
            {
                throw new ArgumentException("Texture2D." + method + ": size of the colors array (" + length
                    + ") does not match the texture size (" + pixels.Length + ")");
            }
        }

        // Unity uploads to the GPU here; nothing to upload in the stand-in.
        public void Apply()
        {
        }

        public byte[] EncodeToPNG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(), texWidth, texHeight,
                    StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
                return stream.ToArray();
            }
        }

        public byte[] EncodeToJPG()
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownBytes(), texWidth, texHeight,
                    StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream, 75);
                return stream.ToArray();
            }
        }

        // Decodes a PNG/JPG; the texture takes the image's size. False (texture untouched) if undecodable.
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult image;
            try
            {
                image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            }
            catch (Exception)
            {
                return false;
            }
            if (image == null || image.Data == null || image.Data.Length < image.Width * image.Height * 4)
            {
                return false;
            }
            int w = image.Width, h = image.Height;
            Color32[] loaded = new Color32[w * h];
            for (int row = 0; row < h; row++)
            {
                // stb gives the top row first.
                int src = row * w * 4;
                int dst = (h - 1 - row) * w;
                for (int x = 0; x < w; x++, src += 4)
                {
                    loaded[dst + x] = new Color32(image.Data[src], image.Data[src + 1], image.Data[src + 2], image.Data[src + 3]);
                }
            }
            texWidth = w;
            texHeight = h;
            pixels = loaded;
            return true;
        }

        // RGBA bytes, top row first, as the stb writer expects.
        byte[] TopDownBytes()
        {
            byte[] bytes = new byte[pixels.Length * 4];
            int i = 0;
            for (int row = texHeight - 1; row >= 0; row--)
            {
                for (int x = 0; x < texWidth; x++)
                {
                    Color32 c = pixels[row * texWidth + x];
                    bytes[i++] = c.r;
                    bytes[i++] = c.g;
                    bytes[i++] = c.b;
                    bytes[i++] = c.a;
                }
            }
            return bytes;
        }
    }

    public class Sprite : Object
    {
        Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        // Not packed in an atlas, so the sprite's area on the texture is its rect.
        public Rect textureRect { get { return rect; } }

        // In pixels from the rect's bottom-left corner, as Unity reports it.
        public Vector2 pivot { get; private set; }

        // pivot is given normalised (0..1 of the rect).
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        // One shader per name.
        public static Shader Find(string name)
        {
            Shader shader;
            // Any name gets a shader here: one is made on the first request and reused after that.
            // Unity's Shader.Find returns null for a shader it cannot find, so a misspelt name
            // fails differently in this stub.
            if (!shaders.TryGetValue(name, out shader) || shader == null)
            {
                shader = new Shader();
                shader.name = name;
                shaders[name] = shader;
            }
            return shader;
        }
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            // Only the shader, main texture, colour and name are carried over. Unity's copy
            // constructor copies all of the source material's properties.
            shader = source.shader;
            mainTexture = source.mainTexture;
            color = source.color;
            name = source.name;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public Color color { get; set; } = Color.white;
    }

    // The arrays are copied in and out, as Unity's properties do.
    public class Mesh : Object
    {
        Vector3[] meshVertices = new Vector3[0];
        int[] meshTriangles = new int[0];
        Vector2[] meshUv = new Vector2[0];
        Vector3[] meshNormals = new Vector3[0];

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public int[] triangles
        {
            get { return (int[])meshTriangles.Clone(); }
            // Unity checks each index against the vertex count when triangles are assigned, and
            // recalculates the bounds at that point. This stub stores the array without either
            // step, so bounds stay as they were until RecalculateBounds is called.
            set { meshTriangles = value == null ? new int[0] : (int[])value.Clone(); }
        }

        public Vector2[] uv
        {
            get { return (Vector2[])meshUv.Clone(); }
            set { meshUv = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            set { meshNormals = value == null ? new Vector3[0] : (Vector3[])value.Clone(); }
        }

        public Bounds bounds { get; set; }

        // The box around all vertices.
        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = meshVertices[0], max = meshVertices[0];
            foreach (Vector3 v in meshVertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        // Each vertex gets the normalised sum of the normals of the triangles using it.
        public void RecalculateNormals()
        {
            Vector3[] sums = new Vector3[meshVertices.Length];
            for (int i = 0; i + 2 < meshTriangles.Length; i += 3)
            {
                int a = meshTriangles[i], b = meshTriangles[i + 1], c = meshTriangles[i + 2];
                // Clockwise triangles face the viewer, Unity's winding.
                Vector3 face = Vector3.Cross(meshVertices[b] - meshVertices[a], meshVertices[c] - meshVertices[a]);
                sums[a] = sums[a] + face;
                sums[b] = sums[b] + face;
                sums[c] = sums[c] + face;
            }
            for (int i = 0; i < sums.Length; i++)
            {
                sums[i] = sums[i].normalized;
            }
            meshNormals = sums;
        }
    }

    public class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;

        public Mesh mesh
        {
            // In Unity, the first read of .mesh makes a copy of the shared mesh, and only this
            // filter uses that copy. Here .mesh and .sharedMesh return the same object, so changes
            // made through either one are seen by every filter that shares that mesh.
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }

        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_Material;
        // This renderer's own copy, made by the first read of .material.
        Material ownMaterial;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }

        public Material sharedMaterial
        {
            get { return m_Material; }
            set
            {
                m_Material = value;
                ownMaterial = null;
            }
        }

        // The first read copies the shared material and makes the copy the shared one.
        public Material material
        {
            get
            {
                if (m_Material == null)
                {
                    return null;
                }
                if (!ReferenceEquals(ownMaterial, m_Material))
                {
                    ownMaterial = new Material(m_Material);
                    m_Material = ownMaterial;
                }
                return ownMaterial;
            }
            set
            {
                m_Material = value;
                ownMaterial = null;
            }
        }
    }
}
