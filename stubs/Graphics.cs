// Stand-in for XNA Game Studio 3.1's graphics types: not the real library and no graphics
// device, only the members that this project calls. Buffers keep in memory what a card would.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Microsoft.Xna.Framework.Graphics
{
    public struct Color : IPackedVector
    {
        public byte R, G, B, A;

        public static readonly Color White = new Color(new Vector3(1, 1, 1));

        public Color(Vector3 vector) : this() { PackFromVector4(new Vector4(vector.X, vector.Y, vector.Z, 1)); }

        public Vector4 ToVector4() { return new Vector4(R / 255f, G / 255f, B / 255f, A / 255f); }

        public void PackFromVector4(Vector4 vector)
        {
            R = ToByte(vector.X); G = ToByte(vector.Y); B = ToByte(vector.Z); A = ToByte(vector.W);
        }

        private static byte ToByte(float value) { return (byte)MathF.Round(Math.Clamp(value, 0, 1) * 255); }
    }

    public enum VertexElementFormat { Vector2, Vector3, Byte4, Color }

    public enum VertexElementMethod { Default }

    public enum VertexElementUsage { Position, Normal, TextureCoordinate, BlendIndices, BlendWeight }

    /// <summary>Describes a vertex to the graphics device, which is not rebuilt: it keeps nothing.</summary>
    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat, VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex) { }
    }

    public abstract class GraphicsResource
    {
        private byte[] data = new byte[0];

        public int SizeInBytes { get { return data.Length; } }

        /// <summary>
        /// Replaces the whole store and resizes SizeInBytes to the data's length, unlike XNA, where
        /// a buffer's size is fixed when it is created and SetData writes into it.
        /// </summary>
        public void SetData<T>(T[] data) where T : struct { this.data = MemoryMarshal.AsBytes<T>(data).ToArray(); }

        /// <summary>
        /// An array shorter than the store throws here, where XNA fills only as many elements as
        /// the array holds.
        /// </summary>
        public void GetData<T>(T[] data) where T : struct { this.data.AsSpan().CopyTo(MemoryMarshal.AsBytes(data.AsSpan())); }
    }

    public class VertexBuffer : GraphicsResource { }

    public class IndexBuffer : GraphicsResource { }

    public class ModelMesh
    {
        public object Tag { get; set; }
        public VertexBuffer VertexBuffer { get; set; }
        public IndexBuffer IndexBuffer { get; set; }
    }

    public class Model
    {
        public List<ModelMesh> Meshes { get; } = new List<ModelMesh>();
    }
}

namespace Microsoft.Xna.Framework.Graphics.PackedVector
{
    public interface IPackedVector
    {
        Vector4 ToVector4();
        void PackFromVector4(Vector4 vector);
    }

    /// <summary>Four components in -1..1, each held as a signed byte.</summary>
    public struct NormalizedByte4 : IPackedVector
    {
        private sbyte x, y, z, w;

        public Vector4 ToVector4() { return new Vector4(x / 127f, y / 127f, z / 127f, w / 127f); }

        public void PackFromVector4(Vector4 vector)
        {
            x = ToSByte(vector.X); y = ToSByte(vector.Y); z = ToSByte(vector.Z); w = ToSByte(vector.W);
        }

        private static sbyte ToSByte(float value) { return (sbyte)MathF.Round(Math.Clamp(value, -1, 1) * 127); }
    }
}
