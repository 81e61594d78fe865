/*
 * Builds XNA models and attaches an engine material to each mesh part. Process first computes
 * tangent frames across the whole node tree, then runs the standard model processing, then records
 * the model file's folder in a field. CreateMaterial then reads that folder when it looks for a
 * normal map beside the model. Each part gets a Phong material, or a normal-map material when a
 * file named like its diffuse texture but with " - Normal" is found; that file is built through
 * NormalMapProcessor.
 */
using System;
using System.IO;
using XPG = Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using XP = Microsoft.Xna.Framework.Content.Pipeline;
using XEG = XEngine.Framework.Graphics;

namespace XEngine.Pipeline
{
    [XP.ContentProcessorAttribute(DisplayName = "Model - XEngine")]
    public class ModelXProcessor : XP.Processors.ModelProcessor
    {
        /// <summary>
        /// Set once per Process call, before any CreateMaterial call; it is the only folder
        /// searched for normal maps.
        /// </summary>
        private DirectoryInfo sourceDirectory;

        public override XP.Processors.ModelContent Process(XPG.NodeContent input, XP.ContentProcessorContext context)
        {
            // Runs before base.Process so the tangent and binormal channels already exist when the
            // base processor builds the vertex data.
            CalculateTangentsAndBinormals(input);

            XP.Processors.ModelContent model = base.Process(input, context);

            // Must be assigned before the material loop below, because CreateMaterial searches
            // this folder.
            this.sourceDirectory = Directory.GetParent(input.Identity.SourceFilename);

            foreach(var mesh in model.Meshes)
                foreach(var meshPart in mesh.MeshParts)
                    meshPart.Tag = CreateMaterial(meshPart.Material, context);

            return model;
        }

        
        /// <summary>
        /// Recurses depth-first over every node; only MeshContent nodes get tangent frames, derived
        /// from texture coordinate channel 0.
        /// </summary>
        private void CalculateTangentsAndBinormals(XPG.NodeContent input)
        {
            var inputAsMesh = input as XPG.MeshContent;

            if(inputAsMesh != null)
                XPG.MeshHelper.CalculateTangentFrames(inputAsMesh, XPG.VertexChannelNames.TextureCoordinate(0),
                                                      XPG.VertexChannelNames.Tangent(0), XPG.VertexChannelNames.Binormal(0));

            foreach(XPG.NodeContent child in input.Children)
                CalculateTangentsAndBinormals(child);
        }

        
        private XEG.Materials.Material CreateMaterial(XPG.MaterialContent materialContent, XP.ContentProcessorContext context)
        {
            object materialAlpha;
            XP.ExternalReference<XPG.TextureContent> diffuseTextureExternalRefence;
            FileInfo diffuseTextureInfo = null, normalTextureInfo = null;
            XEG.Materials.PhongMaterial material = new XEG.Materials.PhongMaterial();
            object specularColor;
            object specularPower;

            if(   materialContent.Textures.TryGetValue("Texture", out diffuseTextureExternalRefence)
               && diffuseTextureExternalRefence.Filename.Length > 0)
            {
                diffuseTextureInfo = new FileInfo(diffuseTextureExternalRefence.Filename);

                // For "Brick - Diffuse.png" endIndex is 5 and the prefix is "Brick"; a name
                // lacking " - Diffuse", or starting with it (index 0), keeps the Phong material.
                int endIndex = diffuseTextureInfo.Name.IndexOf(" - Diffuse");
                
                if(endIndex > 0)
                {
                    string prefix = diffuseTextureInfo.Name.Substring(0, endIndex);

                    // Accepts any extension and takes the first match, e.g. "Brick - Normal.png".
                    var normalFiles = sourceDirectory.GetFiles(prefix + " - Normal.*");

                    if(normalFiles.Length > 0)
                    {
                        normalTextureInfo = normalFiles[0];
                        material = new XEG.Materials.NormalMapMaterial();
                    }
                }
            }
            
            if(material is XEG.Materials.NormalMapMaterial)
            {
                var normalTextureReference = new XP.ExternalReference<XPG.TextureContent>(normalTextureInfo.FullName);

                // Replaces the source file info with the built asset's output path, so the name
                // stored below refers to the processed normal map.
                normalTextureInfo = new FileInfo(context.BuildAsset<XPG.TextureContent, XPG.TextureContent>(
                                                   normalTextureReference, typeof(NormalMapProcessor).Name).Filename);
            }

            // The unboxing casts need Alpha and SpecularPower stored as floats and SpecularColor
            // as a Vector3; any other stored type throws.
            if(materialContent.OpaqueData.TryGetValue("Alpha", out materialAlpha))
                material.Alpha = (float)materialAlpha;

            if(materialContent.OpaqueData.TryGetValue("SpecularColor", out specularColor))
                material.SpecularColor = new Microsoft.Xna.Framework.Graphics.Color((Microsoft.Xna.Framework.Vector3)specularColor);

            if(materialContent.OpaqueData.TryGetValue("SpecularPower", out specularPower))
                material.SpecularPower = (float)specularPower;

            if(diffuseTextureInfo != null)
            {
                // Stores the file name without its extension, e.g. "Brick - Diffuse.png" becomes
                // "Brick - Diffuse".
                material.DiffuseTextureName = diffuseTextureInfo.Name.Replace(diffuseTextureInfo.Extension, "");
                
                if(material is XEG.Materials.NormalMapMaterial)
                    ((XEG.Materials.NormalMapMaterial)material).NormalTextureName = normalTextureInfo.Name.Replace(normalTextureInfo.Extension, "");
            }

            return material;
        }
    }
}
