/*
 * Groups an array of Series under a numeric study id, with no logic of its own.
 */
namespace DentrixConverter.DataProvider.DataObject
{
    class Study
    {
        public Series[] Series { get; set; }
        public int StudyId { get; set; }
    }
}
