/*
 * Shows one event: Init takes an id and loads the event details plus application settings, whose
 * base URL is used to map them into Content. It also builds a currency price-range string from the
 * ticket prices. Share and add-to-calendar hand Content fields to platform tasks. Buy now stores
 * the ticket list in the local cache under a new GUID key for 60 minutes and opens ticket
 * selection with only that key. Share, calendar and buy now do nothing until Content has been set
 * by a load.
 */
using System;
using System.Globalization;
using System.Linq;
using Cirrious.CrossCore;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace CALVEZA.Mobile.ViewModel.Core
{
  public class EventDetailViewModel : ViewModelBase
  {
    #region Fields

    private readonly IEventModel eventModel;
    private readonly IApplicationModel applicationModel;
    private readonly IShareTask shareTask;

    #endregion

    #region Constructors

    public EventDetailViewModel(ILog log, IAppSettings appSettings, ICache cache, IEventModel eventModel, IApplicationModel applicationModel, IShareTask shareTask)
      : base(log, appSettings, cache)
    {
      this.eventModel = eventModel;
      this.applicationModel = applicationModel;
      this.shareTask = shareTask;
    }

    #endregion

    #region Properties

    public int ParameterId
    {
      get;
      set;
    }

    private EventDetailDto content;

    public EventDetailDto Content
    {
      get
      {
        return this.content;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.content, value);
      }
    }

    private IMvxCommand buyNowCommand;

    public IMvxCommand BuyNowCommand
    {
      get
      {
        return this.buyNowCommand ?? (this.buyNowCommand = new MvxCommand(this.ExecuteBuyNowCommand, () => { return true; }));
      }
    }

    private string displayPriceRange;

    public string DisplayPriceRange
    {
      get
      {
        return this.displayPriceRange;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.displayPriceRange, value);
      }
    }

    private string buyNowLabel;

    public string BuyNowLabel
    {
      get
      {
        return this.buyNowLabel;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.buyNowLabel, value);
      }
    }

    private IMvxCommand shareCommand;

    public IMvxCommand ShareCommand
    {
      get
      {
        return this.shareCommand ?? (this.shareCommand = new MvxCommand(this.ExecuteShareCommand, () => { return true; }));
      }
    }

    private IMvxCommand loadCommand;

    public IMvxCommand LoadCommand
    {
      get
      {
        return this.loadCommand ?? (this.loadCommand = new MvxCommand<bool>(this.ExecuteLoadCommand));
      }
    }

    private IMvxCommand addEventCommand;

    public IMvxCommand AddEventCommand
    {
      get
      {
        return this.addEventCommand ?? (this.addEventCommand = new MvxCommand(this.ExecuteAddEventCommand));
      }
    }

    #endregion

    #region Public

    public void Init(ParameterId parameter)
    {
      // An id of 0 is treated as no event, and nothing is loaded.
      if (parameter.Id == 0)
        return;

      this.ParameterId = parameter.Id;
      this.ExecuteLoadCommand(false);
    }

    #endregion

    #region Internal

    internal async void ExecuteLoadCommand(bool refresh)
    {
      this.BusyMessage = AppResources.Waiting_General;

      // A refresh drives the pull-to-refresh indicator, and a first load drives the full busy
      // overlay.
      if (refresh)
        this.IsRefreshing = true;
      else
        this.IsBusy = true;

      this.BuyNowLabel = AppResources.Event_BuyNow;

      var settings = await this.applicationModel.Settings(false);
      var response = (await this.eventModel.EventDetails(this.ParameterId, refresh))
        .MapToEventDetailDto(settings.BaseUrl);

      // The range is built only when tickets exist. Otherwise DisplayPriceRange keeps whatever
      // value it had before.
      if (response.HasTickets && response.Tickets.Any())
      {
        var minPrice = response.Tickets.Min(s => s.Price);
        var maxPrice = response.Tickets.Max(s => s.Price);
        var culture = new CultureInfo("en-GB");
        // With equal prices a single price shows, e.g. "£10.00". With 10 and 25 it reads "£10.00 -
        // £25.00".
        if (minPrice == maxPrice)
          this.DisplayPriceRange = minPrice.ToString("C", culture);
        else
          this.DisplayPriceRange = string.Format(culture ,"{0:C} - {1:C}", minPrice, maxPrice);
      }

      this.Content = response;

      // Both indicators are cleared whichever one was set.
      this.IsBusy = false;
      this.IsRefreshing = false;
    }

    internal void ExecuteShareCommand()
    {
      if (this.Content == null) return;
      this.shareTask.ShareLink(this.Content.Title, AppResources.Share_Text, this.Content.Url);
    }

    internal void ExecuteAddEventCommand()
    {
      if (this.Content == null) return;
      // The calendar task is resolved from the IoC container on each call instead of being
      // injected.
      Mvx.Resolve<ICalendarTask>().LaunchCreateNewEvent(this.Content.StartDate, this.Content.EndDate, this.Content.Title, this.Content.LocationDescription);
    }

    internal async void ExecuteBuyNowCommand()
    {
      // Nothing happens without loaded content or with an empty ticket list.
      if (this.Content == null || !this.Content.Tickets.Any())
        return;

      var bundle = new ParameterKey();

      // Insert the list of tickets into the cache
      var cacheKey = Guid.NewGuid().ToString("D");
      // The navigation bundle carries only the string key. The receiving screen must read the
      // tickets from the local cache within the 60-minute expiry.
      await this.Cache.InsertObjectLocal(cacheKey, this.Content.Tickets, DateTimeOffset.Now.AddMinutes(60));

      bundle.Key = cacheKey;

      this.ShowViewModel<TicketSelectionViewModel>(bundle);
    }
    #endregion
  }
}
