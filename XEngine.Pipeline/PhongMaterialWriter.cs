/*
 * Serializes a PhongMaterial into compiled content as five values in a fixed order: alpha, diffuse
 * texture name, specular color, specular intensity and specular power.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using XEngine.Framework.Graphics.Materials;
using XEngine.Framework.Pipeline;

namespace XEngine.Pipeline {
    [ContentTypeWriter]
    public class PhongMaterialWriter : ContentTypeWriter<PhongMaterial> {
        protected override void Write(ContentWriter output, PhongMaterial value) {
            // The reader must consume these values in exactly this sequence.
            output.WriteObject<float>(value.Alpha);
            output.WriteObject<String>(value.DiffuseTextureName);
            output.WriteObject<Color>(value.SpecularColor);
            output.WriteObject<float>(value.SpecularIntensity);
            output.WriteObject<float>(value.SpecularPower);
        }

        /// <summary>
        /// The returned name tells the loader to use PhongMaterialReader for this content.
        /// </summary>
        public override String GetRuntimeReader(TargetPlatform targetPlatform) { return typeof(PhongMaterialReader).AssemblyQualifiedName; }
    }
}
