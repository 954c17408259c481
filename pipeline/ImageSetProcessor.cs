using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Content.Pipeline;
using Microsoft.Xna.Framework.Content.Pipeline.Graphics;
using Microsoft.Xna.Framework.Content.Pipeline.Processors;

namespace RenroZo.Pipeline
{
    /// <summary>
    /// Design-time twin of the game's RenroZo.LoaderInfo.ImageItemInfo: the stock writers store it
    /// (fields in this order) so that it loads as that type from the game assembly.
    /// </summary>
    [ContentSerializerRuntimeType("RenroZo.LoaderInfo.ImageItemInfo, RenroZo")]
    public class ImageItemContent
    {
        public string FileName;
        public Texture2DContent Image;
    }

    /// <summary>
    /// Builds each image of a set with the stock TextureImporter and TextureProcessor (Color format,
    /// not premultiplied, since the game draws them with BlendState.NonPremultiplied).
    /// The result loads as ImageItemInfo[].
    /// </summary>
    [ContentProcessor(DisplayName = "Image Set Processor - RenroZo")]
    public class ImageSetProcessor : ContentProcessor<List<KeyValuePair<string, string>>, ImageItemContent[]>
    {
        public override ImageItemContent[] Process(List<KeyValuePair<string, string>> input, ContentProcessorContext context)
        {
            var items = new ImageItemContent[input.Count];
            for (var i = 0; i < items.Length; i++)
            {
                var texture = context.BuildAndLoadAsset<TextureContent, TextureContent>(
                    new ExternalReference<TextureContent>(input[i].Value),
                    new TextureImporter(),
                    new TextureProcessor { PremultiplyAlpha = false });
                items[i] = new ImageItemContent { FileName = input[i].Key, Image = (Texture2DContent)texture };
            }
            return items;
        }
    }
}
