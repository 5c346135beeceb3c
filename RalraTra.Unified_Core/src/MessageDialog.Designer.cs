namespace RalraTra.Unified_Core
{
	partial class MessageDialog
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MessageDialog));
			this.MessageButton1 = new System.Windows.Forms.Button();
			this.MessageButton2 = new System.Windows.Forms.Button();
			this.MessageButton3 = new System.Windows.Forms.Button();
			this.panel1 = new System.Windows.Forms.Panel();
			this._rasterImageViewer = new RalraTra.Unified_Core.RasterImageViewer();
			this.MessageImageLeft = new System.Windows.Forms.PictureBox();
			this.MessageDialogQuestion = new System.Windows.Forms.Label();
			this.panel2 = new System.Windows.Forms.Panel();
			this.MessageHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.MessageImageLeft)).BeginInit();
			this.panel2.SuspendLayout();
			this.SuspendLayout();
			resources.ApplyResources(this.MessageButton1, "MessageButton1");
			this.MessageButton1.Name = "MessageButton1";
			this.MessageHelp.SetPDFBookmark(this.MessageButton1, "MessageDialog");
			this.MessageButton1.UseVisualStyleBackColor = true;
			this.MessageButton1.Click += new System.EventHandler(this.MessageButton1Click);
			// 
			// MessageButton2
			// 
			resources.ApplyResources(this.MessageButton2, "MessageButton2");
			this.MessageButton2.Name = "MessageButton2";
			this.MessageHelp.SetPDFBookmark(this.MessageButton2, "MessageDialog");
			this.MessageButton2.UseVisualStyleBackColor = true;
			this.MessageButton2.Click += new System.EventHandler(this.MessageButton2Click);
			// 
			// MessageButton3
			// 
			resources.ApplyResources(this.MessageButton3, "MessageButton3");
			this.MessageButton3.Name = "MessageButton3";
			this.MessageHelp.SetPDFBookmark(this.MessageButton3, "MessageDialog");
			this.MessageButton3.UseVisualStyleBackColor = true;
			this.MessageButton3.Click += new System.EventHandler(this.MessageButton3Click);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Controls.Add(this._rasterImageViewer);
			this.panel1.Controls.Add(this.MessageImageLeft);
			this.panel1.Controls.Add(this.MessageDialogQuestion);
			resources.ApplyResources(this.panel1, "panel1");
			this.panel1.Name = "panel1";
			this.MessageHelp.SetPDFBookmark(this.panel1, "MessageDialog");
			// 
			// _rasterImageViewer
			// 
			this._rasterImageViewer.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this._rasterImageViewer.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._rasterImageViewer.Image = null;
			resources.ApplyResources(this._rasterImageViewer, "_rasterImageViewer");
			this._rasterImageViewer.Name = "_rasterImageViewer";
			this.MessageHelp.SetPDFBookmark(this._rasterImageViewer, null);
			this._rasterImageViewer.UseHighQualityPaint = false;
			// 
			// MessageImageLeft
			// 
			resources.ApplyResources(this.MessageImageLeft, "MessageImageLeft");
			this.MessageImageLeft.Name = "MessageImageLeft";
			this.MessageHelp.SetPDFBookmark(this.MessageImageLeft, "MessageDialog");
			this.MessageImageLeft.TabStop = false;
			// 
			// MessageDialogQuestion
			// 
			resources.ApplyResources(this.MessageDialogQuestion, "MessageDialogQuestion");
			this.MessageDialogQuestion.Name = "MessageDialogQuestion";
			this.MessageHelp.SetPDFBookmark(this.MessageDialogQuestion, "MessageDialog");
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.MessageButton2);
			this.panel2.Controls.Add(this.MessageButton3);
			this.panel2.Controls.Add(this.MessageButton1);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
			this.MessageHelp.SetPDFBookmark(this.panel2, "MessageDialog");
			// 
			// MessageDialog
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.ControlBox = false;
			this.Controls.Add(this.panel1);
			this.Controls.Add(this.panel2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MessageDialog";
			this.MessageHelp.SetPDFBookmark(this, "MessageDialog");
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.TopMost = true;
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.MessageImageLeft)).EndInit();
			this.panel2.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		private global::System.Windows.Forms.Panel panel1;
		private global::System.Windows.Forms.Panel panel2;
		private global::System.Windows.Forms.Label MessageDialogQuestion;
		private global::System.Windows.Forms.PictureBox MessageImageLeft;
		public global::System.Windows.Forms.Button MessageButton1;
		public global::System.Windows.Forms.Button MessageButton2;
		public System.Windows.Forms.Button MessageButton3;
		private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider MessageHelp;
		private RasterImageViewer _rasterImageViewer;
	}
}
