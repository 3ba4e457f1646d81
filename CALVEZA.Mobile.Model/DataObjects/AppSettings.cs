/*
 * Implements IAppSettings with one settable API address that defaults to the white-label base URL
 * constant.
 */
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.Model.DataObjects
{
    public class AppSettings : IAppSettings
    {
        /// <summary>
        /// Taken from the shared constant when the object is created, so it keeps that value until
        /// the setter replaces it; the setter accepts any value, including null.
        /// </summary>
        private string restfulApiUri = Common.WhiteLabelConstants.ApiBaseUrl;
        public string RestfulApiUri
        {
            get
            {
                return this.restfulApiUri;
            }
            set
            {
                this.restfulApiUri = value;
            }
        }
    }
}
