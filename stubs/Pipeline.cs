// Stand-in for the content pipeline host of XNA Game Studio 3.1: not the real pipeline, only
// the members that this project calls, done plainly from their input. It builds no asset files
// and computes no tangent frames.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Microsoft.Xna.Framework.Content.Pipeline
{
    public class ContentProcessorAttribute : Attribute
    {
        public string DisplayName { get; set; }
    }

    public abstract class ContentProcessor<TInput, TOutput>
    {
        public abstract TOutput Process(TInput input, ContentProcessorContext context);
    }

    /// <summary>
    /// Concrete here so it can be created directly; XNA's ContentProcessorContext is abstract and
    /// supplied by the build.
    /// </summary>
    public class ContentProcessorContext
    {
        /// <summary>Builds nothing: gives the file that the build would write, "&lt;source name&gt;_0.xnb".</summary>
        public ExternalReference<TOutput> BuildAsset<TInput, TOutput>(ExternalReference<TInput> sourceAsset, string processorName)
        {
            return new ExternalReference<TOutput>(Path.ChangeExtension(sourceAsset.Filename, null) + "_0.xnb");
        }
    }

    public class ExternalReference<T>
    {
        public ExternalReference(string filename) { Filename = filename; }

        public string Filename { get; }
    }

    public class ContentIdentity
    {
        public string SourceFilename { get; set; }
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Graphics
{
    public class NodeContent
    {
        public ContentIdentity Identity { get; set; }
        /// <summary>
        /// A plain list: adding a child sets no Parent, unlike XNA's NodeContentCollection.
        /// </summary>
        public List<NodeContent> Children { get; } = new List<NodeContent>();
    }

    public class MeshContent : NodeContent
    {
        public List<GeometryContent> Geometry { get; } = new List<GeometryContent>();
    }

    public class GeometryContent
    {
        public MaterialContent Material { get; set; }
        /// <summary>
        /// Only channel names are kept here, on the geometry itself; XNA keeps channels with their
        /// data in Vertices.Channels.
        /// </summary>
        public List<string> VertexChannels { get; } = new List<string>();
    }

    public class MaterialContent
    {
        public Dictionary<string, ExternalReference<TextureContent>> Textures { get; } = new Dictionary<string, ExternalReference<TextureContent>>();
        public Dictionary<string, object> OpaqueData { get; } = new Dictionary<string, object>();
    }

    public static class VertexChannelNames
    {
        public static string TextureCoordinate(int usageIndex) { return "TextureCoordinate" + usageIndex; }
        public static string Tangent(int usageIndex) { return "Tangent" + usageIndex; }
        public static string Binormal(int usageIndex) { return "Binormal" + usageIndex; }
    }

    public static class MeshHelper
    {
        /// <summary>Adds the named channels to each geometry, without their values.</summary>
        public static void CalculateTangentFrames(MeshContent mesh, string textureCoordinateChannelName, string tangentChannelName, string binormalChannelName)
        {
            // The texture coordinate channel name goes unused; XNA reads that channel's values to
            // compute the tangents and binormals.
            foreach(GeometryContent geometry in mesh.Geometry)
                geometry.VertexChannels.AddRange(new[] { tangentChannelName, binormalChannelName });
        }
    }

    public class TextureContent
    {
        public List<MipmapChain> Faces { get; } = new List<MipmapChain>();

        public void ConvertBitmapType(Type newBitmapType)
        {
            foreach(MipmapChain face in Faces)
                for(int i = 0; i < face.Count; i++)
                    face[i] = BitmapContent.Create(newBitmapType, face[i].Width, face[i].Height, face[i].GetVector);
        }

        /// <summary>A chain of one level gets levels halved down to 1x1, each pixel taken from the level above.</summary>
        public void GenerateMipmaps(bool overwriteExistingMipmaps)
        {
            foreach(MipmapChain face in Faces)
            {
                if(face.Count > 1 && !overwriteExistingMipmaps)
                    continue;
                face.RemoveRange(1, face.Count - 1);
                for(BitmapContent above = face[0]; above.Width > 1 || above.Height > 1; above = face[face.Count - 1])
                    face.Add(BitmapContent.Create(above.GetType(), Math.Max(1, above.Width / 2), Math.Max(1, above.Height / 2), (x, y) => above.GetVector(2 * x, 2 * y)));
            }
        }
    }

    public class MipmapChain : List<BitmapContent> { }

    public abstract class BitmapContent
    {
        protected BitmapContent(int width, int height) { Width = width; Height = height; }

        public int Width { get; }
        public int Height { get; }

        internal abstract Vector4 GetVector(int x, int y);
        internal abstract void SetVector(int x, int y, Vector4 value);

        internal static BitmapContent Create(Type bitmapType, int width, int height, Func<int, int, Vector4> pixel)
        {
            var bitmap = (BitmapContent)Activator.CreateInstance(bitmapType, width, height);
            for(int x = 0; x < width; x++)
                for(int y = 0; y < height; y++)
                    bitmap.SetVector(x, y, pixel(x, y));
            return bitmap;
        }
    }

    public class PixelBitmapContent<T> : BitmapContent where T : struct
    {
        private readonly T[] pixels;

        public PixelBitmapContent(int width, int height) : base(width, height) { pixels = new T[width * height]; }

        public T GetPixel(int x, int y) { return pixels[y * Width + x]; }

        public void SetPixel(int x, int y, T value) { pixels[y * Width + x] = value; }

        internal override Vector4 GetVector(int x, int y)
        {
            object pixel = GetPixel(x, y);
            return pixel is Vector4 vector ? vector : ((IPackedVector)pixel).ToVector4();
        }

        internal override void SetVector(int x, int y, Vector4 value)
        {
            object pixel = new T();
            if(pixel is IPackedVector packed)
                packed.PackFromVector4(value);
            SetPixel(x, y, (T)(pixel is Vector4 ? value : pixel));
        }
    }
}

namespace Microsoft.Xna.Framework.Content.Pipeline.Processors
{
    /// <summary>A mesh for each MeshContent at any depth of the tree, a part for each of its geometries.</summary>
    public class ModelProcessor : ContentProcessor<NodeContent, ModelContent>
    {
        public override ModelContent Process(NodeContent input, ContentProcessorContext context)
        {
            var model = new ModelContent();
            AddMeshes(input, model);
            return model;
        }

        private static void AddMeshes(NodeContent node, ModelContent model)
        {
            if(node is MeshContent mesh)
                model.Meshes.Add(new ModelMeshContent { MeshParts = mesh.Geometry.ConvertAll(geometry => new ModelMeshPartContent { Material = geometry.Material }) });
            foreach(NodeContent child in node.Children)
                AddMeshes(child, model);
        }
    }

    public class ModelContent
    {
        public List<ModelMeshContent> Meshes { get; } = new List<ModelMeshContent>();
    }

    public class ModelMeshContent
    {
        public List<ModelMeshPartContent> MeshParts { get; set; }
    }

    public class ModelMeshPartContent
    {
        public MaterialContent Material { get; set; }
        public object Tag { get; set; }
    }
}
