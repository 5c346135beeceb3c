using System;
using System.Windows.Media.Imaging;
using RalraTra.DataLayer;

namespace RalraTra.BusinessObjects
{
    /// <summary>
    /// Business object the represents a practice
    /// </summary>
    public abstract class PracticeBo : PersonBo
    {
        #region Properties

        /// <summary>
        /// The name of the practice
        /// </summary>
        public string PracticeName
        {
            get { return _practice.PracticeName; }
            set { _practice.PracticeName = value; OnChanged(); }
        }

        /// <summary>
        /// The ADA license number for the practice
        /// </summary>
        public string LicenseNum
        {
            get { return _practice.LicenseNum; }
            set
            {
                // Null becomes an empty string so the length check below never dereferences null.
                _practice.LicenseNum = value ?? string.Empty;
                // Values longer than 20 characters are cut, not rejected; a 25-character number
                // keeps its first 20.
                if (LicenseNum.Length > 20)
                    _practice.LicenseNum = LicenseNum.Substring(0, 20);
                OnChanged(); 
            }
        }

        /// <summary>
        /// Indicates if the practice logo exists
        /// </summary>
        public bool LogoExists
        {
            // A practice may have no logo record at all, so null is checked before Exists.
            get { return _practice.LogoImage != null && _practice.LogoImage.Exists; }
        }

        /// <summary>
        /// The URI where the practice logo is stored
        /// </summary>
        public Uri LogoUri
        { 
            get { return _practice.LogoImage == null ? null : _practice.LogoImage.GetURI(); }
        }

        #endregion

        #region Construction

        // only subclasses can create instances
        protected PracticeBo(PracticeData practice) : base(practice.PersonData)
        {
            _practice = practice;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// The modified date is bumped only when the write reports success, so a failed save leaves
        /// the practice unchanged.
        /// </summary>
        public void SaveLogo(BitmapSource bitmap, FileFormat format)
        {
            if (ImageBo.WriteImage(_practice.LogoImage, bitmap, format, null))
                UpdateModifiedDate();
        }

        public void CopyLogo(Uri logo)
        {
            // Like DeleteLogo, this checks LogoImage for null first.
            if (_practice.LogoImage != null && _practice.LogoImage.CopyFromURI(logo))
                UpdateModifiedDate();
        }

        public BitmapSource LoadLogo()
        {
            return ImageBo.ReadImage(_practice.LogoImage);
        }

        /// <summary>
        /// Returns quietly when there is no logo record or the delete fails; the modified date
        /// changes only on an actual delete.
        /// </summary>
        public void DeleteLogo()
        {
            if (_practice.LogoImage != null && _practice.LogoImage.Delete())
            {
                UpdateModifiedDate();
            }
        }

        #endregion

        #region Data

        private readonly PracticeData _practice;

        #endregion
    }
}
