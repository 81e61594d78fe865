/*
 * Converts a texture whose channels hold values in [0,1] into a signed texture holding [-1,1]. It
 * widens pixels to floats, remaps every channel in every face and mip level, then narrows the
 * result to NormalizedByte4 and generates mipmaps.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace XEngine.Pipeline {
    [ContentProcessor(DisplayName = "Texture (Normal Map) - XEngine")]
    public class NormalMapProcessor : ContentProcessor<TextureContent, TextureContent> {
        public override TextureContent Process(TextureContent input, ContentProcessorContext context) {
            input.ConvertBitmapType(typeof(PixelBitmapContent<Vector4>));

            foreach(MipmapChain face in input.Faces)
                foreach(PixelBitmapContent<Vector4> mip in face)
                    for(int x = 0; x < mip.Width; x++)
                        for(int y = 0; y < mip.Height; y++) {
                            Vector4 pixel = mip.GetPixel(x, y);
                            // Maps 0 to -1, 0.5 to 0 and 1 to 1. Alpha is remapped too.
                            mip.SetPixel(x, y, (2f * pixel) - Vector4.One);
                        }

            input.ConvertBitmapType(typeof(PixelBitmapContent<NormalizedByte4>));

            input.GenerateMipmaps(false);

            return input;
        }
    }
}
