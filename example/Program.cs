/*
 * Runs the XEngine model and normal map processors and the skinning animator on small built-in
 * inputs and prints the results. Each processed part's Tag is written with ContentWriter and read
 * back, so the printout shows the material as its runtime reader rebuilds it. The triangle is read
 * as polygon 0, and its centroid is printed before and after a pose is set.
 */
using System;
using System.IO;
using System.Linq;
using Elleza.Xna.Animation;
using Elleza.Xna.Animation.LED;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;
using XEngine.Framework.Graphics.Materials;
using XEngine.Pipeline;

// Does the content pipeline host's part: a mesh for each diffuse texture path given, through the
// XEngine processors and writers; then a normal map, and a triangle whose bone moves.
var meshes = new NodeContent();
// With no arguments this loop adds nothing and args[0] below throws IndexOutOfRangeException, so
// at least one texture path is needed.
foreach(string texture in args)
{
    var material = new MaterialContent();
    material.Textures["Texture"] = new ExternalReference<TextureContent>(Path.GetFullPath(texture));
    material.OpaqueData["Alpha"] = 1f;
    material.OpaqueData["SpecularColor"] = new Vector3(1, 1, 1);
    material.OpaqueData["SpecularPower"] = 16f;
    var mesh = new MeshContent();
    mesh.Geometry.Add(new GeometryContent { Material = material });
    meshes.Children.Add(mesh);
}
var root = new NodeContent { Identity = new ContentIdentity { SourceFilename = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), "model.x") } };
root.Children.Add(meshes);
foreach(var part in new ModelXProcessor().Process(root, new ContentProcessorContext()).Meshes.SelectMany(mesh => mesh.MeshParts))
{
    var stream = new MemoryStream();
    new ContentWriter(stream).WriteObject(part.Tag);
    stream.Position = 0;
    // ReadObject<PhongMaterial> makes whatever reader the stream names, so a NormalMapMaterial
    // comes back too and passes the cast because it derives from PhongMaterial.
    var material = new ContentReader(stream).ReadObject<PhongMaterial>();
    Color specular = material.SpecularColor;
    Console.WriteLine($"{material.GetType().Name}: diffuse '{material.DiffuseTextureName}', alpha {material.Alpha}, specular ({specular.R}, {specular.G}, {specular.B}, {specular.A})"
        + $" intensity {material.SpecularIntensity} power {material.SpecularPower}" + (material is NormalMapMaterial normalMap ? $", normal '{normalMap.NormalTextureName}'" : ""));
}

// Only pixel (0, 0) is set, to R and G 128 (127.5 rounds to even), B 255 and alpha 255; the other
// fifteen pixels stay all zero.
var bitmap = new PixelBitmapContent<Color>(4, 4);
bitmap.SetPixel(0, 0, new Color(new Vector3(0.5f, 0.5f, 1)));
var normalTexture = new TextureContent();
normalTexture.Faces.Add(new MipmapChain { bitmap });
MipmapChain levels = new NormalMapProcessor().Process(normalTexture, new ContentProcessorContext()).Faces[0];
Vector4 pixel = ((PixelBitmapContent<NormalizedByte4>)levels[0]).GetPixel(0, 0).ToVector4();
Console.WriteLine($"Normal map: {levels.Count} levels, first pixel ({pixel.X:0.00}, {pixel.Y:0.00}, {pixel.Z:0.00}, {pixel.W:0.00})");

// Each vertex has half its weight on bone 1.
var vertices = new VertexBuffer();
vertices.SetData(new[] { new Vector3(0, 0, 0), new Vector3(3, 0, 0), new Vector3(0, 3, 0) }
    .Select(position => new VertexPositionNormalTextureWeight(position, new Vector3(), new Vector2(), new byte[] { 1, 1, 0, 0 }, null)).ToArray());
var indices = new IndexBuffer();
indices.SetData(new short[] { 0, 1, 2 });
var triangle = new Model();
triangle.Meshes.Add(new ModelMesh { VertexBuffer = vertices, IndexBuffer = indices });
var animator = new ModelAnimator(triangle);
CollisionInfo polygon = animator.getCollisionInfo(0, 0);
void Print(string when, Vector3 point) { Console.WriteLine($"Centroid {when}: ({point.X}, {point.Y}, {point.Z})"); }
// Nothing raises this handler; it is invoked directly below, after the new pose, so it reads the
// moved vertices.
AnimationEventHandler bonesMoved = (sender, e) => Print("after bone 1 moved", polygon.getAveragePoint());
// No pose is set yet, so vertices keep their stored positions and the centroid is (1, 1, 0).
Print("at rest", polygon.getAveragePoint());
// Bone 0 is identity and bone 1 adds 4 to z through M43; with half of each vertex's weight on bone
// 1, each vertex rises 2 and the next centroid is (1, 1, 2).
animator.setBoneTransforms(new[] { new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1 }, new Matrix { M11 = 1, M22 = 1, M33 = 1, M44 = 1, M43 = 4 } });
bonesMoved(animator, EventArgs.Empty);
