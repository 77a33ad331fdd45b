/*
 * Hand-written: the add-in's resources, embedded in its assembly. GetObject gives a resource's
 * bytes by name: "logo", the ribbon buttons' image, and "pvBlocks", the drawing of the pipe
 * blocks that LoadBlocks copies in.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Pipes.Properties
{
    internal class Resources
    {
        private class EmbeddedResources : ResourceManager
        {
            public override object GetObject(string name)
            {
                return GetObject(name, null);
            }

            public override object GetObject(string name, CultureInfo culture)
            {
                using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("Pipes.Resources." + name))
                {
                    if (stream == null)
                        return null;
                    MemoryStream bytes = new MemoryStream();
                    stream.CopyTo(bytes);
                    return bytes.ToArray();
                }
            }
        }

        private static ResourceManager resourceMan = new EmbeddedResources();

        internal static ResourceManager ResourceManager
        {
            get { return resourceMan; }
        }

        internal static Bitmap logo
        {
            get { return new Bitmap(new MemoryStream((byte[])ResourceManager.GetObject("logo"))); }
        }
    }
}
