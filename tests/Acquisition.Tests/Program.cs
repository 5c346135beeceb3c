using System;
using RalraTra.Unified_Core.Acquisition;
using RalraTra.Unified_Device_Interface;

namespace Acquisition.Tests
{
    /// <summary>
    /// PluginScanner searches the start-up folder of the running program, which under the test
    /// runner is the runner's own folder; so ScannerTests start this assembly as the program, from
    /// the test output folder that holds the sensor plug-in, and read what it prints.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("all: " + string.Join(";", PluginScanner.ScanForAllPlugins()));
            foreach (var entry in new[] { PluginType.SingleStep, PluginType.TwoStepImaging })
                foreach (var modality in new[] { Modality.Intraoral, Modality.Extraoral })
                    foreach (var plugin in PluginScanner.ScanForPlugins(entry, modality))
                        Console.WriteLine("{0} {1}: {2} ({3})", entry, modality, plugin.Name, plugin.Assembly);
        }
    }
}
