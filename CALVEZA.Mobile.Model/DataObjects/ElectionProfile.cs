/*
 * Help text plus the array of self-definition options for an election profile.
 */
namespace CALVEZA.Mobile.Model.DataObjects
{
    public class ElectionProfile
    {
        public string HelpText { get; set; }
        public SelfDefinition[] SelfDefinitions { get; set; }
    }
}
