/*
 * Model with no members of its own; it passes log, settings, web service and cache to ModelBase
 * and implements the empty ISampleModel.
 */
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model.Core
{
    public class SampleModel : ModelBase, ISampleModel
    {
        public SampleModel(ILog log, IAppSettings appSettings, IWebService webService, ICache cache)
            : base(log, appSettings, webService, cache)
        {
        }
    }
}
