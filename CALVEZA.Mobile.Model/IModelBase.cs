/*
 * Members shared by the model interfaces: wiping the local cache and reading the device guid.
 */
using System;
using System.Threading.Tasks;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.Model
{
    public interface IModelBase
    {
        Task<System.Reactive.Unit> CleanCache();

        Task<Guid> GetDeviceGuid();
    }
}
