using RalraTra.BusinessObjects;
using RalraTra.DataLayer;

namespace RalraTra.DexBusinessObjects
{
    /// <summary>
    /// Provides access to the basic data of a visual without materializing it.
    /// </summary>
    public class NarrowDexVisual
    {
        private readonly NarrowVisualBo _visual;

        public NarrowDexVisual(NarrowVisualBo visBo)
        {
            _visual = visBo;
        }

        public ImageCategory ImageCategory
        {
            get { return _visual.ImageCategory; }
        }

        /// <summary>
        /// Inverted view of the stored Hidden flag, as in DexVisual.
        /// </summary>
        public bool SydaviaThumbnailShown
        {
            get { return !_visual.Hidden; }
        }
    }
}
