/*
 * Minimal view model with one integer Pin bound to SampleCommand. Each Pin change re-runs
 * CanExecuteSampleCommand, which enables the command only when Pin is above zero, and a cached
 * flag makes RaiseCanExecuteChanged fire only when that state flips.
 */
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
	public class SampleViewModel : ViewModelBase
	{
		readonly ISampleModel sampleModel;
		bool canExecuteSampleCommand;
		int pin;
		IMvxCommand sampleCommand;

		public SampleViewModel(ISampleModel sampleModel, ILog log, IAppSettings appSettings, ICache cache)
			: base (log, appSettings, cache)
		{
			this.sampleModel = sampleModel;
		}

		public int Pin
		{
			get { return pin; }
			set
			{
				this.RaiseAndSetIfChanged (ref pin, value, () => Pin);
				CanExecuteSampleCommand ();
			}
		}

		public IMvxCommand SampleCommand
		{
			get
			{
				return sampleCommand ?? (sampleCommand = new MvxCommand (ExecuteSampleCommand, CanExecuteSampleCommand));
			}
		}

		internal bool CanExecuteSampleCommand()
		{
			// Example: a Pin of 0 or -3 gives false, and a Pin of 1 gives true.
			var canExecuteSampleCommand = Pin > 0;

			CommandRaiseCanExecuteChanged (canExecuteSampleCommand);

			return canExecuteSampleCommand;
		}

		internal void ExecuteSampleCommand()
		{
		}

		void CommandRaiseCanExecuteChanged(bool canExecute)
		{
			if (canExecuteSampleCommand == canExecute)
				return;

			canExecuteSampleCommand = canExecute;
			SampleCommand.RaiseCanExecuteChanged();
		}
	}
}
