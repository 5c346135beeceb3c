using System.Runtime.CompilerServices;

// DentrixConverter wraps its toolkit images with RasterImage(Leadtools.RasterImage).
[assembly: InternalsVisibleTo("DentrixConverter")]
