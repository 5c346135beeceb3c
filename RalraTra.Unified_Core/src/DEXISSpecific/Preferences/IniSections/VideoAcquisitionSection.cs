/*
 * Stores live-video preferences in the "Video Acquisition" INI section: still and motion window
 * placement, chosen video and footswitch plugins, simulation and storage folders, and rendering,
 * pin and holster-event switches. Every property is a pass-through: the getter casts whatever
 * ReadIniValue returns for its key, and the setter hands the value to WriteIniValue under the same
 * key. The key text, the property type and the DefaultSettingValue text must therefore agree, or
 * the getter's cast throws InvalidCastException.
 */
namespace RalraTra.Unified_Core.DEXISSpecific.Preferences.IniSections {
    using System.Configuration;
    using System.Drawing;
    using System.Windows.Forms;
    using RalraTra.Unified_Device_Interface;

    public class VideoAcquisitionSection : IniSectionBase
    {
        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool DefaultToMotionVideo
        {
            get
            {
                // Unboxing to bool throws if ReadIniValue returns null or a value of another type.
                return ((bool)(this.ReadIniValue("DefaultToMotionVideo")));
            }
            set
            {
                this.WriteIniValue("DefaultToMotionVideo", value);
            }
        }

        /// <summary>
        /// The default 0,0,0,0 is Rectangle.Empty once parsed to zeros, so IsEmpty lets a caller
        /// tell a never-saved position from a saved one.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("0,0,0,0")]
        public Rectangle LiveVideoStillBounds
        {
            get
            {
                return ((Rectangle)(this.ReadIniValue("LiveVideoStillBounds")));
            }
            set
            {
                this.WriteIniValue("LiveVideoStillBounds", value);
            }
        }

        /// <summary>
        /// Stores a FormWindowState member name such as Normal; the cast assumes ReadIniValue has
        /// already turned it into the enum.
        /// </summary>
        [DefaultSettingValue("Normal")]
        [UserScopedSetting()]
        public FormWindowState LiveVideoStillWindowState
        {
            get
            {
                return ((FormWindowState)(this.ReadIniValue("LiveVideoStillWindowState")));
            }
            set
            {
                this.WriteIniValue("LiveVideoStillWindowState", value);
            }
        }

