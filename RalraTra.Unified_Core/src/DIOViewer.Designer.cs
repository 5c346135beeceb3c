using System;
using System.Drawing;
using System.Windows.Forms;
using RalraTra.Unified_Core.Annotations;
using RalraTra.Unified_Core.Implants;

namespace RalraTra.Unified_Core
{
    public partial class DIOViewer
    {
        #region Backing fields of the events and properties
        private EventHandler _blendModeChanged;
        private EventHandler _selectionModeChanged;
        private EventHandler _selectionModeChangedViaRightClick;
        private EventHandler _pullModeChanged;
        private EventHandler _annotationSelectedChanged;
        private EventHandler<MeasurementEventArgs> _measurementEvent;
        private EventHandler _whitenModeChanged;
        private EventHandler _cosmeticModeChanged;
        private SpotSizes _spotSize;
        private AnnotationType _annotationTypeForEdit;
        private bool _invalidImplants;
        private float _averageDensity;
        private Implant _selectedImplant;
        private bool _implantReplaceMode;
        #endregion

        /// <summary>
        /// Raised when a rectangle density measurement or a calibration is complete.
        /// </summary>
        public event EventHandler<MeasurementEventArgs> DensityMeasurementComplete;

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // DIOViewer
            // 
            this.BackColor = System.Drawing.Color.Black;
            this.DoubleBuffered = true;
            this.Name = "DIOViewer";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.DIOViewer_Paint);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.DIOViewer_MouseMove);
            this.MouseLeave += new System.EventHandler(this.DIOViewer_MouseLeave);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.DIO_KeyDown);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
