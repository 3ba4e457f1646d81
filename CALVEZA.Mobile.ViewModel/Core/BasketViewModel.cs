/*
 * Drives the basket screen: Init sets the labels, loads the basket from the basket model and binds
 * it into bindable properties, and the checkout command is enabled only while the item list is
 * non-empty. Checkout steps through requirements, customisations, agreements or next of kin,
 * fulfilment and final checkout. Each pass re-reads basket status from the model, and the from*
 * flags let callers skip steps already passed. Each item DTO is mapped with SynchroniseBasketItem,
 * which posts the remaining items back and rebinds the returned basket.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Connectivity.Plugin;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using CALVEZA.Mobile.ViewModel.Messages;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Plugins.Location;
using Cirrious.MvvmCross.Plugins.Messenger;

namespace CALVEZA.Mobile.ViewModel.Core
{
  public class BasketViewModel : ViewModelBase
  {
    #region Fields

    private readonly IBasketModel basketModel;
    private readonly IMvxMessenger messenger;

    #endregion

    #region Constructors

    public BasketViewModel(
      ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel, IMvxMessenger messenger)
      : base(log, appSettings, cache)
    {
      this.basketModel = basketModel;
      this.messenger = messenger;
      this.basketItems = new List<BasketItemDto>();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Starts as an empty list, so the first checkout check sees a count of zero rather than null.
    /// </summary>
    private IList<BasketItemDto> basketItems;

    public IList<BasketItemDto> BasketItems
    {
      get
      {
        return this.basketItems;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.basketItems, value);
        // Every replacement of the item list re-evaluates whether checkout is allowed, which
        // raises CanExecuteChanged only when the answer flips.
        this.CanExecuteCheckoutCommand();
      }
    }

    public BasketStatusDto BasketStatus
    {
      get;
      set;
    }

    /// <summary>
    /// Last computed checkout availability; it starts false, so an empty basket never raises a
    /// change notification.
    /// </summary>
    private bool canExecuteCheckoutCommand;
    private IMvxCommand checkoutCommand;

    public IMvxCommand CheckoutCommand
    {
      get
      {
        // The CanExecute delegate is CanExecuteCheckoutCommand itself, so every query from the UI
        // also refreshes the cached flag.
        return this.checkoutCommand ?? (this.checkoutCommand = new MvxCommand(this.ExecuteCheckoutCommand, this.CanExecuteCheckoutCommand));
      }
    }

    private string checkoutCommandLabel;

    public string CheckoutCommandLabel
    {
      get
      {
        return this.checkoutCommandLabel;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.checkoutCommandLabel, value);
      }
    }

    public string DisplayTotal
    {
      get
      {
        // Formats Total as currency in the en-GB culture whatever the device culture is, e.g. 12.5
        // becomes "£12.50".
        return this.Total.ToString("C", new CultureInfo("en-GB"));
      }
    }

    private string emptyBasketLabel;

    public string EmptyBasketLabel
    {
      get
      {
        return this.emptyBasketLabel;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.emptyBasketLabel, value);
      }
    }

    private IMvxCommand itemSelectedCommand;

    public IMvxCommand ItemSelectedCommand
    {
      get
      {
        return this.itemSelectedCommand ?? (this.itemSelectedCommand = new MvxCommand<BasketItemDto>(this.ExecuteItemSelectedCommand));
      }
    }

    private DateTime lastUpdated;

    public DateTime LastUpdated
    {
      get
      {
        return this.lastUpdated;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.lastUpdated, value);
      }
    }

    private string quantityLabel;

    public string QuantityLabel
    {
      get
      {
        return this.quantityLabel;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.quantityLabel, value);
      }
    }

    private decimal total;

    public decimal Total
    {
      get
      {
        return this.total;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.total, value);
        // DisplayTotal has no backing field, so its change is raised by hand whenever Total
        // changes.
        this.RaisePropertyChanged("DisplayTotal");
      }
    }

    private string totalLabel;

    public string TotalLabel
    {
      get
      {
        return this.totalLabel;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.totalLabel, value);
      }
    }

    private string transactionId;

    public string TransactionId
    {
      get
      {
        return this.transactionId;
      }
      set
      {
        this.RaiseAndSetIfChanged(ref this.transactionId, value);
      }
    }

    /// <summary>
    /// Subscription to basket refresh messages, created when an item needing further products is
    /// selected and disposed on the first refresh.
    /// </summary>
    private MvxSubscriptionToken token;

    #endregion

    #region Public

    public void Close()
    {
      this.Close(this);
    }

    public async void Init()
    {
      this.BusyMessage = AppResources.Waiting_General;
      this.IsBusy = true;
      this.TotalLabel = AppResources.Basket_Total;
      this.CheckoutCommandLabel = AppResources.Basket_Checkout;
      this.QuantityLabel = AppResources.Basket_Quantity;
      this.EmptyBasketLabel = AppResources.Basket_Empty;

      // Labels are set before this await, so they are already present while the busy indicator
      // shows.
      this.BindBasket(await this.basketModel.LoadBasket(true));

      this.IsBusy = false;
    }

    #endregion

    #region Internal

    /// <summary>
    /// Copies the server basket into the bound properties. Status goes through null-conditional
    /// access, so a missing status leaves BasketStatus null. Items are mapped with
    /// SynchroniseBasketItem as their callback. Because BasketItems is set last, the checkout check
    /// runs against the new list.
    /// </summary>
    internal void BindBasket(BasketResponse basketEntity)
    {
      this.Total = basketEntity.Basket.Total;
      this.TransactionId = basketEntity.Basket.TransactionId;
      this.LastUpdated = basketEntity.Basket.LastUpdated;
      this.BasketStatus = basketEntity.Basket?.Status?.MapToDto();
      this.BasketItems = basketEntity.Basket.Items
        .Select(x => x.MapToDto(this.SynchroniseBasketItem)).ToArray();
    }

    internal bool CanExecuteCheckoutCommand()
    {
      // A null list or zero items both give false.
      var canExecute = false;
      if (this.basketItems != null)
        canExecute = this.basketItems.Count > 0;

      CommandRaiseCanExecuteCheckoutChanged(canExecute);

      return canExecute;
    }

    internal void CommandRaiseCanExecuteCheckoutChanged(bool canExecute)
    {
      // Skipping unchanged values stops repeated notifications. The flag is stored before the
      // event is raised, so when the UI calls CanExecute again the value is already equal and this
      // method returns instead of recursing.
      if (this.canExecuteCheckoutCommand == canExecute)
      {
        return;
      }

      this.canExecuteCheckoutCommand = canExecute;
      this.CheckoutCommand.RaiseCanExecuteChanged();
    }

    internal void ExecuteCheckoutCommand()
    {
      this.ShowNextViewModel();
    }

    /// <summary>
    /// Checks run in a fixed order: requirements, customisations, submissions, fulfilment,
    /// readiness. The flags mark steps the caller has finished. For example, called with
    /// fromCustomisation true on a basket with customisations, it skips that screen and goes on to
    /// the submissions check.
    /// </summary>
    internal async void ShowNextViewModel(bool fromCustomisation = false,bool fromAgreements=false, bool fromFulfilment = false)
    {
      this.IsBusy = true;

      try
      {
        // Status comes from a new LoadBasket call, not from the bound BasketStatus property.
        var basketStatus = (await this.basketModel.LoadBasket(true)).Basket.Status.MapToDto();

        // Unmet requirements block every later step, whatever flags were passed.
        if (basketStatus.HasRequirements && !basketStatus.RequirementsMet)
        {
          // PopUp
          this.ShowViewModel<BasketPopUpViewModel>(new
          {
            message = basketStatus.Message
          });
          this.IsBusy = false;

          return;
        }

        if (basketStatus.HasCustomisations && !fromCustomisation && !fromAgreements && !fromFulfilment)
        {
          this.ShowViewModel<BasketCustomisationViewModel>();

          this.IsBusy = false;

          return;
        }

        // Agreements win if there are any. Otherwise the next of kin screen shows if emergency
        // contact info exists. Otherwise this method runs again with fromAgreements true to
        // continue toward fulfilment or checkout.
        if (basketStatus.HasSubmissions && !fromAgreements && !fromFulfilment)
        {
          var response = await this.basketModel.LoadBasketAgreements();
          if (response.Agreements?.Count > 0)
          {
            this.ShowViewModel<BasketAgreementsViewModel>();
          }
          else if (response.EmergencyContactInfo != null)
          {
            this.ShowViewModel<BasketNextOfKinViewModel>();
          }
          else
          {
            this.ShowNextViewModel(false, true, false);
            // The recursive call is not awaited and manages IsBusy itself, so returning here keeps
            // this call from clearing the flag while that one is still running.
            return;
          }

          this.IsBusy = false;

          return;
        }
        if (basketStatus.HasFulfilment && !fromFulfilment)
        {
          this.ShowViewModel<BasketFulfilmentViewModel>();

          this.IsBusy = false;

          return;
        }

        if (basketStatus.IsReadyForCheckout)
        {
          this.ShowViewModel<CheckoutViewModel>();
        }
        else
        {
          // Every step is done but the basket is still not ready, so the server's message is shown
          // instead.
          this.ShowViewModel<BasketPopUpViewModel>(new
          {
            message = basketStatus.Message
          });
        }
      }
      catch (Exception ex)
      {
        // Any failure while loading or navigating is logged and shown as the generic error pop-up,
        // and the busy flag is then cleared below.
        this.Log.AppendException(ex, "ShowNextViewModel");
        this.ShowViewModel<BasketPopUpViewModel>(new { message = AppResources.DefaultError });
      }

      this.IsBusy = false;
    }

    /// <summary>
    /// Rebuilds the whole basket from the current item DTOs and sends it to the model. Items marked
    /// Delete are left out, so with A at quantity 2 and B marked Delete, only A with 2 is sent. The
    /// response is rebound, which replaces BasketItems.
    /// </summary>
    internal async void SynchroniseBasketItem()
    {
      this.BusyMessage = AppResources.Waiting_General;
      this.IsBusy = true;

      var basket = new Basket();

      foreach (var item in this.BasketItems)
      {
        if (item.Delete)
          continue;
        basket.Items.Add(new BasketItem() { ProductId = item.ProductId, Qty = item.Quantity });
      }

      this.BindBasket(await this.basketModel.SynchroniseBasket(basket));

      this.IsBusy = false;
    }

    private void ExecuteItemSelectedCommand(BasketItemDto basketItem)
    {
      // Only items that need further products react to selection.
      if (basketItem.Status == BasketItemState.RequiresFurtherProducts)
      {
        // Subscribes before navigating, so a refresh message sent by the requirements screen is
        // received here.
        this.token = this.messenger.Subscribe<RefreshBasketMessage>(this.OnBasketRefresh);

        this.ShowViewModel<BasketRequirementsViewModel>(new { productId = basketItem.ProductId });
      }
    }

    private async void OnBasketRefresh(RefreshBasketMessage message)
    {
      this.BusyMessage = AppResources.Waiting_General;
      this.IsBusy = true;

      // Disposing the token makes each subscription handle one refresh only.
      this.token.Dispose();

      this.BindBasket(await this.basketModel.LoadBasket(true));
      
      this.IsBusy = false;
    }

    #endregion
  }
}
