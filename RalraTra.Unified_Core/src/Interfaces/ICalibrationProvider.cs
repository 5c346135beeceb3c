using System.Drawing;

namespace RalraTra.Unified_Core.Interfaces
{
    /// <summary>
    /// Provides access to a collection of calibrations
    /// </summary>
    public interface ICalibrationProvider
    {
        /// <summary>
        /// Finds the correct scale given the center and angle described
        /// by all or part of the calibration line.
        /// </summary>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        /// <param name="center"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        bool FindScales(out float scaleX, out float scaleY, PointF center, float angle);

        /// <summary>
        /// Finds the correct scale given only the center of the calibration line.
        /// </summary>
        /// <param name="scaleX"></param>
        /// <param name="scaleY"></param>
        /// <param name="center"></param>
        /// <returns></returns>
        bool FindScales(out float scaleX, out float scaleY, PointF center);
    }
}
