namespace RalraTra.Dicom.Iod
{
    /// <summary>
    /// An image information object whose modules <see cref="Dcmtk.CDataSet.SetModuleElements"/>
    /// writes into a data set.
    /// </summary>
    public interface ICompositeImage
    {
        ImagePixel ImagePixel { get; }
    }

    /// <summary>
    /// The modules every image object here has.
    /// </summary>
    public abstract class CompositeImage : ICompositeImage
    {
        public SopCommon Common { get; } = new SopCommon();
        public Patient Patient { get; } = new Patient();
        public PatientStudy PatientStudy { get; } = new PatientStudy();
        public GeneralStudy Study { get; } = new GeneralStudy();
        public ImagePixel ImagePixel { get; } = new ImagePixel();
    }

    /// <summary>
    /// Digital X-Ray image (PS3.3 A.26).
    /// </summary>
    public class CompositeDXImage : CompositeImage
    {
        public DXSeries Series { get; } = new DXSeries();
        public DXAnatomyImaged AnatomyImaged { get; } = new DXAnatomyImaged();
        public DXPositioning Positioning { get; } = new DXPositioning();
        public GeneralEquipment Equipment { get; } = new GeneralEquipment();
        public DXDetector Detector { get; } = new DXDetector();
        public XRayAcquisitionDose XRayAcquisitionDose { get; } = new XRayAcquisitionDose();
        public DXImage Image { get; } = new DXImage();
        public Voi Voi { get; } = new Voi();
    }

    /// <summary>
    /// Digital Intra-Oral X-Ray image (A.28), the DX modules for intra-oral use.
    /// </summary>
    public class CompositeIOImage : CompositeDXImage
    {
    }

    /// <summary>
    /// VL Photographic image (A.32.4).
    /// </summary>
    public class CompositeVLImage : CompositeImage
    {
        public GeneralSeries Series { get; } = new GeneralSeries();
        public GeneralEquipment Equipment { get; } = new GeneralEquipment();
        public VLImage Image { get; } = new VLImage();
        public Voi Voi { get; } = new Voi();
    }

    /// <summary>
    /// Secondary Capture image (A.8.1).
    /// </summary>
    public class CompositeSCImage : CompositeImage
    {
        public GeneralSeries Series { get; } = new GeneralSeries();
        public SCEquipment Equipment { get; } = new SCEquipment();
        public SCImage Image { get; } = new SCImage();
    }
}
