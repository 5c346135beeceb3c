using System;

namespace RalraTra.Unified_Core.Implants
{
    /// <summary>
    /// This class defines the basic characteristics of an implant
    /// </summary>
    public class Implant
    {
        #region Objects / Variables

        private ImplantModel _model;
        private bool _isDeprecated;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="familyId"></param>
        /// <param name="isDeprecated"></param>
        /// <param name="name"></param>
        /// <param name="productCode"></param>
        public Implant(Guid id, Guid familyId, bool isDeprecated, string name, string productCode)
        {
            // Checked only in debug builds. Release builds accept null values.
            System.Diagnostics.Debug.Assert(null != name && null != productCode, "Missing xml-attribute!");
            
            Id = id;
            FamilyId = familyId;
            IsDeprecated = isDeprecated;
            Name = name;
            ProductCode = productCode;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id"></param>
        /// <param name="familyId"></param>
        /// <param name="isDeprecated"></param>
        /// <param name="name"></param>
        /// <param name="productCode"></param>
        /// <param name="sydaviaModelName"></param>
        public Implant(Guid id, Guid familyId, bool isDeprecated, string name, string productCode,
            string sydaviaModelName)
        {
            System.Diagnostics.Debug.Assert(null != name && null != productCode && null != sydaviaModelName, "Missing xml-attribute!");
            
            Id = id;
            FamilyId = familyId;
            IsDeprecated = isDeprecated;
            Name = name;
            ProductCode = productCode;
            SydaviaModelName = sydaviaModelName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the id
        /// </summary>
        public Guid Id { get; protected set; }

        /// <summary>
        /// Gets the family id
        /// </summary>
        public Guid FamilyId { get; protected set; }

        /// <summary>
        /// Gets/sets the instance count
        /// </summary>
        public int Instances { get; set; }

        /// <summary>
        /// Gets/sets a value indicating whether the instance has been deprecated.
        /// </summary>
        /// <remarks>If the implant's family has been deprecated the implant is regaded as deprecated.</remarks>
        public bool IsDeprecated
        {
            get
            {
                // The family is looked up on every read. A deprecated family makes all its
                // implants deprecated, whatever their own flag says.
                return _isDeprecated || ImplantFactory.Instance.GetFamily(FamilyId).IsDeprecated;
            }
            protected set
            {
                _isDeprecated = value;
            }
        }

        /// <summary>
        /// Gets the name
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Gets the product code
        /// </summary>
        public string ProductCode { get; protected set; }

        /// <summary>
        /// Gets the Sydavia model name
        /// </summary>
        public string SydaviaModelName { get; protected set; }

        #endregion

        #region Functions

        /// <summary>
        /// Orders by width, then height, then name, and fits List.Sort as a comparison. It loads
        /// the model of both implants.
        /// </summary>
        public static int CompareBySize(Implant x, Implant y)
        {
            // Compare size.
            var widthX = Math.Round(x.GetModel().Width, 1);
            // Rounded to one decimal, so widths 3.96 and 4.04 both become 4.0 and count as equal,
            // leaving height to decide.
            var widthY = Math.Round(y.GetModel().Width, 1);
            if (widthX < widthY)
            {
                return -1;
            }
            if (widthX > widthY)
            {
                return 1;
            }

            var heightX = Math.Round(x.GetModel().Height, 1);
            var heightY = Math.Round(y.GetModel().Height, 1);
            if (heightX < heightY)
            {
                return -1;
            }
            if (heightX > heightY)
            {
                return 1;
            }

            // Equal rounded sizes fall back to a culture-sensitive name comparison.
            return string.Compare(x.Name, y.Name);
        }

        /// <summary>
        /// Gets the implant model object
        /// </summary>
        /// <returns>ImplantModel object</returns>
        public ImplantModel GetModel()
        {
            // Loaded on first use and kept until CollectGarbage drops it while Instances is 0.
            // After that it is read from the file again.
            if (null == _model)
            {
                // Opened read-only with shared read access, so other readers can open the same
                // family file at the same time.
                using (var fileStream = new System.IO.FileStream(
                    ImplantFactory.Instance.GetFamily(FamilyId).Filename,
                    System.IO.FileMode.Open, 
                    System.IO.FileAccess.Read, 
                    System.IO.FileShare.Read, 
                    4096))
                {
                    // The stream closes straight after, so ImplantModel must read all it needs in
                    // its constructor.
                    _model = new ImplantModel(fileStream, Id);
                }
            }
            return _model;
        }

        /// <summary>
        /// Garbage collection.
        /// </summary>
        public void CollectGarbage()
        {
            // Free model memory.
            if (Instances == 0) _model = null;
        }

        #endregion
        
    }
}
