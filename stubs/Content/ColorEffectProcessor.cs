// Stand-in for a renderer part: the shader effect\color (Content/effect/color.fx) cannot be compiled
// on this platform (MonoGame's shader compiler mgfxc needs Wine with a Windows .NET). This content
// processor ignores the .fx text and writes an MGFX effect (version 10, OpenGL profile, the layout that
// Effect in MonoGame.Framework.DesktopGL 3.8.6 reads) with the float4 parameter value1 and one technique
// whose one pass has no shaders of its own: sprites draw with SpriteBatch's shaders, and the colour
// effect is not shown.
using System.IO;
using System.Text;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace RenroZo.Pipeline
{
    [ContentProcessor(DisplayName = "Color Effect Stand-in - RenroZo")]
    public class ColorEffectProcessor : ContentProcessor<EffectContent, CompiledEffectContent>
    {
        public override CompiledEffectContent Process(EffectContent input, ContentProcessorContext context)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream))
            {
                var signature = Encoding.ASCII.GetBytes("MGFX");
                writer.Write(signature);
                writer.Write((byte)10);     // MGFX version
                writer.Write((byte)0);      // profile: OpenGL
                writer.Write(0x526F6C43);   // effect key (the device caches effects by it)
                writer.Write(0);            // constant buffers
                writer.Write(0);            // shaders
                writer.Write(1);            // parameters:
                writer.Write((byte)1);      //   class Vector
                writer.Write((byte)3);      //   type Single
                writer.Write("value1");
                writer.Write("");           //   semantic
                writer.Write(0);            //   annotations
                writer.Write((byte)1);      //   rows
                writer.Write((byte)4);      //   columns
                writer.Write(0);            //   elements
                writer.Write(0);            //   struct members
                for (var i = 0; i < 4; i++)
                {
                    writer.Write(0f);
                }
                writer.Write(1);            // techniques:
                writer.Write("Technique1");
                writer.Write(0);            //   annotations
                writer.Write(1);            //   passes:
                writer.Write("Pass1");
                writer.Write(0);            //     annotations
                writer.Write(-1);           //     vertex shader: none
                writer.Write(-1);           //     pixel shader: none
                writer.Write(false);        //     blend state: none
                writer.Write(false);        //     depth-stencil state: none
                writer.Write(false);        //     rasterizer state: none
                writer.Write(signature);    // end mark
            }
            return new CompiledEffectContent(stream.ToArray());
        }
    }
}
