/*
 * A toolbar-style owner-drawn button that paints one of several caller-supplied bitmaps according
 * to enabled, pressed, highlighted and alternate state. It can also draw an LED overlay at the
 * bottom. Mouse handlers set the `_pressed` and `_mouseDown` flags, and `OnPaint` reads them to
 * pick an image. `Click` is raised only while `_allowClick` is set, which `PerformClick` and an
 * in-bounds left release do around their `OnClick` call. Setting `CheckLike` makes the button a
 * toggle whose `_pressed` state persists and is exposed as `Checked`.
 */
namespace RalraTra.Unified_Core.DEXISSpecific
{
    #region Using Directives

    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    using RalraTra.Unified_Core.Properties;

    #endregion

    [DefaultEvent("Click")]
    public class DEXButton : UserControl
    {
        private bool _allowClick;
        private Bitmap _imageNormal;
        private Bitmap _imageNormalAlternate;
        private Bitmap _imageChecked;
        private Bitmap _imageDisabled;
        private Bitmap _imageHighlighted;
        private bool _useAlternateNormalImage;
        private bool _showLED;
        private bool _highlighted;
        private bool _mouseDown;
        /// <summary>
        /// Starts at `DateTime.MinValue`, so the first left press always passes the repeat-press
        /// check in `DexButton_MouseDown`.
        /// </summary>
        private DateTime _mouseDownTime;
        /// <summary>
        /// Holds both the transient press of a plain button and the persistent toggle state of a
        /// check-like button.
        /// </summary>
        private bool _pressed;

