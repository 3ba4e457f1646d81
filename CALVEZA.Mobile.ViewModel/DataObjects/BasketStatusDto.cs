/*
 * Flags and a message describing a basket's state, filled field for field by the Mappings
 * basket-status mapper; the Has* flags say which parts the basket contains and the *Valid and
 * RequirementsMet flags say whether those parts pass.
 */
namespace CALVEZA.Mobile.ViewModel.DataObjects
{
    public class BasketStatusDto
    {
        public bool CustomisationsValid { get; set; }
        public bool FulfilmentValid { get; set; }
        public bool HasCustomisations { get; set; }
        public bool HasFulfilment { get; set; }
        public bool HasItems { get; set; }
        public bool HasRequirements { get; set; }
        public bool HasSubmissions { get; set; }
        public bool IsOpen { get; set; }
        public bool IsReadyForCheckout { get; set; }
        public string Message { get; set; }
        public bool RequirementsMet { get; set; }
        public bool SubmissionsValid { get; set; }
    }
}
