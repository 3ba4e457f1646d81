/*
 * Lists events near the device's current location. Init shows a GPS-search busy message,
 * subscribes to LocationMessage and publishes a GiveMeALocationMessage to request a position.
 * FoundLocation handles the reply: it drops the subscription, then either loads events for the
 * received coordinates or shows an empty list with a GPS-not-found label. LoadCommand clears the
 * cached geo-location events and runs Init again, and ItemSelectedCommand opens the detail view
 * for the chosen event.
 */
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.Model.Enumerations;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.ViewModel.Messages;

namespace CALVEZA.Mobile.ViewModel.Core
{
	public class EventLocationServicesViewModel : ViewModelBase
  {
    private readonly IMvxMessenger messenger;
    private readonly IEventModel eventModel;
    private readonly IApplicationModel applicationModel;
    /// <summary>
    /// Holds the LocationMessage subscription made in Init; FoundLocation passes it to Unsubscribe
    /// so the handler stops after it receives a reply.
    /// </summary>
    private MvxSubscriptionToken token;

    #region Fields

    private string noContentLabel; 
    private IMvxCommand loadCommand; 
    private IMvxCommand itemSelectedCommand; 
    private IList<EventListItemDto> events;

    #endregion

    #region "Constructor"

    public EventLocationServicesViewModel(
      ILog log
      , IAppSettings appSettings
      , ICache cache
      , IEventModel eventModel
      , IApplicationModel applicationModel
      , IMvxMessenger messenger
      ): base(log, appSettings, cache)
    {
      this.messenger = messenger;
      this.applicationModel = applicationModel;
      this.eventModel = eventModel;
    }

    #endregion

    #region "Properties"

    /// <summary>
    /// Gets or sets the events.
    /// </summary>
    /// <value>The events.</value>
    public IList<EventListItemDto> Events { get { return events; } set { this.RaiseAndSetIfChanged(ref events, value); } }

    /// <summary>
    /// Gets or sets the no content label
    /// </summary>
    public string NoContentLabel { get { return noContentLabel; } set { this.RaiseAndSetIfChanged(ref noContentLabel, value); } }

    public IMvxCommand LoadCommand
    {
        get { return loadCommand ?? (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand, c => true)); }
    }

    public IMvxCommand ItemSelectedCommand
    {
        get { return itemSelectedCommand ?? (itemSelectedCommand = new MvxCommand<EventListItemDto>(ExecuteItemSelectedCommand, c => true)); }
    }
        
    #endregion
    
    #region Public 

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    public void Init()
    {
      BusyMessage = AppResources.Gps_Search;
      IsBusy = true;

      // Subscribing comes before publishing so that a reply to the request can reach
      // FoundLocation.
      token = messenger.Subscribe<LocationMessage>(FoundLocation);
      messenger.Publish(new GiveMeALocationMessage(this));
    }

    #endregion

    #region Internal 

    /// <summary>
    /// Founds the location.
    /// </summary>
    /// <param name="message">The message.</param>
    internal async void FoundLocation(LocationMessage message)
    {
      messenger.Unsubscribe<LocationMessage>(token);

      // The default label is set first so it is still shown if loading throws below; the catch
      // only logs and leaves Events as it was.
      NoContentLabel = AppResources.General_NoContent;

      if (message.IsSuccess)
      {
        try
        {
            var settings = await applicationModel.Settings();

            // Settings are fetched before the events because their BaseUrl is passed to the
            // mapping of every event.
            var events = await eventModel.EventsLocation(message.Latitude, message.Longitude);

            // For example, two events found clear the label, while zero events keep the no-content
            // text.
            NoContentLabel = events.Any() ? string.Empty : AppResources.General_NoContent;
            Events = events.Select(x => Mappings.MapToEventListItemDto(x, settings.BaseUrl)).ToArray();
        }
        catch (System.Exception ex)
        {
            Log.AppendException(ex, "FoundLocation");
        }
      }
      else
      {
        // A failed fix replaces any earlier results with an empty array.
        Events = new EventListItemDto[0];
        NoContentLabel = AppResources.GPS_NotFound;
      }

      // These flags are reset on every path, including after a logged exception.
      IsRefreshing = false;
      IsBusy = false;
      IsShowingNoItemsFound = true;
    }

    /// <summary>
    /// Executes the load command.
    /// </summary>
    /// <param name="forceRefresh">if set to <c>true</c> [force refresh].</param>
    internal async void ExecuteLoadCommand(bool forceRefresh = false)
    {
      // Clears the cached geo-location events so the reload does not reuse old results; Init then
      // starts a new location request.
      await Cache.InvalidateLocal(CacheKeys.GeoLocationEvents.ToString());
      IsRefreshing = false;
      Init();
    }

    /// <summary>
    /// Executes the item selected command.
    /// </summary>
    /// <param name="item">The item.</param>
    internal void ExecuteItemSelectedCommand(EventListItemDto item)
    {
      // The selected event's Id is wrapped as the navigation parameter for the detail view.
      var param = new ParameterId { Id = item.Id };
      ShowViewModel<EventDetailViewModel>(param);
    }

    #endregion
  }
}
