/*
 * Runs ModelXProcessor and NormalMapProcessor through the pipeline types and checks which material
 * each texture name yields, the tangent channels added, the conversion of colours to signed bytes
 * with mipmaps, and that each material's writer and runtime reader give back an equal object. All
 * tests share one temporary folder, in which every call to Process writes an empty "Rock -
 * Normal.png".
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using XEngine.Framework.Graphics.Materials;
using XEngine.Pipeline;
using Xunit;

public class PipelineTests
{
    private static readonly string folder = Directory.CreateTempSubdirectory().FullName;

    /// <summary>Processes a model whose one mesh, two nodes down, has a material naming the texture.</summary>
    private static (object, GeometryContent) Process(string texture)
    {
        File.WriteAllText(Path.Combine(folder, "Rock - Normal.png"), "");
        var geometry = new GeometryContent { Material = new MaterialContent() };
        // An empty name stays empty instead of being joined to the folder; the theory expects a
        // null diffuse name for it.
        geometry.Material.Textures["Texture"] = new ExternalReference<TextureContent>(texture == "" ? "" : Path.Combine(folder, texture));
        geometry.Material.OpaqueData["Alpha"] = 0.5f;
        geometry.Material.OpaqueData["SpecularColor"] = new Vector3(1, 0, 0);
        geometry.Material.OpaqueData["SpecularPower"] = 8f;
        var mesh = new MeshContent { Geometry = { geometry } };
        // The mesh sits two levels below the root, so the processor must walk nested nodes to find
        // it.
        var root = new NodeContent { Identity = new ContentIdentity { SourceFilename = Path.Combine(folder, "model.x") }, Children = { new NodeContent { Children = { mesh } } } };
        return (new ModelXProcessor().Process(root, new ContentProcessorContext()).Meshes[0].MeshParts[0].Tag, geometry);
    }

    [Fact]
    public void ModelProcessorGivesNormalMapMaterialWhereNormalTextureIsBeside()
    {
        var (tag, geometry) = Process("Rock - Diffuse.png");

        Assert.Equal(new[] { "Tangent0", "Binormal0" }, geometry.VertexChannels);
        var material = Assert.IsType<NormalMapMaterial>(tag);
        // The expected normal name has no folder or extension and keeps the _0 that BuildAsset
        // appends, as in Rock - Normal_0.xnb.
        Assert.Equal(("Rock - Diffuse", "Rock - Normal_0"), (material.DiffuseTextureName, material.NormalTextureName));
        Assert.Equal((0.5f, new Color(new Vector3(1, 0, 0)), 8f), (material.Alpha, material.SpecularColor, material.SpecularPower));
    }

    [Theory]
    [InlineData("Wood.png", "Wood")]
    [InlineData("Moss - Diffuse.png", "Moss - Diffuse")]
    [InlineData("", null)]
    public void ModelProcessorGivesPhongMaterialWithoutNormalTexture(string texture, string diffuseTextureName)
    {
        Assert.Equal(diffuseTextureName, Assert.IsType<PhongMaterial>(Process(texture).Item1).DiffuseTextureName);
    }

    [Fact]
    public void NormalMapProcessorMapsColoursToSignedBytesWithMipmaps()
    {
        // A 4x2 level halves to 2x1 and then 1x1, giving the three levels asserted below.
        var bitmap = new PixelBitmapContent<Color>(4, 2);
        bitmap.SetPixel(0, 0, new Color { R = 0, G = 128, B = 255, A = 255 });
        var texture = new TextureContent { Faces = { new MipmapChain { bitmap } } };

        MipmapChain levels = new NormalMapProcessor().Process(texture, new ContentProcessorContext()).Faces[0];

        Assert.Equal(3, levels.Count);
        Vector4 pixel = ((PixelBitmapContent<NormalizedByte4>)levels[0]).GetPixel(0, 0).ToVector4();
        // The 0.01 tolerance admits one signed-byte step, 1/127 ≈ 0.0079.
        Assert.Equal(new[] { -1f, 0f, 1f, 1f }, new[] { pixel.X, pixel.Y, pixel.Z, pixel.W }, (a, b) => Math.Abs(a - b) < 0.01f);
    }

    [Theory]
    [InlineData("Rock - Diffuse.png", typeof(NormalMapMaterial))]
    [InlineData("Wood.png", typeof(PhongMaterial))]
    public void MaterialWritersRoundTripThroughTheirRuntimeReaders(string texture, Type materialType)
    {
        object material = Process(texture).Item1;
        var stream = new MemoryStream();
        new ContentWriter(stream).WriteObject(material);
        stream.Position = 0;

        // Asking for object leaves the reader to be chosen from the name in the stream, so the
        // material type is decided by what was written.
        object read = new ContentReader(stream).ReadObject<object>();

        Assert.IsType(materialType, read);
        // Compared member by member, so any property not written and read back with the same value
        // fails the test.
        Assert.Equivalent(material, read, strict: true);
    }
}
