/*
 * Shows hue and saturation sliders for an image and, on every slider change, recolours a working
 * copy from an untouched copy, so adjustments never compound. The two slider values become one
 * GDI+ colour matrix, which is applied while the untouched copy is drawn over the working one.
 * ImageChanged then tells the owner to read Image again.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.CosmeticObjects
{
    /// <summary>
    /// Adjusts the hue and saturation of a cosmetic object. Each change of a slider makes Image
    /// the object as given, adjusted, and raises ImageChanged; the alpha channel is kept.
    /// </summary>
    public class AdjustCosmeticObjectDialog : Form
    {
        /// <summary>
        /// Degrees of hue rotation; 0 leaves the colours as they are.
        /// </summary>
        private readonly TrackBar _hue = new TrackBar { Minimum = -180, Maximum = 180, TickFrequency = 30, Width = 260 };
        /// <summary>
        /// Percent change of saturation, which Adjust maps to a factor from 0 to 2.
        /// </summary>
        private readonly TrackBar _saturation = new TrackBar { Minimum = -100, Maximum = 100, TickFrequency = 20, Width = 260 };
        private Bitmap _original;
        private Bitmap _image;

        public event EventHandler ImageChanged;

        public AdjustCosmeticObjectDialog()
        {
            Text = Resources.StringHue + " / " + Resources.StringSaturation;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = DexisColors.DexisBackColor;
            ClientSize = new Size(360, 150);
            var ok = new Button { Text = Resources.StringOk, DialogResult = DialogResult.OK, Location = new Point(190, 115) };
            var cancel = new Button { Text = Resources.StringCancel, DialogResult = DialogResult.Cancel, Location = new Point(275, 115) };
            Controls.Add(new Label { Text = Resources.StringHue, Location = new Point(10, 15), AutoSize = true });
            Controls.Add(new Label { Text = Resources.StringSaturation, Location = new Point(10, 65), AutoSize = true });
            _hue.Location = new Point(90, 10);
            _saturation.Location = new Point(90, 60);
            Controls.AddRange(new Control[] { _hue, _saturation, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            _hue.ValueChanged += (s, e) => Adjust();
            _saturation.ValueChanged += (s, e) => Adjust();
        }

        /// <summary>
        /// Setting takes a copy of the object; getting gives the adjusted object.
        /// </summary>
        public Bitmap Image
        {
            get { return _image; }
            set
            {
                Utility.SafeDispose(_original);
                Utility.SafeDispose(_image);
                // Both bitmaps are copies, so the caller keeps ownership of value; the getter
                // hands out the dialog's own bitmap, which the dialog disposes along with itself.
                _original = new Bitmap(value);
                _image = new Bitmap(value);
            }
        }

        private void Adjust()
        {
            // Slider changes made before Image is set do nothing.
            if (_original == null) return;
            using (var attributes = new ImageAttributes())
            using (Graphics g = Graphics.FromImage(_image))
            {
                // GDI+ multiplies colours as row vectors, so the saturation matrix on the left is
                // applied before the hue rotation. A slider value of -100 gives factor 0, where
                // every output channel is 0.3086 R + 0.6094 G + 0.0820 B, a gray.
                attributes.SetColorMatrix(new ColorMatrix(Multiply(SaturationMatrix(1 + _saturation.Value / 100f), HueMatrix(_hue.Value))));
                // SourceCopy overwrites the working pixels, alpha included, instead of blending
                // the new result onto the previous one.
                g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                g.DrawImage(_original, new Rectangle(Point.Empty, _image.Size), 0, 0, _image.Width, _image.Height, GraphicsUnit.Pixel, attributes);
            }
            if (ImageChanged != null) ImageChanged(this, EventArgs.Empty);
        }

        // Luminance weights of red, green and blue.
        private const float LR = 0.3086f, LG = 0.6094f, LB = 0.0820f;

        private static float[][] SaturationMatrix(float s)
        {
            // Factor 1 gives the identity matrix; above 1, colours move away from gray.
            float r = (1 - s) * LR, g = (1 - s) * LG, b = (1 - s) * LB;
            return new[]
            {
                new[] { r + s, r, r, 0f, 0f },
                new[] { g, g + s, g, 0f, 0f },
                new[] { b, b, b + s, 0f, 0f },
                new[] { 0f, 0f, 0f, 1f, 0f },
                new[] { 0f, 0f, 0f, 0f, 1f },
            };
        }

        /// <summary>
        /// A turn of the colours about the gray axis, which keeps the luminance.
        /// </summary>
        private static float[][] HueMatrix(float degrees)
        {
            // At 0 degrees c is 1 and s is 0, and the matrix reduces to the identity.
            float c = (float)Math.Cos(degrees * Math.PI / 180), s = (float)Math.Sin(degrees * Math.PI / 180);
            return new[]
            {
                new[] { LR + c * (1 - LR) - s * LR, LR - c * LR + s * 0.143f, LR - c * LR - s * (1 - LR), 0f, 0f },
                new[] { LG - c * LG - s * LG, LG + c * (1 - LG) + s * 0.140f, LG - c * LG + s * LG, 0f, 0f },
                new[] { LB - c * LB + s * (1 - LB), LB - c * LB - s * 0.283f, LB + c * (1 - LB) + s * LB, 0f, 0f },
                new[] { 0f, 0f, 0f, 1f, 0f },
                new[] { 0f, 0f, 0f, 0f, 1f },
            };
        }

        /// <summary>
        /// Plain 5 by 5 product of a times b, with each entry summed from zero.
        /// </summary>
        private static float[][] Multiply(float[][] a, float[][] b)
        {
            var m = new float[5][];
            for (int i = 0; i < 5; i++)
            {
                m[i] = new float[5];
                for (int j = 0; j < 5; j++)
                    for (int k = 0; k < 5; k++)
                        m[i][j] += a[i][k] * b[k][j];
            }
            return m;
        }

        protected override void Dispose(bool disposing)
        {
            // Frees both copies, so a bitmap taken from Image can no longer be used after this.
            if (disposing)
            {
                Utility.SafeDispose(_original);
                Utility.SafeDispose(_image);
            }
            base.Dispose(disposing);
        }
    }
}
