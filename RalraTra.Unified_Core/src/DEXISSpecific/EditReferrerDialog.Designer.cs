using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific
{
    partial class EditReferrerDialog
    {
        System.ComponentModel.IContainer components = null;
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.Label label7;
            System.Windows.Forms.Label label8;
            System.Windows.Forms.Label label6;
            System.Windows.Forms.Label label5;
            System.Windows.Forms.Label label2;
            System.Windows.Forms.Label label1;
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EditReferrerDialog));
            this.textBoxPracticeName = new System.Windows.Forms.TextBox();
            this.labelPracticeName = new System.Windows.Forms.Label();
            this.labelPhoneNumber = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.textBoxCity = new System.Windows.Forms.TextBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.labelZipCode = new System.Windows.Forms.Label();
            this.labelState = new System.Windows.Forms.Label();
            this.labelCity = new System.Windows.Forms.Label();
            this.textBoxStreetAddress2 = new System.Windows.Forms.TextBox();
            this.textBoxStreetAddress1 = new System.Windows.Forms.TextBox();
            this.labelStreetAddress2 = new System.Windows.Forms.Label();
            this.labelStreetAddress1 = new System.Windows.Forms.Label();
            this.groupBoxReferrer = new System.Windows.Forms.GroupBox();
            this.textBoxFaxNumber = new System.Windows.Forms.TextBox();
            this.textBoxPhoneNumber = new System.Windows.Forms.TextBox();
            this.textBoxZipCode = new System.Windows.Forms.TextBox();
            this.textBoxState = new System.Windows.Forms.TextBox();
            this.textBoxSuffix = new System.Windows.Forms.TextBox();
            this.textBoxPrefix = new System.Windows.Forms.TextBox();
            this.textBoxGreeting = new System.Windows.Forms.TextBox();
            this.textBoxEmail = new System.Windows.Forms.TextBox();
            this.textBoxCountry = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            label8 = new System.Windows.Forms.Label();
            label6 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            this.textBoxLastName = new System.Windows.Forms.TextBox();
            this.labelLastName = new System.Windows.Forms.Label();
            this.textBoxFirstName = new System.Windows.Forms.TextBox();
            this.labelFirstName = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.EditReferrerHelp = new RalraTra.Unified_Core.DEXISSpecific.Help.PDFHelpProvider();
            this.groupBoxReferrer.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBoxPracticeName
            // 
            this.textBoxPracticeName.AccessibleDescription = null;
            this.textBoxPracticeName.AccessibleName = null;
            resources.ApplyResources(this.textBoxPracticeName, "textBoxPracticeName");
            this.textBoxPracticeName.BackgroundImage = null;
            this.textBoxPracticeName.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxPracticeName, "EditReferrerDialog");
            this.textBoxPracticeName.Name = "textBoxPracticeName";
            this._toolTip.SetToolTip(this.textBoxPracticeName, resources.GetString("textBoxPracticeName.ToolTip"));
            this.textBoxPracticeName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelPracticeName
            // 
            this.labelPracticeName.AccessibleDescription = null;
            this.labelPracticeName.AccessibleName = null;
            resources.ApplyResources(this.labelPracticeName, "labelPracticeName");
            this.labelPracticeName.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelPracticeName, "EditReferrerDialog");
            this.labelPracticeName.Name = "labelPracticeName";
            this._toolTip.SetToolTip(this.labelPracticeName, resources.GetString("labelPracticeName.ToolTip"));
            // 
            // labelPhoneNumber
            // 
            this.labelPhoneNumber.AccessibleDescription = null;
            this.labelPhoneNumber.AccessibleName = null;
            resources.ApplyResources(this.labelPhoneNumber, "labelPhoneNumber");
            this.labelPhoneNumber.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelPhoneNumber, "EditReferrerDialog");
            this.labelPhoneNumber.Name = "labelPhoneNumber";
            this._toolTip.SetToolTip(this.labelPhoneNumber, resources.GetString("labelPhoneNumber.ToolTip"));
            // 
            // buttonCancel
            // 
            this.buttonCancel.AccessibleDescription = null;
            this.buttonCancel.AccessibleName = null;
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.BackgroundImage = null;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.buttonCancel, "EditReferrerDialog");
            this.buttonCancel.Name = "buttonCancel";
            this._toolTip.SetToolTip(this.buttonCancel, resources.GetString("buttonCancel.ToolTip"));
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // textBoxCity
            // 
            this.textBoxCity.AccessibleDescription = null;
            this.textBoxCity.AccessibleName = null;
            resources.ApplyResources(this.textBoxCity, "textBoxCity");
            this.textBoxCity.BackgroundImage = null;
            this.textBoxCity.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxCity, "EditReferrerDialog");
            this.textBoxCity.Name = "textBoxCity";
            this._toolTip.SetToolTip(this.textBoxCity, resources.GetString("textBoxCity.ToolTip"));
            this.textBoxCity.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = null;
            this.buttonOK.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.buttonOK, "EditReferrerDialog");
            this.buttonOK.Name = "buttonOK";
            this._toolTip.SetToolTip(this.buttonOK, resources.GetString("buttonOK.ToolTip"));
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // labelZipCode
            // 
            this.labelZipCode.AccessibleDescription = null;
            this.labelZipCode.AccessibleName = null;
            resources.ApplyResources(this.labelZipCode, "labelZipCode");
            this.labelZipCode.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelZipCode, "EditReferrerDialog");
            this.labelZipCode.Name = "labelZipCode";
            this._toolTip.SetToolTip(this.labelZipCode, resources.GetString("labelZipCode.ToolTip"));
            // 
            // labelState
            // 
            this.labelState.AccessibleDescription = null;
            this.labelState.AccessibleName = null;
            resources.ApplyResources(this.labelState, "labelState");
            this.labelState.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelState, "EditReferrerDialog");
            this.labelState.Name = "labelState";
            this._toolTip.SetToolTip(this.labelState, resources.GetString("labelState.ToolTip"));
            // 
            // labelCity
            // 
            this.labelCity.AccessibleDescription = null;
            this.labelCity.AccessibleName = null;
            resources.ApplyResources(this.labelCity, "labelCity");
            this.labelCity.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelCity, "EditReferrerDialog");
            this.labelCity.Name = "labelCity";
            this._toolTip.SetToolTip(this.labelCity, resources.GetString("labelCity.ToolTip"));
            // 
            // textBoxStreetAddress2
            // 
            this.textBoxStreetAddress2.AccessibleDescription = null;
            this.textBoxStreetAddress2.AccessibleName = null;
            resources.ApplyResources(this.textBoxStreetAddress2, "textBoxStreetAddress2");
            this.textBoxStreetAddress2.BackgroundImage = null;
            this.textBoxStreetAddress2.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxStreetAddress2, "EditReferrerDialog");
            this.textBoxStreetAddress2.Name = "textBoxStreetAddress2";
            this._toolTip.SetToolTip(this.textBoxStreetAddress2, resources.GetString("textBoxStreetAddress2.ToolTip"));
            this.textBoxStreetAddress2.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // textBoxStreetAddress1
            // 
            this.textBoxStreetAddress1.AccessibleDescription = null;
            this.textBoxStreetAddress1.AccessibleName = null;
            resources.ApplyResources(this.textBoxStreetAddress1, "textBoxStreetAddress1");
            this.textBoxStreetAddress1.BackgroundImage = null;
            this.textBoxStreetAddress1.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxStreetAddress1, "EditReferrerDialog");
            this.textBoxStreetAddress1.Name = "textBoxStreetAddress1";
            this._toolTip.SetToolTip(this.textBoxStreetAddress1, resources.GetString("textBoxStreetAddress1.ToolTip"));
            this.textBoxStreetAddress1.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelStreetAddress2
            // 
            this.labelStreetAddress2.AccessibleDescription = null;
            this.labelStreetAddress2.AccessibleName = null;
            resources.ApplyResources(this.labelStreetAddress2, "labelStreetAddress2");
            this.labelStreetAddress2.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelStreetAddress2, "EditReferrerDialog");
            this.labelStreetAddress2.Name = "labelStreetAddress2";
            this._toolTip.SetToolTip(this.labelStreetAddress2, resources.GetString("labelStreetAddress2.ToolTip"));
            // 
            // labelStreetAddress1
            // 
            this.labelStreetAddress1.AccessibleDescription = null;
            this.labelStreetAddress1.AccessibleName = null;
            resources.ApplyResources(this.labelStreetAddress1, "labelStreetAddress1");
            this.labelStreetAddress1.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelStreetAddress1, "EditReferrerDialog");
            this.labelStreetAddress1.Name = "labelStreetAddress1";
            this._toolTip.SetToolTip(this.labelStreetAddress1, resources.GetString("labelStreetAddress1.ToolTip"));
            // 
            // groupBoxReferrer
            // 
            this.groupBoxReferrer.AccessibleDescription = null;
            this.groupBoxReferrer.AccessibleName = null;
            resources.ApplyResources(this.groupBoxReferrer, "groupBoxReferrer");
            this.groupBoxReferrer.BackgroundImage = null;
            this.groupBoxReferrer.Controls.Add(this.textBoxFaxNumber);
            this.groupBoxReferrer.Controls.Add(this.textBoxPhoneNumber);
            this.groupBoxReferrer.Controls.Add(this.textBoxZipCode);
            this.groupBoxReferrer.Controls.Add(this.textBoxState);
            this.groupBoxReferrer.Controls.Add(this.textBoxSuffix);
            this.groupBoxReferrer.Controls.Add(this.textBoxPrefix);
            this.groupBoxReferrer.Controls.Add(this.textBoxGreeting);
            this.groupBoxReferrer.Controls.Add(this.textBoxEmail);
            this.groupBoxReferrer.Controls.Add(this.textBoxCountry);
            this.groupBoxReferrer.Controls.Add(label8);
            this.groupBoxReferrer.Controls.Add(label7);
            this.groupBoxReferrer.Controls.Add(label6);
            this.groupBoxReferrer.Controls.Add(label5);
            this.groupBoxReferrer.Controls.Add(label2);
            this.groupBoxReferrer.Controls.Add(label1);
            this.groupBoxReferrer.Controls.Add(this.textBoxPracticeName);
            this.groupBoxReferrer.Controls.Add(this.labelPracticeName);
            this.groupBoxReferrer.Controls.Add(this.labelPhoneNumber);
            this.groupBoxReferrer.Controls.Add(this.textBoxCity);
            this.groupBoxReferrer.Controls.Add(this.labelZipCode);
            this.groupBoxReferrer.Controls.Add(this.labelState);
            this.groupBoxReferrer.Controls.Add(this.labelCity);
            this.groupBoxReferrer.Controls.Add(this.textBoxStreetAddress2);
            this.groupBoxReferrer.Controls.Add(this.textBoxStreetAddress1);
            this.groupBoxReferrer.Controls.Add(this.labelStreetAddress2);
            this.groupBoxReferrer.Controls.Add(this.labelStreetAddress1);
            this.groupBoxReferrer.Controls.Add(this.textBoxLastName);
            this.groupBoxReferrer.Controls.Add(this.labelLastName);
            this.groupBoxReferrer.Controls.Add(this.textBoxFirstName);
            this.groupBoxReferrer.Controls.Add(this.labelFirstName);
            this.groupBoxReferrer.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.groupBoxReferrer, "EditReferrerDialog");
            this.groupBoxReferrer.Name = "groupBoxReferrer";
            this.groupBoxReferrer.TabStop = false;
            this._toolTip.SetToolTip(this.groupBoxReferrer, resources.GetString("groupBoxReferrer.ToolTip"));
            // 
            // textBoxFaxNumber
            // 
            this.textBoxFaxNumber.AccessibleDescription = null;
            this.textBoxFaxNumber.AccessibleName = null;
            resources.ApplyResources(this.textBoxFaxNumber, "textBoxFaxNumber");
            this.textBoxFaxNumber.BackgroundImage = null;
            this.textBoxFaxNumber.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxFaxNumber, "EditReferrerDialog");
            this.textBoxFaxNumber.Name = "textBoxFaxNumber";
            this._toolTip.SetToolTip(this.textBoxFaxNumber, resources.GetString("textBoxFaxNumber.ToolTip"));
            // 
            // textBoxPhoneNumber
            // 
            this.textBoxPhoneNumber.AccessibleDescription = null;
            this.textBoxPhoneNumber.AccessibleName = null;
            resources.ApplyResources(this.textBoxPhoneNumber, "textBoxPhoneNumber");
            this.textBoxPhoneNumber.BackgroundImage = null;
            this.textBoxPhoneNumber.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxPhoneNumber, "EditReferrerDialog");
            this.textBoxPhoneNumber.Name = "textBoxPhoneNumber";
            this._toolTip.SetToolTip(this.textBoxPhoneNumber, resources.GetString("textBoxPhoneNumber.ToolTip"));
            // 
            // textBoxZipCode
            // 
            this.textBoxZipCode.AccessibleDescription = null;
            this.textBoxZipCode.AccessibleName = null;
            resources.ApplyResources(this.textBoxZipCode, "textBoxZipCode");
            this.textBoxZipCode.BackgroundImage = null;
            this.textBoxZipCode.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxZipCode, "EditReferrerDialog");
            this.textBoxZipCode.Name = "textBoxZipCode";
            this._toolTip.SetToolTip(this.textBoxZipCode, resources.GetString("textBoxZipCode.ToolTip"));
            // 
            // textBoxState
            // 
            this.textBoxState.AccessibleDescription = null;
            this.textBoxState.AccessibleName = null;
            resources.ApplyResources(this.textBoxState, "textBoxState");
            this.textBoxState.BackgroundImage = null;
            this.textBoxState.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxState, "EditReferrerDialog");
            this.textBoxState.Name = "textBoxState";
            this._toolTip.SetToolTip(this.textBoxState, resources.GetString("textBoxState.ToolTip"));
            this.textBoxState.Leave += new System.EventHandler(this.TextBox_UpperCase);
            // 
            // textBoxSuffix
            // 
            this.textBoxSuffix.AccessibleDescription = null;
            this.textBoxSuffix.AccessibleName = null;
            resources.ApplyResources(this.textBoxSuffix, "textBoxSuffix");
            this.textBoxSuffix.BackgroundImage = null;
            this.textBoxSuffix.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxSuffix, "EditReferrerDialog");
            this.textBoxSuffix.Name = "textBoxSuffix";
            this._toolTip.SetToolTip(this.textBoxSuffix, resources.GetString("textBoxSuffix.ToolTip"));
            this.textBoxSuffix.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // textBoxPrefix
            // 
            this.textBoxPrefix.AccessibleDescription = null;
            this.textBoxPrefix.AccessibleName = null;
            resources.ApplyResources(this.textBoxPrefix, "textBoxPrefix");
            this.textBoxPrefix.BackgroundImage = null;
            this.textBoxPrefix.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxPrefix, "EditReferrerDialog");
            this.textBoxPrefix.Name = "textBoxPrefix";
            this._toolTip.SetToolTip(this.textBoxPrefix, resources.GetString("textBoxPrefix.ToolTip"));
            this.textBoxPrefix.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // textBoxGreeting
            // 
            this.textBoxGreeting.AccessibleDescription = null;
            this.textBoxGreeting.AccessibleName = null;
            resources.ApplyResources(this.textBoxGreeting, "textBoxGreeting");
            this.textBoxGreeting.BackgroundImage = null;
            this.textBoxGreeting.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxGreeting, "EditReferrerDialog");
            this.textBoxGreeting.Name = "textBoxGreeting";
            this._toolTip.SetToolTip(this.textBoxGreeting, resources.GetString("textBoxGreeting.ToolTip"));
            // 
            // textBoxEmail
            // 
            this.textBoxEmail.AccessibleDescription = null;
            this.textBoxEmail.AccessibleName = null;
            resources.ApplyResources(this.textBoxEmail, "textBoxEmail");
            this.textBoxEmail.BackgroundImage = null;
            this.textBoxEmail.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxEmail, "EditReferrerDialog");
            this.textBoxEmail.Name = "textBoxEmail";
            this._toolTip.SetToolTip(this.textBoxEmail, resources.GetString("textBoxEmail.ToolTip"));
            // 
            // textBoxCountry
            // 
            this.textBoxCountry.AccessibleDescription = null;
            this.textBoxCountry.AccessibleName = null;
            resources.ApplyResources(this.textBoxCountry, "textBoxCountry");
            this.textBoxCountry.BackgroundImage = null;
            this.textBoxCountry.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxCountry, "EditReferrerDialog");
            this.textBoxCountry.Name = "textBoxCountry";
            this._toolTip.SetToolTip(this.textBoxCountry, resources.GetString("textBoxCountry.ToolTip"));
            this.textBoxCountry.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // label7
            // 
            label7.AccessibleDescription = null;
            label7.AccessibleName = null;
            resources.ApplyResources(label7, "label7");
            label7.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(label7, null);
            label7.Name = "label7";
            this._toolTip.SetToolTip(label7, resources.GetString("label7.ToolTip"));
            // 
            // label8
            // 
            label8.AccessibleDescription = null;
            label8.AccessibleName = null;
            resources.ApplyResources(label8, "label8");
            label8.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(label8, null);
            label8.Name = "label8";
            this._toolTip.SetToolTip(label8, resources.GetString("label8.ToolTip"));
            // 
            // label6
            // 
            label6.AccessibleDescription = null;
            label6.AccessibleName = null;
            resources.ApplyResources(label6, "label6");
            label6.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(label6, null);
            label6.Name = "label6";
            this._toolTip.SetToolTip(label6, resources.GetString("label6.ToolTip"));
            // 
            // label5
            // 
            label5.AccessibleDescription = null;
            label5.AccessibleName = null;
            resources.ApplyResources(label5, "label5");
            label5.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(label5, null);
            label5.Name = "label5";
            this._toolTip.SetToolTip(label5, resources.GetString("label5.ToolTip"));
            // 
            // label2
            // 
            label2.AccessibleDescription = null;
            label2.AccessibleName = null;
            resources.ApplyResources(label2, "label2");
            label2.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(label2, null);
            label2.Name = "label2";
            this._toolTip.SetToolTip(label2, resources.GetString("label2.ToolTip"));
            // 
            // label1
            // 
            label1.AccessibleDescription = null;
            label1.AccessibleName = null;
            resources.ApplyResources(label1, "label1");
            label1.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(label1, null);
            label1.Name = "label1";
            this._toolTip.SetToolTip(label1, resources.GetString("label1.ToolTip"));
            // 
            // textBoxLastName
            // 
            this.textBoxLastName.AccessibleDescription = null;
            this.textBoxLastName.AccessibleName = null;
            resources.ApplyResources(this.textBoxLastName, "textBoxLastName");
            this.textBoxLastName.BackgroundImage = null;
            this.textBoxLastName.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxLastName, "EditReferrerDialog");
            this.textBoxLastName.Name = "textBoxLastName";
            this._toolTip.SetToolTip(this.textBoxLastName, resources.GetString("textBoxLastName.ToolTip"));
            this.textBoxLastName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelLastName
            // 
            this.labelLastName.AccessibleDescription = null;
            this.labelLastName.AccessibleName = null;
            resources.ApplyResources(this.labelLastName, "labelLastName");
            this.labelLastName.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelLastName, "EditReferrerDialog");
            this.labelLastName.Name = "labelLastName";
            this._toolTip.SetToolTip(this.labelLastName, resources.GetString("labelLastName.ToolTip"));
            // 
            // textBoxFirstName
            // 
            this.textBoxFirstName.AccessibleDescription = null;
            this.textBoxFirstName.AccessibleName = null;
            resources.ApplyResources(this.textBoxFirstName, "textBoxFirstName");
            this.textBoxFirstName.BackgroundImage = null;
            this.textBoxFirstName.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.textBoxFirstName, "EditReferrerDialog");
            this.textBoxFirstName.Name = "textBoxFirstName";
            this._toolTip.SetToolTip(this.textBoxFirstName, resources.GetString("textBoxFirstName.ToolTip"));
            this.textBoxFirstName.Leave += new System.EventHandler(this.TextBox_Leave);
            // 
            // labelFirstName
            // 
            this.labelFirstName.AccessibleDescription = null;
            this.labelFirstName.AccessibleName = null;
            resources.ApplyResources(this.labelFirstName, "labelFirstName");
            this.labelFirstName.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this.labelFirstName, "EditReferrerDialog");
            this.labelFirstName.Name = "labelFirstName";
            this._toolTip.SetToolTip(this.labelFirstName, resources.GetString("labelFirstName.ToolTip"));
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            // 
            // EditReferrerDialog
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.groupBoxReferrer);
            this.Font = null;
            this.EditReferrerHelp.SetPDFBookmark(this, "EditReferrerDialog");
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "EditReferrerDialog";
            this.ShowInTaskbar = false;
            this._toolTip.SetToolTip(this, resources.GetString("$this.ToolTip"));
            this.Load += new System.EventHandler(this.EditReferrerDialog_Load);
            this.groupBoxReferrer.ResumeLayout(false);
            this.groupBoxReferrer.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TextBox textBoxPracticeName;
        private System.Windows.Forms.Label labelPracticeName;
        private System.Windows.Forms.Label labelPhoneNumber;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.TextBox textBoxCity;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Label labelZipCode;
        private System.Windows.Forms.Label labelState;
        private System.Windows.Forms.Label labelCity;
        private System.Windows.Forms.TextBox textBoxStreetAddress2;
        private System.Windows.Forms.TextBox textBoxStreetAddress1;
        private System.Windows.Forms.Label labelStreetAddress2;
        private System.Windows.Forms.Label labelStreetAddress1;
        private System.Windows.Forms.GroupBox groupBoxReferrer;
        private System.Windows.Forms.TextBox textBoxLastName;
        private System.Windows.Forms.Label labelLastName;
        private System.Windows.Forms.TextBox textBoxFirstName;
        private System.Windows.Forms.Label labelFirstName;
        private System.Windows.Forms.ToolTip _toolTip;
        private Help.PDFHelpProvider EditReferrerHelp;
        private System.Windows.Forms.TextBox textBoxGreeting;
        private System.Windows.Forms.TextBox textBoxEmail;
        private System.Windows.Forms.TextBox textBoxCountry;
        private System.Windows.Forms.TextBox textBoxSuffix;
        private System.Windows.Forms.TextBox textBoxPrefix;
        private System.Windows.Forms.TextBox textBoxState;
        private System.Windows.Forms.TextBox textBoxFaxNumber;
        private System.Windows.Forms.TextBox textBoxPhoneNumber;
        private System.Windows.Forms.TextBox textBoxZipCode;
    }
}