        /// <summary>
        /// Motion and still windows keep separate bounds and window-state keys, so each placement
        /// is stored independently.
        /// </summary>
        [DefaultSettingValue("0,0,0,0")]
        [UserScopedSetting()]
        public Rectangle LiveVideoMotionBounds
        {
            get
            {
                return ((Rectangle)(this.ReadIniValue("LiveVideoMotionBounds")));
            }
            set
            {
                this.WriteIniValue("LiveVideoMotionBounds", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("Normal")]
        public FormWindowState LiveVideoMotionWindowState
        {
            get
            {
                return ((FormWindowState)(this.ReadIniValue("LiveVideoMotionWindowState")));
            }
            set
            {
                this.WriteIniValue("LiveVideoMotionWindowState", value);
            }
        }

        /// <summary>
        /// Same PluginInformation type that PluginScanner.ScanForPlugins returns, so a scan result
        /// can be stored as is. The default ,,None,None has four comma-separated fields, the first
        /// two empty, and must convert to a PluginInformation.
        /// </summary>
        [DefaultSettingValue(",,None,None")]
        [UserScopedSetting()]
        public PluginInformation PrimaryVideoPlugin
        {
            get
            {
                return ((PluginInformation)(this.ReadIniValue("PrimaryVideoPlugin")));
            }
            set
            {
                this.WriteIniValue("PrimaryVideoPlugin", value);
            }
        }

        /// <summary>
        /// Same storage form as PrimaryVideoPlugin, under its own key.
        /// </summary>
        [DefaultSettingValue(",,None,None")]
        [UserScopedSetting()]
        public PluginInformation SecondaryVideoPlugin
        {
            get
            {
                return ((PluginInformation)(this.ReadIniValue("SecondaryVideoPlugin")));
            }
            set
            {
                this.WriteIniValue("SecondaryVideoPlugin", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool UseVideoSimulation
        {
            get
            {
                return ((bool)(this.ReadIniValue("UseVideoSimulation")));
            }
            set
            {
                this.WriteIniValue("UseVideoSimulation", value);
            }
        }

        /// <summary>
        /// The default starts with the literal token AppStartupPath, not a real folder; this getter
        /// returns the string ReadIniValue yields without changing it.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("AppStartupPath\\Video Simulation Images")]
        public string VideoSimulationFolder
        {
            get
            {
                return ((string)(this.ReadIniValue("VideoSimulationFolder")));
            }
            set
            {
                this.WriteIniValue("VideoSimulationFolder", value);
            }
        }

        /// <summary>
        /// PluginScanner.ScanForFootswitchPlugins produces candidates of this type, all with X-ray
        /// modality.
        /// </summary>
        [DefaultSettingValue(",,None,None")]
        [UserScopedSetting()]
        public PluginInformation FootswitchPlugin
        {
            get
            {
                return ((PluginInformation)(this.ReadIniValue("FootswitchPlugin")));
            }
            set
            {
                this.WriteIniValue("FootswitchPlugin", value);
            }
        }

        /// <summary>
        /// Value names come from the FootswitchType enum in the DEXISSpecific namespace.
        /// </summary>
        [DefaultSettingValue("SingleDownUp")]
        [UserScopedSetting()]
        public FootswitchType FootswitchType
        {
            // The property shares its enum's name; C# binds the cast to the type FootswitchType
            // from the enclosing DEXISSpecific namespace.
            get
            {
                return ((FootswitchType)(this.ReadIniValue("FootswitchType")));
            }
            set
            {
                this.WriteIniValue("FootswitchType", value);
            }
        }

        /// <summary>
        /// A separate key with the same enum and default as FootswitchType, so the two settings can
        /// hold different values.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("SingleDownUp")]
        public FootswitchType CameraButtonFootswitchType
        {
            get
            {
                return ((FootswitchType)(this.ReadIniValue("CameraButtonFootswitchType")));
            }
            set
            {
                this.WriteIniValue("CameraButtonFootswitchType", value);
            }
        }

        /// <summary>
        /// Same AppStartupPath token as VideoSimulationFolder; the stored string is returned as
        /// read.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("AppStartupPath\\Video")]
        public string VideoFolder
        {
            get
            {
                return ((string)(this.ReadIniValue("VideoFolder")));
            }
            set
            {
                this.WriteIniValue("VideoFolder", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool MirrorStillImages
        {
            get
            {
                return ((bool)(this.ReadIniValue("MirrorStillImages")));
            }
            set
            {
                this.WriteIniValue("MirrorStillImages", value);
            }
        }

        /// <summary>
        /// Named in the negative: true, its default, is the no-save setting.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool DontSaveMovies
        {
            get
            {
                return ((bool)(this.ReadIniValue("DontSaveMovies")));
            }
            set
            {
                this.WriteIniValue("DontSaveMovies", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool UseVMR9Rendering
        {
            get
            {
                return ((bool)(this.ReadIniValue("UseVMR9Rendering")));
            }
            set
            {
                this.WriteIniValue("UseVMR9Rendering", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool AllowVideoUpsizing
        {
            get
            {
                return ((bool)(this.ReadIniValue("AllowVideoUpsizing")));
            }
            set
            {
                this.WriteIniValue("AllowVideoUpsizing", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool AddToROT
        {
            get
            {
                return ((bool)(this.ReadIniValue("AddToROT")));
            }
            set
            {
                this.WriteIniValue("AddToROT", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool UseCapturePinForPreview
        {
            get
            {
                return ((bool)(this.ReadIniValue("UseCapturePinForPreview")));
            }
            set
            {
                this.WriteIniValue("UseCapturePinForPreview", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool IgnoreStillPin
        {
            get
            {
                return ((bool)(this.ReadIniValue("IgnoreStillPin")));
            }
            set
            {
                this.WriteIniValue("IgnoreStillPin", value);
            }
        }

        [UserScopedSetting()]
        [DefaultSettingValue("False")]
        public bool IgnoreHolsterEvents
        {
            get
            {
                return ((bool)(this.ReadIniValue("IgnoreHolsterEvents")));
            }
            set
            {
                this.WriteIniValue("IgnoreHolsterEvents", value);
            }
        }

        /// <summary>
        /// Shows still video dialog when attempting to start a still video exam and not in motion video mode,
        /// or when attempting to switch from motion video mode to still video mode.  Recommended setting is true.
        /// </summary>
        [UserScopedSetting()]
        [DefaultSettingValue("True")]
        public bool UseStillVideoDialog
        {
            get
            {
                return ((bool)(this.ReadIniValue("UseStillVideoDialog")));
            }
            set
            {
                this.WriteIniValue("UseStillVideoDialog", value);
            }
        }

        /// <summary>
        /// All keys above are read and written in this section; changing the text leaves earlier
        /// saved values under the old name.
        /// </summary>
        protected override string SectionName {
            get {
                return "Video Acquisition";
            }
        }
    }
}
