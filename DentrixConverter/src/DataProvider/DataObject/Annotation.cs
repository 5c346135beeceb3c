/*
 * Plain data holder for one annotation: its text, color, font size, start and end coordinates, and
 * a hotspot value.
 */
namespace DentrixConverter.DataProvider.DataObject
{
    internal class Annotation
    {
        public string Text { get; set; }
        public int Color { get; set; }
        public int FontSize { get; set; }
        public int XOrigin { get; set; }
        public int YOrigin { get; set; }
        public int XEnd { get; set; }
        public int YEnd { get; set; }
        public int Hotspot { get; set; }
    }
}
