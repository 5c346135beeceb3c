/*
 * Numbers image categories 1 to 11 with no zero member, so a default-valued field of this type
 * holds no named category.
 */
namespace DentrixConverter.Conversion
{
    public enum DentrixImageType
    {
        IntraOral = 1, 
        Cosmetic = 2, 
        NonExamXray = 3, 
        Movie = 4, 
        ExamTemplateXray = 5, 
        PhotoId = 6, 
        Other = 7, 
        Reference = 8, 
        ExamXray = 9, 
        TemplateSublist = 10,
        Unassigned = 11,
    }
}
