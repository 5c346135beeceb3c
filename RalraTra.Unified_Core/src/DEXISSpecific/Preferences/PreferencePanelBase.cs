/*
 * Base user control for a preferences panel. Derived panels override the Internal load, save and
 * defaults hooks. LoadSettings calls its hook directly, while SaveSettings and LoadDefaults each
 * pass theirs to a DexSecurityCommand for the Preferences action. Derived code calls OnIsDirty on
 * edits, which sets PanelIsDirty and raises IsDirty, and the base save hook clears the flag again.
 */
using System.Runtime.CompilerServices;
using RalraTra.Unified_Core.DEXISSpecific.Preferences.Security;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Security.Permissions;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Help;

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
	[ToolboxItem(false)]
	public class PreferencePanelBase : UserControl
	{
		protected bool _loading;
		private bool _isDirty;

		public event EventHandler IsDirty;

		public PreferencePanelBase()
		{
			InitializeComponent();
		}

		#region Properties

		/// <summary>
		/// Only the getter is overridden, so setting BackColor does not change what this property
		/// returns; it always gives the shared DEXIS back color.
		/// </summary>
		public override Color BackColor { get { return DexisColors.DexisBackColor; } }

		public bool PanelIsDirty
		{
			get { return _isDirty; }
		}
		
		public virtual bool SupportsDefaults
		{
			get { return true; }
		}

		public virtual string InvalidSettingsMessage
		{
			get { return null; }
		}

		#endregion

		#region Base Overrides

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams param = base.CreateParams;
				// Clears the 0x10000 bit from the extended window style the base control would
				// create with.
				param.ExStyle &= (~0x10000); 

				return param;
			}
		}


		#endregion

		#region Methods
		public virtual bool AreSettingsInvalid()
		{
			return false;
		}

        public void LoadSettings()
        {
            LoadSettingsInternal();
        }

		public void SaveSettings()
		{
            new DexSecurityCommand(ProtectedActions.Preferences, this, SaveSettingsInternal, null).Enforce(); 
		}

		public void LoadDefaults()
		{
		    new DexSecurityCommand(ProtectedActions.Preferences, this, LoadDefaultsInternal, null).Enforce();
		}

		protected virtual void LoadSettingsInternal()
		{
			_loading = true;
		}

		protected virtual void SaveSettingsInternal()
		{
			// Overrides must call this base version, or PanelIsDirty stays true after a save.
			_isDirty = false;
		}

		protected virtual void LoadDefaultsInternal()
		{
		}

		#endregion

		#region Event Handlers

		protected void OnIsDirty()
		{
			_isDirty = true;
			// The event is null when no handler is attached; the dirty flag is still set.
			if (IsDirty != null)
				IsDirty(this, EventArgs.Empty);
		}


		#endregion

		#region Designer Written Code

		protected System.Windows.Forms.Panel panelContainer;
		private System.Windows.Forms.PictureBox pictureBoxDivider;
		protected internal System.Windows.Forms.Label labelName;
		private RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider PreferencePanelBaseHelp;
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreferencePanelBase));
            this.labelName = new System.Windows.Forms.Label();
            this.panelContainer = new System.Windows.Forms.Panel();
            this.pictureBoxDivider = new System.Windows.Forms.PictureBox();
            this.PreferencePanelBaseHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDivider)).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
            resources.ApplyResources(this.labelName, "labelName");
            this.labelName.Name = "labelName";
            this.PreferencePanelBaseHelp.SetPDFBookmark(this.labelName, "PreferencePanelBase");
            // 
            // panelContainer
            // 
            resources.ApplyResources(this.panelContainer, "panelContainer");
            this.panelContainer.Name = "panelContainer";
            this.PreferencePanelBaseHelp.SetPDFBookmark(this.panelContainer, "PreferencePanelBase");
            // 
            // pictureBoxDivider
            // 
            this.pictureBoxDivider.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBoxDivider, "pictureBoxDivider");
            this.pictureBoxDivider.Name = "pictureBoxDivider";
            this.PreferencePanelBaseHelp.SetPDFBookmark(this.pictureBoxDivider, "PreferencePanelBase");
            this.pictureBoxDivider.TabStop = false;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBoxDivider);
            this.Controls.Add(this.panelContainer);
            this.Controls.Add(this.labelName);
            this.Name = "PreferencePanelBase";
            this.PreferencePanelBaseHelp.SetPDFBookmark(this, "PreferencePanelBase");
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDivider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion
	}
}
