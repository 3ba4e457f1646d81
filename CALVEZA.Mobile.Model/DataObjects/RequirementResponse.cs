/*
 * One requirement made up of an option code, the requirement text and its type as a raw integer.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class RequirementResponse
    {
        public string OptionCode { get; set; }
        public string Requirement { get; set; }
        public int RequirementType { get; set; }
    }
}
