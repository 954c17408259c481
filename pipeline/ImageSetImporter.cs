using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Content.Pipeline;

namespace RenroZo.Pipeline
{
    /// <summary>
    /// Reads an image set (.imgset): one "FileName-key png-path" pair a line, the path relative to the .imgset file.
    /// Gives the pairs with full paths, in file order.
    /// </summary>
    [ContentImporter(".imgset", DisplayName = "Image Set Importer - RenroZo", DefaultProcessor = "ImageSetProcessor")]
    public class ImageSetImporter : ContentImporter<List<KeyValuePair<string, string>>>
    {
        public override List<KeyValuePair<string, string>> Import(string filename, ContentImporterContext context)
        {
            var directory = Path.GetDirectoryName(Path.GetFullPath(filename));
            var entries = new List<KeyValuePair<string, string>>();
            foreach (var line in File.ReadAllLines(filename))
            {
                var parts = line.Split(new[] { ' ', '\t' }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 0)
                {
                    continue;
                }
                if (parts.Length != 2 || parts[1].Trim().Length == 0)
                {
                    throw new InvalidContentException("Expected \"<FileName> <png path>\", got \"" + line + "\".", new ContentIdentity(filename));
                }
                entries.Add(new KeyValuePair<string, string>(parts[0], Path.Combine(directory, parts[1].Trim())));
            }
            return entries;
        }
    }
}
