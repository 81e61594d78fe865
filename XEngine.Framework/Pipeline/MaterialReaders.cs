/*
 * Turns serialized material records back into PhongMaterial or NormalMapMaterial objects. Both
 * readers go through ReadPhong, whose type parameter lets the normal-map reader fill a
 * NormalMapMaterial with the shared fields and get it back typed, then read its one extra string
 * after them.
 */
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using XEngine.Framework.Graphics.Materials;

namespace XEngine.Framework.Pipeline
{
    /// <summary>
    /// Reads what PhongMaterialWriter writes.
    /// </summary>
    public class PhongMaterialReader : ContentTypeReader<PhongMaterial>
    {
        protected override PhongMaterial Read(ContentReader input, PhongMaterial existingInstance)
        {
            // An instance the caller passes in is filled in place; otherwise a new one is made.
            return ReadPhong(input, existingInstance ?? new PhongMaterial());
        }

        /// <summary>
        /// Reads the fields in the writers' order.
        /// </summary>
        internal static T ReadPhong<T>(ContentReader input, T material) where T : PhongMaterial
        {
            // The stream carries no field names, so moving any of these reads shifts every value
            // after it.
            material.Alpha = input.ReadObject<float>();
            material.DiffuseTextureName = input.ReadObject<string>();
            material.SpecularColor = input.ReadObject<Color>();
            material.SpecularIntensity = input.ReadObject<float>();
            material.SpecularPower = input.ReadObject<float>();
            return material;
        }
    }

    /// <summary>
    /// Reads what NormalMapMaterialWriter writes.
    /// </summary>
    public class NormalMapMaterialReader : ContentTypeReader<NormalMapMaterial>
    {
        protected override NormalMapMaterial Read(ContentReader input, NormalMapMaterial existingInstance)
        {
            NormalMapMaterial material = PhongMaterialReader.ReadPhong(input, existingInstance ?? new NormalMapMaterial());
            material.NormalTextureName = input.ReadObject<string>();
            return material;
        }
    }
}
