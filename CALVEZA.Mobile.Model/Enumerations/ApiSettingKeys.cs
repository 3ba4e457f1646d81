/*
 * Lists named API setting keys, such as the base address, page size and payment gateway values.
 */
namespace CALVEZA.Mobile.Model.Enumerations
{
    public enum ApiSettingKeys
    {
        ApiVersion,
        BaseUrl,
        DefaultPageSize,
        TermsAndConditionsUrl,
        SagePayVendorName,
        SagePayGatewayUrl,
        RegistrationScheme,
    }
}
