/*
 * Finds device plugins by listing DevicePlugins.*.dll in the startup folder (top level only),
 * turning each file name into an assembly name and a type name, and creating that type with
 * Activator.CreateInstance. Each scan method repeats this per file and catches every exception per
 * file, writing only its message to debug output, so one bad DLL is skipped rather than ending the
 * scan. ScanForAllPlugins returns assembly names; the other two scans return at most one
 * PluginInformation per assembly. GetDescription and GetPluginInformation create a fresh instance
 * with no exception handling.
 */
namespace RalraTra.Unified_Core.Acquisition
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Windows.Forms;
    using RalraTra.Unified_Device_Interface;
    using RalraTra.Unified_Device_Interface.v1;

    /// <summary>
    /// This class is a generic way to load plugin modules and identify the ones
    /// that we need.  It uses reflection.
    /// </summary>
    public static class PluginScanner  {
        public const string PluginAssemblySearchPattern = "DevicePlugins.*.dll";
        /// <summary>
        /// {0} is the whole file name without .dll, prefix included: DevicePlugins.Foo.dll gives
        /// assembly DevicePlugins.Foo and type RalraTra.DevicePlugins.Foo.Device.
        /// </summary>
        public const string PluginTypeFormatString = "RalraTra.{0}.Device";

        /// <summary>
        /// Returns the assembly names of every DevicePlugins.*.dll in the startup folder whose
        /// "RalraTra.&lt;name&gt;.Device" type can be created and cast to IPlugin.
        /// </summary>
        public static string [] ScanForAllPlugins() {
            List<string> list = new List<string>();

            var files = Directory.GetFiles(Application.StartupPath, PluginAssemblySearchPattern, SearchOption.TopDirectoryOnly);
            foreach(var file in files) {
                var isPlugin = false;

                var pluginAssemblyName = Path.GetFileNameWithoutExtension(file);
                var assemblyFullName = string.Format(PluginTypeFormatString, pluginAssemblyName);
                try {
                    // The assembly is loaded by this name, not from the path in file, and a new
                    // instance is constructed on every scan, so plugin constructors run each time.
                    var osh = Activator.CreateInstance(pluginAssemblyName, assemblyFullName);
                    // A type that does not implement IPlugin throws InvalidCastException here,
                    // which the catch treats as not a plugin.
                    var plugin = (IPlugin) osh.Unwrap();
                    isPlugin = (null != plugin);
                }
                catch (Exception ex) {
                    isPlugin = false;
                    Debug.WriteLine(ex.Message);
                }

                if (isPlugin) {
                    list.Add(pluginAssemblyName);
                }
            }

            return list.ToArray();
        }

        public static PluginInformation[] ScanForPlugins( PluginType pluginType, Modality modality) {
            List<PluginInformation> list = new List<PluginInformation>();

            var files = Directory.GetFiles(Application.StartupPath, PluginAssemblySearchPattern, SearchOption.TopDirectoryOnly);
            foreach(var file in files) {
                var pluginAssemblyName = Path.GetFileNameWithoutExtension(file);
                var assemblyFullName = string.Format(PluginTypeFormatString, pluginAssemblyName);
                try {
                    var osh = Activator.CreateInstance(pluginAssemblyName, assemblyFullName);
                    var plugin = (IPlugin) osh.Unwrap();
                    if (null != plugin) {
                        var info = plugin.PluginInformation;
                        // Only the first entry matching both type and modality is kept, so each
                        // assembly adds at most one result.
                        foreach(var pi in info) {
                            if (pi.PluginType == pluginType && pi.Modality == modality) {
                                list.Add(pi);
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    Debug.WriteLine(ex.Message);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// With footswitchOnly true, only X-ray footswitch entries from plugins whose
        /// IsCameraButton is false are returned; with false, every X-ray footswitch entry is,
        /// camera buttons included.
        /// </summary>
        public static PluginInformation[] ScanForFootswitchPlugins(bool footswitchOnly) {
            List<PluginInformation> list = new List<PluginInformation>();

            var files = Directory.GetFiles(Application.StartupPath, PluginAssemblySearchPattern, SearchOption.TopDirectoryOnly);
            foreach (var file in files) {
                var pluginAssemblyName = Path.GetFileNameWithoutExtension(file);
                var assemblyFullName = string.Format(PluginTypeFormatString, pluginAssemblyName);
                try {
                    var osh = Activator.CreateInstance(pluginAssemblyName, assemblyFullName);
                    var plugin = (IPlugin) osh.Unwrap();
                    if (null != plugin) {
                        var info = plugin.PluginInformation;
                        foreach (var pi in info) {
                            if (pi.PluginType == PluginType.Footswitch && pi.Modality == Modality.Xray) {
                                if (footswitchOnly) {
                                    // Unwraps the same handle again and casts to
                                    // IFootswitchCameraButtons; a plugin lacking that interface
                                    // throws, and the catch leaves the whole assembly out.
                                    var tempPlugin = (IFootswitchCameraButtons) osh.Unwrap();
                                    if (tempPlugin.IsCameraButton == false) { // is a footswitch, not a camera button
                                        list.Add(pi);
                                    }
                                }
                                else {
                                    list.Add(pi);
                                }
                                // Stops at the first X-ray footswitch entry whether or not it was
                                // added.
                                break;
                            }
                        }
                    }
                }
                catch (Exception ex) {
                    Debug.WriteLine(ex.Message);
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// Unlike the scans, nothing is caught, so load, type and cast failures reach the caller;
        /// pluginAssembly is a name as returned by ScanForAllPlugins.
        /// </summary>
        public static string GetDescription( string pluginAssembly) {
            var osh = Activator.CreateInstance(pluginAssembly, string.Format(PluginTypeFormatString, pluginAssembly));
            var wrapped = (IPlugin) osh.Unwrap();
            return wrapped.Description;
        }

        public static PluginInformation[] GetPluginInformation( string pluginAssembly) {
            var osh = Activator.CreateInstance(pluginAssembly, string.Format(PluginTypeFormatString, pluginAssembly));
            var wrapped = (IPlugin) osh.Unwrap();
            return wrapped.PluginInformation;
        }
    }
}
