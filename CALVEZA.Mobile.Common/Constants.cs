/*
 * Two string constants, each equal to its own name.
 */
namespace CALVEZA.Mobile.Common
{
    public static class Constants
    {
        public const string RequestInvite = "RequestInvite";

        public const string DataValidation = "DataValidation";
    }
}
