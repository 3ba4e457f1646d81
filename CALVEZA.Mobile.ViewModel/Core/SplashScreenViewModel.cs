/*
 * Picks the first real screen at app start. Init loads the API settings and the menu, then calls
 * ShowView. On the first run, ShowView copies three values from the old local cache into Settings.
 * It then routes by device registration, verification and session state, checked in that order.
 */
using System;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Helpers;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class SplashScreenViewModel : ViewModelBase
    {
        private readonly IApplicationModel applicationModel;

        public SplashScreenViewModel(ILog log, IAppSettings appSettings, Common.Cache.ICache cache, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;
        }

        /// <summary>
        /// Set by Init; ShowView reads its RegistrationScheme, so it must be set before ShowView
        /// reaches the registration or verification checks.
        /// </summary>
        public ApiSettings ApiSettings { get; set; }

        public async void Init()
        {
            ApiSettings = await applicationModel.Settings(true);
            await applicationModel.Menu(false);
            ShowView();
        }

        public async void ShowView()
        {
            // bring the values kept in the old local cache over into the settings, once
            if (!Settings.OldWayChecked)
            {
                // Each value is read in its own try block, so a failed read is logged and the
                // others are still copied; OldWayChecked is set even after failures, so the copy
                // is never retried.
                try
                {
                    Settings.DeviceGuid = await Cache.GetObjectLocal<Guid>(CacheKeys.DeviceGuid.ToString());
                }
                catch (Exception ex)
                {
                    Log.AppendException(ex, "ShowView");
                }

                try
                {
                    Settings.SessionId = await Cache.GetObjectLocal<string>(CacheKeys.SessionId.ToString());
                }
                catch (Exception ex)
                {
                    Log.AppendException(ex, "ShowView");
                }

                try
                {
                    Settings.DeviceNeedsVerification = await Cache.GetObjectLocal<bool>(CacheKeys.DeviceNeedsVerification.ToString());
                }
                catch (Exception ex)
                {
                    Log.AppendException(ex, "ShowView");
                }

                Settings.OldWayChecked = true;
            }

            // An empty device GUID counts as an unregistered device; the registration scheme
            // chooses between the invite-request screen and the normal registration screen.
            if (Settings.DeviceGuid == Guid.Empty)
            {
                if (ApiSettings.RegistrationScheme == Constants.RequestInvite)
                {
                    ShowViewModel<RequestInviteViewModel>();
                }
                else
                {

                    ShowViewModel<RegisterViewModel>();
                }
                return;
            }

            // A registered device still awaiting verification goes to the pending-invite or verify
            // screen, again chosen by the scheme, before any session check.
            if (Settings.DeviceNeedsVerification)
            {
                if (ApiSettings.RegistrationScheme == Constants.RequestInvite)
                {
                    ShowViewModel<PendingInviteViewModel>();
                }
                else
                {
                    ShowViewModel<VerifyViewModel>();
                }
                return;
            }

            // Only a device that is registered and verified but has no session id is sent to
            // login; when all checks pass, the root screen is shown.
            if (string.IsNullOrEmpty(Settings.SessionId))
            {
                ShowViewModel<LoginViewModel>();
                return;
            }

            ShowViewModel<RootViewModel>();
        }
    }
}
