using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RalraTra.DexBusinessObjects;
using RalraTra.Unified_Core;
using RalraTra.Unified_Core.DEXISSpecific.Preferences;

namespace Viewer.Tests
{
    /// <summary>
    /// A viewer on a shown form with a generated picture, driven through its own mouse and key
    /// handlers. The picture is 80 x 80 in a 160 x 160 view, so client (2x, 2y) is image (x, y).
    /// </summary>
    internal class TestViewer : DIOViewer
    {
        private readonly Form _form = new Form { ClientSize = new Size(160, 160), StartPosition = FormStartPosition.Manual, Location = new Point(0, 0) };

        public TestViewer(RasterImage picture, DexImage dexImage)
        {
            Size = new Size(160, 160);
            _form.Controls.Add(this);
            _form.Show();
            DexImage = dexImage ?? new DexImage();
            DIO = new DynamicImageObject(picture);
            Paint();
        }

        /// <summary>The view as painted, in client pixels.</summary>
        public Bitmap Paint()
        {
            return (Bitmap)PaintToImage();
        }

        public Color Shown(int imageX, int imageY)
        {
            using (Bitmap view = Paint())
                return view.GetPixel(2 * imageX + 1, 2 * imageY + 1);
        }

        public void Down(int x, int y, MouseButtons button = MouseButtons.Left) { OnMouseDown(new MouseEventArgs(button, 1, 2 * x, 2 * y, 0)); }
        public void Move(int x, int y, MouseButtons button = MouseButtons.None) { OnMouseMove(new MouseEventArgs(button, 0, 2 * x, 2 * y, 0)); }
        public void Up(int x, int y, MouseButtons button = MouseButtons.Left) { OnMouseUp(new MouseEventArgs(button, 1, 2 * x, 2 * y, 0)); }
        public void Click(int x, int y, MouseButtons button = MouseButtons.Left) { Down(x, y, button); Up(x, y, button); }
        public void Key(Keys key) { OnKeyDown(new KeyEventArgs(key)); }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing) _form.Dispose();
        }

        /// <summary>
        /// 8-bit gray, value(x, y) = 2 * x + y + 20.
        /// </summary>
        public static unsafe RasterImage Gray()
        {
            var image = new RasterImage(80, 80, 8, true);
            for (int y = 0; y < 80; y++)
                for (int x = 0; x < 80; x++)
                    image.Scan[y * image.Stride + x] = (byte)(2 * x + y + 20);
            return image;
        }

        public static int Value(int x, int y) { return 2 * x + y + 20; }

        /// <summary>
        /// Settings files as the host program sets them; returns their folder.
        /// </summary>
        public static string FreshSettings()
        {
            string folder = Path.Combine(Path.GetTempPath(), "ViewerTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "Data"));
            DEXISPreferences.InitializeIniFilePaths(Path.Combine(folder, "DEXIS.ini"), Path.Combine(folder, "DEXIS_User.ini"));
            DEXISPreferences.Data.DataDirectory = Path.Combine(folder, "Data");
            return folder;
        }

        /// <summary>
        /// Answers the next modal dialog of type T once it is shown.
        /// </summary>
        public static void Answer<T>(Action<T> answer) where T : Form
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                foreach (Form form in Application.OpenForms)
                    if (form is T && form.Visible)
                    {
                        Application.Idle -= idle;
                        answer((T)form);
                        return;
                    }
            };
            Application.Idle += idle;
        }
    }
}
