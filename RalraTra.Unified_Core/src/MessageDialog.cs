namespace RalraTra.Unified_Core
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using RalraTra.Unified_Core.Properties;
	using Leadtools;

	/// <summary>
	/// Message Dialog class.
	/// </summary>
	public partial class MessageDialog : Form
	{
		/// <summary>
		/// Set by LoadButtons and read by MessageButton2Click, so the middle button's result
		/// depends on which button set was requested.
		/// </summary>
		private MessageBoxResponses _possibleAnswers;
		
		#region constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="MessageDialog"/> class.
		/// </summary>
		/// <param name="caption">Message Window caption.</param>
		/// <param name="question">Message text to display.</param>
		/// <param name="requestedImage">Left pane image.</param>
		/// <param name="requestedAnswers">Buttons to display.</param>
		public MessageDialog(
			string caption,
			string question,
			Image requestedImage,
			MessageBoxResponses requestedAnswers)
		{
			InitializeComponent();
			Text = caption;
			MessageDialogQuestion.Text = question;

			// Only the picture box shows an image in this overload; the raster viewer is hidden.
			_rasterImageViewer.Visible = false;
			MessageImageLeft.Image = requestedImage;

			LoadButtons(requestedAnswers);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageDialog"/> class.
		/// </summary>
		/// <param name="caption">Message Window caption.</param>
		/// <param name="question">Message text to display.</param>
		/// <param name="requestedImage">Left pane image.</param>
		/// <param name="requestedAnswers">Buttons to display.</param>
		public MessageDialog(
			string caption,
			string question,
			RasterImage requestedImage,
			MessageBoxResponses requestedAnswers)
		{
			InitializeComponent();
			Text = caption;
			MessageDialogQuestion.Text = question;

			// The raster viewer stays visible here and the picture box is hidden; the Image
			// constructor does the reverse, so only one image control shows.
			_rasterImageViewer.Image = requestedImage;
			MessageImageLeft.Visible = false;

			LoadButtons(requestedAnswers);
		}
		#endregion

		#region enums
		/// <summary>
		/// Picture to display in the dialog window.
		/// </summary>
		public enum MessageBoxImage
		{
			/// <summary>
			/// Green exclamation picture.
			/// </summary>
			ExclamationGreen = 1,

			/// <summary>
			/// Red exclamation picture.
			/// </summary>
			ExclamationRed = 2,

			/// <summary>
			/// Green question picture.
			/// </summary>
			QuestionGreen = 3,

			/// <summary>
			/// Unknown picture; none is displayed.
			/// </summary>
			Unknown = 4,
		}

		/// <summary>
		/// Button combinations the dialog can display.
		/// </summary>
		public enum MessageBoxResponses
		{
			/// <summary>
			/// Yes and No.
			/// </summary>
			YesNo = 1,

			/// <summary>
			/// Yes, All and No.
			/// </summary>
			YesAllNo = 2,

			/// <summary>
			/// Yes, Ignore and No.
			/// </summary>
			YesIgnoreNo = 3,

			/// <summary>
			/// Yes, Cancel and No.
			/// </summary>
			YesCancelNo = 4,

			/// <summary>
			/// OK button displayed.
			/// </summary>
			Ok = 5,
		}
		#endregion

		#region properties
		/// <summary>
		/// Gets or sets the Text property.
		/// </summary>
		public override sealed string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}
		#endregion
		#region private methods

		/// <summary>
		/// Every known picture value assigns the same passed image; only Unknown or an unlisted
		/// value clears it to null.
		/// </summary>
		private void LoadPicture(
			Image image,
			MessageBoxImage requestedImage)
		{
			switch (requestedImage)
			{
				case MessageBoxImage.ExclamationGreen:
					MessageImageLeft.Image = image;
					break;
				case MessageBoxImage.ExclamationRed:
					MessageImageLeft.Image = image;
					break;
				case MessageBoxImage.QuestionGreen:
					MessageImageLeft.Image = image;
					break;
				default:
					MessageImageLeft.Image = null;
					break;
			}
		}

		/// <summary>
		/// Button1 always maps to Yes and Button3 to No in the click handlers, so their labels must
		/// stay Yes and No for the results to match.
		/// </summary>
		private void LoadButtons(MessageBoxResponses requestedAnswers)
		{
			_possibleAnswers = requestedAnswers;
			switch (requestedAnswers)
			{
				case MessageBoxResponses.YesNo:
					MessageButton1.Text = Resources.StringYes;
					// Hidden buttons are also disabled so they cannot be triggered through the
					// keyboard.
					MessageButton2.Visible = false;
					MessageButton2.Enabled = false;
					MessageButton3.Text = Resources.StringNo;
					break;
				case MessageBoxResponses.YesAllNo:
					MessageButton1.Text = Resources.StringYes;
					MessageButton2.Text = Resources.StringAll;
					MessageButton3.Text = Resources.StringNo;
					break;
				case MessageBoxResponses.YesCancelNo:
					MessageButton1.Text = Resources.StringYes;
					MessageButton2.Text = Resources.StringCancel;
					MessageButton3.Text = Resources.StringNo;
					break;
				case MessageBoxResponses.YesIgnoreNo:
					MessageButton1.Text = Resources.StringYes;
					MessageButton2.Text = Resources.StringIgnore;
					MessageButton3.Text = Resources.StringNo;
					break;
				// OK is placed on the middle button, so clicking it returns Ignore through
				// MessageButton2Click, not OK.
				case MessageBoxResponses.Ok:
					MessageButton1.Visible = false;
					MessageButton1.Enabled = false;
					MessageButton2.Text = Resources.StringOk;
					MessageButton3.Visible = false;
					MessageButton3.Enabled = false;
					break;
				// Unlisted values fall back to the YesNo layout, but _possibleAnswers keeps the
				// unlisted value.
				default:
					MessageButton1.Text = Resources.StringYes;
					MessageButton2.Visible = false;
					MessageButton2.Enabled = false;
					MessageButton3.Text = Resources.StringNo;
					break;
			}
		}
		#endregion

		#region event handlers
		private void MessageButton1Click(object sender, EventArgs e)
		{
			// Setting DialogResult closes the modal dialog.
			DialogResult = DialogResult.Yes;
		}

		private void MessageButton2Click(object sender, EventArgs e)
		{
			// Only YesCancelNo yields Cancel; All, Ignore and OK on the middle button all yield
			// Ignore, so callers tell them apart by the button set they requested.
			if (MessageBoxResponses.YesCancelNo == _possibleAnswers)
			{
				DialogResult = DialogResult.Cancel;
			}
			else
			{
				DialogResult = DialogResult.Ignore;
			}
		}

		private void MessageButton3Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.No;
		}
		#endregion
	}
}
