using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace RalraTra.Unified_Core.Implants
{
    /// <summary>
    /// The drawing of one implant, read from its family file: the Implant element with the given
    /// Id gives Width and Height (millimetres) and an optional Image child (a base64 PNG of the
    /// implant drawn upright); ImageWidth and ImageHeight are that picture's size in pixels.
    /// </summary>
    public class ImplantModel
    {
        public ImplantModel(Stream stream, Guid id)
        {
            XElement root = XElement.Load(new XmlTextReader(stream) { XmlResolver = null });
            XElement element = root.Elements("Implant").FirstOrDefault(el => (string)el.Attribute("Id") != null && new Guid((string)el.Attribute("Id")) == id);
            if (element == null)
                throw new ApplicationException(string.Format(Properties.Resources.StringUnknownImplant, id, string.Empty));

            Width = float.Parse((string)element.Attribute("Width") ?? "0", CultureInfo.InvariantCulture);
            Height = float.Parse((string)element.Attribute("Height") ?? "0", CultureInfo.InvariantCulture);
            string image = (string)element.Element("Image");
            if (!string.IsNullOrEmpty(image))
            {
                using (var imageStream = new MemoryStream(Convert.FromBase64String(image.Trim())))
                using (var bitmap = new Bitmap(imageStream))
                    Image = new Bitmap(bitmap);
                ImageWidth = Image.Width;
                ImageHeight = Image.Height;
            }
        }

        public float Width { get; private set; }

        public float Height { get; private set; }

        public float ImageWidth { get; private set; }

        public float ImageHeight { get; private set; }

        /// <summary>
        /// Null when the family file holds no picture; the implant is then drawn as its outline.
        /// </summary>
        public Bitmap Image { get; private set; }
    }
}
