/*
 * Sends a push token to the member service only when it differs from the token stored in
 * Settings.DeviceToken.
 */
using Cirrious.CrossCore;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Helpers;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
	public class PushRegistrationService : IPushRegistrationService
	{
		private readonly IMemberModel memberModel;
		private readonly IDeviceInformation deviceInformation;

		public PushRegistrationService(IMemberModel memberModel, IDeviceInformation deviceInformation)
		{
			this.memberModel = memberModel;
			this.deviceInformation = deviceInformation;
		}
		public async void RegisterDevice(string token)
		{
			try
			{
				if (Settings.DeviceToken != token)
				{
					await this.memberModel.UpdateDeviceInfo(new DeviceInfo()
					{
						DeviceId = token,
						DeviceType = this.deviceInformation.DeviceTypeId
					});
					// The token is stored only after the update succeeds, so a failed call leaves
					// the old value and the next call with this token tries again.
					Settings.DeviceToken = token;
				}
			}
			catch (System.Exception ex)
			{
				// The logger is resolved from the Mvx container. Errors are logged and not thrown,
				// since this async void method has no caller to receive them.
				Mvx.Resolve<ILog>().AppendException(ex, "RegisterDevice");
			}
		}
	}
}