        #region Dispose - Disposing

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DEXButton));
            this.SuspendLayout();
            // 
            // DEXButton
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "DEXButton";
            this.Leave += new System.EventHandler(this.DEXButton_FocusLeave);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DexButton_MouseDown);
            this.Enter += new System.EventHandler(this.DEXButton_FocusEnter);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DexButton_MouseUp);
            this.EnabledChanged += new System.EventHandler(this.DexButton_EnabledChanged);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components = null;
        public DEXButton()
        {
            InitializeComponent();
            BackColor = DexisColors.DexisToolbarBackColor;
        }

        public bool Checked
        {
            get
            {
                // A plain button reports false even while it is held down.
                return CheckLike ? _pressed : false;
            }
            set
            {
                if (!CheckLike) return;
                // Changes made from code are ignored while a mouse press is in progress, so they
                // cannot fight the toggle that the release will settle.
                if (_mouseDown) return;
                if (_pressed == value) return;
                _pressed = value;
                Refresh();
            }
        }

        private bool _checkLike = false;
        public bool CheckLike
        {
            get
            {
                return _checkLike;
            }
            set
            {
                _checkLike = value;
            }
        }

        public bool Highlighted
        {
            get
            {
                return _highlighted;
            }
            set
            {
                _highlighted = value;
                Refresh();
            }
        }

        public Bitmap ImageChecked
        {
            get
            {
                return _imageChecked;
            }
            set
            {
                _imageChecked = value;
                if (_pressed) Refresh();
            }
        }

        public Bitmap ImageDisabled
        {
            get
            {
                return _imageDisabled;
            }
            set
            {
                _imageDisabled = value;
                if (!Enabled) Refresh();
            }
        }

        public Bitmap ImageNormal
        {
            get
            {
                return _imageNormal;
            }
            set
            {
                _imageNormal = value;
                if (!_pressed) Refresh();
            }
        }

        public Bitmap ImageNormalAlternate
        {
            get
            {
                return _imageNormalAlternate;
            }
            set
            {
                _imageNormalAlternate = value;
                if (!_pressed) Refresh();
            }
        }

        public Bitmap ImageHighlighted
        {
            get
            {
                return _imageHighlighted;
            }
            set
            {
                _imageHighlighted = value;
                // Only repaints when the new image could be the one on screen.
                if (_highlighted) Refresh();
            }
        }

        public bool UseAlternateNormalImage
        {
            get
            {
                return _useAlternateNormalImage;
            }
            set
            {
                if (_useAlternateNormalImage == value) return;
                _useAlternateNormalImage = value;
                Refresh();
            }
        }

        public bool ShowLED
        {
            get
            {
                return _showLED;
            }
            set
            {
                if (_showLED == value) return;
                _showLED = value;
                Refresh();
            }
        }

        private bool _cropImage = false;
        protected bool CropImage
        {
            get
            {
                return _cropImage;
            }
            set
            {
                _cropImage = value;
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                // Clears a single extended window style bit from the inherited parameters before
                // the window is created.
                cp.ExStyle &= ~0x00010000;
                return cp;
            }
        }

        /// <summary>
        /// Mimics a full press and release: it toggles a check-like button and drops the highlight.
        /// It then raises `Click` through the `_allowClick` gate, which is closed again afterwards.
        /// </summary>
        public void PerformClick()
        {
            if (CheckLike) _pressed = !_pressed;
            _highlighted = false;
            Refresh();
            _allowClick = true;
            OnClick(EventArgs.Empty);
            _allowClick = false;
        }

        protected override void OnClick(EventArgs e)
        {
            // Suppresses every `Click` that does not come from `PerformClick` or an accepted mouse
            // release.
            if (_allowClick) base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Bitmap bmp;
            // Priority is disabled, then pressed, then highlighted (only if a highlight image
            // exists), then alternate, then normal. A null pick falls back to the placeholder
            // resource.
            if (!Enabled) bmp = _imageDisabled;
            else if (_pressed) bmp = _imageChecked;
            else if (_highlighted && (_imageHighlighted != null)) bmp = _imageHighlighted;
            else if (_useAlternateNormalImage) bmp = _imageNormalAlternate;
            else bmp = _imageNormal;
            bmp = bmp ?? Resources.DexButton_Placeholder;
            // Cropping only applies when the bitmap overflows the client area on at least one
            // axis.
            if (CropImage && ((bmp.Size.Width > ClientRectangle.Width) || (bmp.Size.Height > ClientRectangle.Height)))
            {
                Point position = new Point();
                if (bmp.Size.Width > ClientRectangle.Width)
                {
                    // A negative offset centres the overflow. For example, a 48-pixel-wide bitmap
                    // in a 32-pixel control gives X = (32 - 48) / 2 = -8, clipping 8 pixels on
                    // each side.
                    position.X = (Int32)(((float)ClientRectangle.Width - bmp.Size.Width) / 2f);
                }
                if (bmp.Size.Height > ClientRectangle.Height)
                {
                    position.Y = (Int32)(((float)ClientRectangle.Height - bmp.Size.Height) / 2f);
                }
                e.Graphics.DrawImage(bmp, new Rectangle(position, bmp.Size));
            }
            else
            {
                // Without cropping, the bitmap is drawn at its own size from the top-left corner.
                e.Graphics.DrawImage(bmp, new Rectangle(Point.Empty, bmp.Size));
            }
            if (_showLED)
            {
                var led = Resources.LED;
                // The LED is centred horizontally and sits flush with the bottom edge.
                var position = new Point((ClientRectangle.Width - led.Width) / 2, ClientRectangle.Height - led.Height);
                e.Graphics.DrawImage(led, new Rectangle(position, led.Size));
            }
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Return acts as a click and is consumed. Every other key goes to the default dialog
            // handling.
            if (keyData != Keys.Return) return base.ProcessDialogKey(keyData);
            PerformClick();
            return true;
        }

        private void DexButton_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // A left press within the system double-click time of the last accepted press is
            // ignored. This also leaves `_mouseDown` unset, so the matching release does nothing.
            if ((DateTime.Now - _mouseDownTime).TotalMilliseconds < SystemInformation.DoubleClickTime) return;
            _mouseDown = true;
            _mouseDownTime = DateTime.Now;
            // A check-like button toggles on press. A plain button shows its pressed image only
            // until release.
            if (CheckLike) _pressed = !_pressed;
            else _pressed = true;
            _highlighted = false;
            Refresh();
        }

        private void DexButton_MouseUp(object sender, MouseEventArgs e)
        {
            if (!_mouseDown) return;
            _mouseDown = false;
            // A plain button always returns to its unpressed image on release.
            if (!CheckLike && _pressed)
            {
                _pressed = false;
                Refresh();
            }
            // The click fires only if the pointer is released inside the control. A check-like
            // button released outside undoes the toggle made on press.
            if (ClientRectangle.Contains(e.Location))
            {
                _allowClick = true;
                OnClick(EventArgs.Empty);
                _allowClick = false;
            }
            else if (CheckLike)
            {
                _pressed = !_pressed;
                Refresh();
            }
        }

        private void DexButton_EnabledChanged(object sender, EventArgs e)
        {
            Refresh();
        }

        private void DEXButton_FocusEnter(object sender, EventArgs e)
        {
            Highlighted = true;
        }

        private void DEXButton_FocusLeave(object sender, EventArgs e)
        {
            Highlighted = false;
        }
    }
}
