/*
 * Loads assemblies the runtime fails to find by building a DLL file name from the requested
 * assembly's simple name and looking for it in the folder held in AssemblyPath.
 */
using System;
using System.Reflection;
using System.IO;

namespace DentrixId
{
    class AssemblyResolver
    {
        public static string AssemblyPath = String.Empty;
        public static Assembly ResolveEventHandler(object sender, ResolveEventArgs args)
        {
            AssemblyName assemblyName = new AssemblyName(args.Name);
            // Culture-specific resource assemblies are declined with null so the runtime can fall
            // back to neutral resources.
            if (assemblyName.Name.EndsWith(".resources") && (assemblyName.CultureInfo.Name.Length > 0)) 
            {
                return null;
            }
            
            string fileName = assemblyName.Name + ".dll";
            string path = Path.Combine(AssemblyPath, fileName);
            return Assembly.LoadFile(path);
        }
    }
}
