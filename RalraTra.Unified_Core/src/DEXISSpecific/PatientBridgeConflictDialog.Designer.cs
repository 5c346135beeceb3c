using System.ComponentModel;
using System.Windows.Forms;
using RalraTra.Unified_Core.DEXISSpecific.Help;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    partial class PatientBridgeConflictDialog
    {
        private IContainer components = null;
        private Button buttonResolved;
        private Button buttonCancel;
        private ListView conflictList;
        private ColumnHeader columnHeader1;
        private ColumnHeader columnHeader2;
        private ColumnHeader columnHeader3;
        private GroupBox groupBox1;
        private TextBox textBoxMessage;
        private ColumnHeader columnHeader4;
        private ColumnHeader columnHeader5;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(PatientBridgeConflictDialog));
            buttonResolved = new Button();
            buttonCancel = new Button();
            conflictList = new ListView();
            columnHeader4 = new ColumnHeader();
            columnHeader5 = new ColumnHeader();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            columnHeader3 = new ColumnHeader();
            groupBox1 = new GroupBox();
            textBoxMessage = new TextBox();
            ResolveConflitsHelp = new PDFHelpProvider();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // buttonResolved
            // 
            resources.ApplyResources(buttonResolved, "buttonResolved");
            buttonResolved.DialogResult = DialogResult.OK;
            buttonResolved.Name = "buttonResolved";
            ResolveConflitsHelp.SetPDFBookmark(buttonResolved, "PatientBridgeConflictDialog");
            buttonResolved.UseVisualStyleBackColor = true;
            // 
            // buttonCancel
            // 
            resources.ApplyResources(buttonCancel, "buttonCancel");
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Name = "buttonCancel";
            ResolveConflitsHelp.SetPDFBookmark(buttonCancel, "PatientBridgeConflictDialog");
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // conflictList
            // 
            resources.ApplyResources(conflictList, "conflictList");
            conflictList.Columns.AddRange(new[] {columnHeader4, columnHeader5, columnHeader1, columnHeader2, columnHeader3});
            conflictList.FullRowSelect = true;
            conflictList.GridLines = true;
            conflictList.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            conflictList.MultiSelect = false;
            conflictList.Name = "conflictList";
            ResolveConflitsHelp.SetPDFBookmark(conflictList, "PatientBridgeConflictDialog");
            conflictList.ShowItemToolTips = true;
            conflictList.UseCompatibleStateImageBehavior = false;
            conflictList.View = View.Details;
            conflictList.MouseDoubleClick += ConflictListMouseDoubleClick;
            conflictList.MouseDown += ConflictListMouseDown;
            conflictList.KeyPress += ConflictListKeyPress;
            // 
            // columnHeaders
            // 
            resources.ApplyResources(columnHeader4, "columnHeader4");
            resources.ApplyResources(columnHeader5, "columnHeader5");
            resources.ApplyResources(columnHeader1, "columnHeader1");
            resources.ApplyResources(columnHeader2, "columnHeader2");
            resources.ApplyResources(columnHeader3, "columnHeader3");
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(textBoxMessage);
            groupBox1.Name = "groupBox1";
            ResolveConflitsHelp.SetPDFBookmark(groupBox1, "PatientBridgeConflictDialog");
            groupBox1.TabStop = false;
            // 
            // textBoxMessage
            // 
            resources.ApplyResources(textBoxMessage, "textBoxMessage");
            textBoxMessage.Name = "textBoxMessage";
            ResolveConflitsHelp.SetPDFBookmark(textBoxMessage, "PatientBridgeConflictDialog");
            textBoxMessage.ReadOnly = true;
            textBoxMessage.TabStop = false;
            // 
            // PatientBridgeConflictDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(groupBox1);
            Controls.Add(conflictList);
            Controls.Add(buttonCancel);
            Controls.Add(buttonResolved);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "PatientBridgeConflictDialog";
            ResolveConflitsHelp.SetPDFBookmark(this, "PatientBridgeConflictDialog");
            Load += PatientBridgeConflictDialog_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
