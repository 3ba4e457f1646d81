/*
 * A generic pop-up that shows a message supplied at navigation and closes when OK is pressed.
 * Derived pop-ups reuse its message and closing.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
	public class PopUpViewModel : ViewModelBase
	{
	    private string okCommandLabel;

        public PopUpViewModel(ILog log, IAppSettings appSettings, ICache cache)
			: base(log, appSettings, cache)
		{
			this.OkCommandLabel = AppResources.Close;
		}

		public string Message { get; set; }

		private IMvxCommand okCommand;
		public IMvxCommand OkCommand
		{
			get { return this.okCommand ?? (this.okCommand = new MvxCommand(ExecuteOkCommand)); }
		}

		public string OkCommandLabel
		{
			get { return okCommandLabel; }
			set { this.RaiseAndSetIfChanged(ref this.okCommandLabel, value); }
		}

		/// <summary>
		/// MvvmCross calls this with the navigation parameter named "message".
		/// </summary>
		public void Init(string message)
		{
			Message = message;
		}

		private void ExecuteOkCommand()
		{
			Close(this);
		}
	}
}
