/*
 * Serializes normal-map materials into compiled content and names the runtime type that reads them
 * back.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Serialization.Compiler;
using MG = Microsoft.Xna.Framework;
using XEG = XEngine.Framework.Graphics;

namespace XEngine.Pipeline
{
    [ContentTypeWriter()]
    public class NormalMapMaterialWriter : ContentTypeWriter<XEG.Materials.NormalMapMaterial>
    {
        protected override void Write(ContentWriter output, XEG.Materials.NormalMapMaterial value)
        {
            // The write order is the binary layout, so the runtime reader must read these six
            // values back in this same order.
            output.WriteObject<float>(value.Alpha);
            output.WriteObject<string>(value.DiffuseTextureName);
            output.WriteObject<MG.Graphics.Color>(value.SpecularColor);
            output.WriteObject<float>(value.SpecularIntensity);
            output.WriteObject<float>(value.SpecularPower);
            output.WriteObject<string>(value.NormalTextureName);
        }

        public override string GetRuntimeReader(TargetPlatform targetPlatform)
        {
            // The assembly-qualified name lets the runtime content loader find the reader type in
            // its own assembly.
            return typeof(XEngine.Framework.Pipeline.NormalMapMaterialReader).AssemblyQualifiedName;
        }
    }
}
