using System.Runtime.InteropServices;

namespace ProjApi 
{
    /// <summary>
    /// Holds a single instance of a point exposed by PROJ4 DLL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct ProjUV 
    {
        /// <summary>
        /// Field order must match the native struct layout; never reorder.
        /// </summary>
        public double u;
        public double v;
    }
}
