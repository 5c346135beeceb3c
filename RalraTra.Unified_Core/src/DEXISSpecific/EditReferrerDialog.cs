/*
 * A form for viewing and editing one referrer record held by an IEditablePhysicianService. On load
 * it copies the service's Physician fields into the text boxes and takes the caption from the
 * service's Title. If the record is read-only, it shows a warning and disables OK. OK writes every
 * box back onto the Physician and calls CommitChanges, and the dialog closes with OK only when
 * that returns true. ReferrerService must be set before the form is shown.
 */
using System;
using System.Windows.Forms;

using RalraTra.Unified_Core.DEXISSpecific.Help;
using RalraTra.Unified_Core.Database;
using RalraTra.Unified_Core.Properties;

namespace RalraTra.Unified_Core.DEXISSpecific
{
	public partial class EditReferrerDialog : Form
	{
		public EditReferrerDialog()
		{
			InitializeComponent();
			// This is set after InitializeComponent, so it overrides any color the designer
			// resources apply.
			this.BackColor = DexisColors.DexisBackColor;
		}

		/// <summary>
		/// The Load and OK handlers use this without a null check, so assigning it is a
		/// precondition for showing the dialog.
		/// </summary>
		public IEditablePhysicianService ReferrerService
		{
            get { return this.referrerService; }
			set { this.referrerService=value;  }
		}

        private void ButtonOK_Click( object sender, EventArgs e )
        {
            // Retrieve the information from the text boxes
            ReferrerService.Physician.FirstName = this.textBoxFirstName.Text;
            // The values are written onto the shared Physician object before the commit, so they
            // stay on it whether or not CommitChanges succeeds.
            ReferrerService.Physician.LastName = this.textBoxLastName.Text;
            ReferrerService.Physician.PracticeName = this.textBoxPracticeName.Text;
            ReferrerService.Physician.StreetAddress1 = this.textBoxStreetAddress1.Text;
            ReferrerService.Physician.StreetAddress2 = this.textBoxStreetAddress2.Text;
            ReferrerService.Physician.City = this.textBoxCity.Text;
            ReferrerService.Physician.State = this.textBoxState.Text;
            ReferrerService.Physician.Zip = this.textBoxZipCode.Text;
            ReferrerService.Physician.PhoneNumber = this.textBoxPhoneNumber.Text;
            ReferrerService.Physician.Country = this.textBoxCountry.Text;
            ReferrerService.Physician.Greeting = this.textBoxGreeting.Text;
            ReferrerService.Physician.Prefix = this.textBoxPrefix.Text;
            ReferrerService.Physician.Suffix = this.textBoxSuffix.Text;
            ReferrerService.Physician.FaxNumber = this.textBoxFaxNumber.Text;
            ReferrerService.Physician.EMail = this.textBoxEmail.Text;

            // The OK button has no DialogResult of its own, so this assignment is the only way OK
            // closes the form; on false the message appears and the form stays open.
            if( ReferrerService.CommitChanges() )
                DialogResult = DialogResult.OK;
            else
                MessageBox.Show( Resources.StringNeededReferrerDetails, Resources.StringError );
        }

        /// <summary>
        /// Capitalizes the first letter of the text entered.
        /// </summary>
        private void TextBox_Leave( object sender, EventArgs e )
        {
            // The cast assumes the sender is a TextBox. Phone, fax, email, greeting and zip boxes
            // are not wired to this handler, so their text is kept as typed.
            TextBox textBox = ( TextBox )sender;
            textBox.Text = Utility.CapitalizeFirstLetter( textBox.Text );
        }

        /// <summary>
        /// Capitalizes the text entered for all Uppercase
        /// </summary>
        private void TextBox_UpperCase( object sender, EventArgs e )
        {
            TextBox textBox = ( TextBox )sender;
            // This is wired only to the state box, so "ca" becomes "CA" when focus leaves it.
            textBox.Text = textBox.Text.ToUpper();
        }

        /// <summary>
        /// Fired when this dialog is shown
        /// </summary>
        private void EditReferrerDialog_Load( object sender, EventArgs e )
        {
            // Fill in the text boxes with the referrer information
            textBoxFirstName.Text = ReferrerService.Physician.FirstName;
            textBoxLastName.Text = ReferrerService.Physician.LastName;
            textBoxPracticeName.Text = ReferrerService.Physician.PracticeName;
            textBoxStreetAddress1.Text = ReferrerService.Physician.StreetAddress1;
            textBoxStreetAddress2.Text = ReferrerService.Physician.StreetAddress2;
            textBoxCity.Text = ReferrerService.Physician.City;
            textBoxState.Text = ReferrerService.Physician.State;
            textBoxZipCode.Text = ReferrerService.Physician.Zip;
            textBoxPhoneNumber.Text = ReferrerService.Physician.PhoneNumber;

            Text = ReferrerService.Title;

            textBoxCountry.Text = ReferrerService.Physician.Country;
            textBoxGreeting.Text = ReferrerService.Physician.Greeting;
            textBoxPrefix.Text = ReferrerService.Physician.Prefix;
            textBoxSuffix.Text = ReferrerService.Physician.Suffix;
            textBoxFaxNumber.Text = ReferrerService.Physician.FaxNumber;
            textBoxEmail.Text = ReferrerService.Physician.EMail;

            // The text boxes stay editable, but with OK disabled only Cancel can close the form,
            // and nothing is committed.
            if( ReferrerService.Physician.ReadOnly )
            {
                MessageBox.Show( this, Resources.StringEditReferrerDialogReferrerReadonly );
                this.buttonOK.Enabled = false;
            }
        }


        private IEditablePhysicianService referrerService;
	}
}
