using System.Runtime.CompilerServices;

// The converter (005) wraps its toolkit images with RasterImage(Leadtools.RasterImage).
[assembly: InternalsVisibleTo("DentrixConverter")]
