/*
 * Lets the user choose a display color for each device mode of one plugin. The caller sets
 * PluginInfo before DeviceModes, because filling the list selects the first mode, and that
 * selection loads the mode's stored color into the color button's background. Each color picked is
 * shown on the button and written back at once rather than when Done is pressed.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using RalraTra.Unified_Device_Interface;
using RalraTra.Unified_Core.DEXISSpecific.Help;

#endregion // Using Directives

namespace RalraTra.Unified_Core.DEXISSpecific.Preferences
{
   #region Class: DeviceModeColorsDialog

   public partial class DeviceModeColorsDialog : Form
   {
      #region Variables

      private PluginInformation _pluginInfo = null;

      private ComboBox comboBoxDeviceModes;
      private Label labelSensor;
      private Label labelColor;
      private Button buttonColor;
      private Button buttonDone;
      private PDFHelpProvider DeviceModeColorsHelp;
      private ToolTip _toolTip;

      #endregion // Variables


      #region Constructor

      public DeviceModeColorsDialog()
      {
         // required for Windows Form Designer support
         InitializeComponent();

         // set background color
         this.BackColor = DexisColors.DexisBackColor;
      }

      #endregion // Constructor

      #region Properties

      public PluginInformation PluginInfo
      {
         get { return _pluginInfo; }
         set { _pluginInfo = value; }
      }

      /// <summary>
      /// Write-only; each assignment replaces the whole list.
      /// </summary>
      public string[] DeviceModes
      {
         set
         {
            comboBoxDeviceModes.Items.Clear();
            comboBoxDeviceModes.Items.AddRange(value);
            // Setting the index fires SelectedIndexChanged, which reads the color using
            // PluginInfo; an empty array leaves nothing selected.
            if (comboBoxDeviceModes.Items.Count > 0)
               comboBoxDeviceModes.SelectedIndex = 0;
         }
      }

      #endregion // Properties

      #region Events

      //*
      //*----- EVENT DELEGATES -----
      //*

      private void ComboBoxDeviceModes_SelectedIndexChanged(object sender, EventArgs e)
      {
         // SelectedItem is cast to string since DeviceModes only adds strings.
         buttonColor.BackColor = DevicePluginPreferences.ReadPluginDeviceModeColor(PluginInfo, (string)comboBoxDeviceModes.SelectedItem);
      }

      private void ButtonColor_Click(object sender, EventArgs e)
      {
         using (ColorDialog colorDialog = new ColorDialog())
         {
            // The picker opens on the current color, so cancelling it leaves the button and stored
            // color unchanged.
            colorDialog.Color = buttonColor.BackColor;
            if (colorDialog.ShowDialog(this) == DialogResult.OK)
            {
               buttonColor.BackColor = colorDialog.Color;
               DevicePluginPreferences.WritePluginDeviceModeColor(PluginInfo, (string)comboBoxDeviceModes.SelectedItem, colorDialog.Color);
            }
         }
      }

      #endregion // Events
   }

   #endregion // Class: DeviceModeColorsDialog
}
