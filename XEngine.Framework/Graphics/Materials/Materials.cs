using Microsoft.Xna.Framework.Graphics;

namespace XEngine.Framework.Graphics.Materials
{
    /// <summary>
    /// Base of the materials that the content pipeline stores in each mesh part's Tag.
    /// </summary>
    public abstract class Material
    {
    }

    /// <summary>
    /// Phong lighting parameters and the diffuse texture of a mesh part.
    /// </summary>
    public class PhongMaterial : Material
    {
        public float Alpha { get; set; }
        public string DiffuseTextureName { get; set; }
        public Color SpecularColor { get; set; }
        public float SpecularIntensity { get; set; }
        public float SpecularPower { get; set; }
    }

    /// <summary>
    /// A Phong material whose mesh part also has a normal map.
    /// </summary>
    public class NormalMapMaterial : PhongMaterial
    {
        public string NormalTextureName { get; set; }
    }
}
