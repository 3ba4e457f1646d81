/*
 * Contract that takes a push token string to register the device.
 */
namespace CALVEZA.Mobile.ViewModel
{
    public interface IPushRegistrationService
    {
        void RegisterDevice(string token);
    }
}
