/*
 * Holds three view models for memberships. The selection screen reads a MembershipDto array from
 * the local cache under a navigation key and wraps each entry in a MembershipViewModel. Each row
 * keeps a reference to that screen and drives the screen's busy state. Adding to the basket
 * follows one path: load the basket, skip the add if the product is already there, add it with
 * quantity 1, synchronise, and show the item's status message. The history screen loads
 * memberships from the member model and maps them using the application settings' base URL.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;

namespace CALVEZA.Mobile.ViewModel.Core
{
	public class MembershipSelectionViewModel : ViewModelBase
	{
		private readonly IBasketModel basketModel;
		private IMvxCommand addMembershipToBasketCommand;
		private string addedToBasketMessage;
		private IList<MembershipViewModel> memberships;
		private IMvxCommand showBasketCommand;


		public MembershipSelectionViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel)
			: base(log, appSettings, cache)
		{
			this.basketModel = basketModel;
		}


		public IMvxCommand AddMembershipToBasketCommand
		{
			// The generic command passes the bound MembershipDto straight to the handler.
			get { return addMembershipToBasketCommand ?? (addMembershipToBasketCommand = new MvxCommand<MembershipDto>(ExecuteAddMembershipToBasketCommand)); }
		}

		public string AddedToBasketMessage
		{
			get { return addedToBasketMessage; }
			set { this.RaiseAndSetIfChanged(ref addedToBasketMessage, value); }
		}

		public IList<MembershipViewModel> Memberships
		{
			get { return memberships; }
			set { this.RaiseAndSetIfChanged(ref memberships, value); }
		}

		public IMvxCommand ShowBasketCommand
		{
			get { return showBasketCommand ?? (showBasketCommand = new MvxCommand(ExecuteShowBasketView)); }
		}


		public void Close()
		{
			Close(this);
		}

		/// <summary>
		/// A null or empty Key, or a failed cache read, leaves an empty list. Read errors are
		/// logged and not rethrown.
		/// </summary>
		public async void Init(ParameterKey source)
		{
			var defaultResult = new MembershipDto[0];
			if (!string.IsNullOrEmpty(source.Key))
			{
				try
				{
					defaultResult = await Cache.GetObjectLocal<MembershipDto[]>(source.Key);
				}
				catch (Exception ex)
				{
					Log.AppendException(ex, "Init");
				}
			}

			// Each row gets this screen as its parent so that its add command can show this
			// screen's busy overlay.
			Memberships = defaultResult.Select(x => new MembershipViewModel(Log, AppSettings, Cache, basketModel, this, x)).ToList();
		}

		/// <summary>
		/// Example: if the basket already holds ProductId 7 and item.Id is 7, only the
		/// already-in-basket message appears and SynchroniseBasket is never called.
		/// </summary>
		internal async void ExecuteAddMembershipToBasketCommand(MembershipDto item)
		{
			BusyMessage = AppResources.Waiting_General;
			IsBusy = true;
			var basketResult = await basketModel.LoadBasket(false);
			if (basketResult.Basket.Items.FirstOrDefault(p => p.ProductId == item.Id) == null)
			{
				basketResult.Basket?.Items.Add(new BasketItem { Qty = 1, ProductId = item.Id });

				// The status message is read from the basket returned by synchronisation, not from
				// the local copy that was just edited.
				var resultBasket = await basketModel.SynchroniseBasket(basketResult.Basket);
				BasketItem newItem = resultBasket.Basket.Items.FirstOrDefault(i => i.ProductId == item.Id);

				ShowViewModel<AddedToBasketViewModel>(new { message = newItem.StatusMessage });
			}
			else
			{
				ShowViewModel<AddedToBasketViewModel>(new { message = AppResources.BasketMessage_AlreadyInBasket });
			}
			IsBusy = false;
		}

		internal void ExecuteShowBasketView()
		{
			ShowViewModel<BasketViewModel>();
		}
	}

	public class MembershipHistoryViewModel : ViewModelBase
	{
		private readonly IMemberModel memberModel;
		private readonly IApplicationModel applicationModel;
		private string noContentLabel;
		private IMvxCommand loadCommand;
		private IMvxCommand itemSelectedCommand;
		private IList<MembershipHistoryListItemDto> membershipHistory;
		private ParameterKey viewKey;

		public MembershipHistoryViewModel(ILog log, IAppSettings appSettings, ICache cache, IMemberModel memberModel, IApplicationModel applicationModel)
			: base(log, appSettings, cache)
		{
			this.memberModel = memberModel;
			this.applicationModel = applicationModel;
		}

		public IList<MembershipHistoryListItemDto> MembershipHistory
		{
			get { return membershipHistory; }
			set { this.RaiseAndSetIfChanged(ref membershipHistory, value); }
		}

		public string NoContentLabel
		{
			get { return noContentLabel; }
			set { this.RaiseAndSetIfChanged(ref noContentLabel, value); }
		}

		public IMvxCommand LoadCommand
		{
			// The canExecute predicate always returns true, so the command is never disabled.
			get { return loadCommand ?? (loadCommand = new MvxCommand<bool>(ExecuteLoadCommand, c => true)); }
		}

		public IMvxCommand ItemSelectedCommand
		{
			get { return itemSelectedCommand ?? (itemSelectedCommand = new MvxCommand<MembershipHistoryListItemDto>(ExecuteItemSelectedCommand, c => true)); }
		}

		public async void Init(ParameterKey key)
		{
			// The key is kept so ExecuteLoadCommand can reuse it. A null key becomes a new
			// ParameterKey, and forceRefresh is then false.
			viewKey = key ?? new ParameterKey();
			var forceRefresh = key != null && key.ForceRefresh;
			this.BusyMessage = AppResources.Waiting_General;
			// A forced refresh shows the refresh indicator; a normal load shows the busy overlay.
			if (forceRefresh) IsRefreshing = true; else IsBusy = true;

			this.NoContentLabel = AppResources.General_NoContent;

			// Settings are loaded first because each mapped item needs settings.BaseUrl.
			var settings = await applicationModel.Settings(false);
			var results = await memberModel.Memberships(forceRefresh);
			MembershipHistory = results.Select(x => x.MapToDto(settings.BaseUrl)).ToArray();

			IsRefreshing = false;
			IsBusy = false;
			// Set to true after every load, whatever the number of results.
			IsShowingNoItemsFound = true;
		}

		/// <summary>
		/// Changes the stored key, then reruns Init. Init is async void, so this returns before the
		/// load finishes.
		/// </summary>
		internal void ExecuteLoadCommand(bool forceRefresh = false)
		{
			viewKey.ForceRefresh = forceRefresh;
			Init(viewKey);
		}

		internal void ExecuteItemSelectedCommand(MembershipHistoryListItemDto item)
		{
			// Opens the organisation detail screen using the history item's Id.
			var param = new ParameterId { Id = item.Id };
			ShowViewModel<OrganisationDetailViewModel>(param);
		}
	}

	public class MembershipViewModel : ViewModelBase
	{
		private readonly IBasketModel basketModel;
		private readonly MembershipSelectionViewModel membershipSelectionViewModel;
		private string addTicketToBasketLabel;
		private IMvxCommand addTicketToBasketCommand;

		public MembershipViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel, MembershipSelectionViewModel membershipSelectionViewModel, MembershipDto membership)
			: base(log, appSettings, cache)
		{
			this.basketModel = basketModel;
			this.membershipSelectionViewModel = membershipSelectionViewModel;
			Membership = membership;

			AddTicketToBasketLabel = AppResources.Basket_AddToBasket;
		}

		public IMvxCommand AddTicketToBasketCommand
		{
			get { return addTicketToBasketCommand ?? (addTicketToBasketCommand = new MvxCommand(ExecuteAddTicketToBasketCommand)); }
		}

		public string AddTicketToBasketLabel
		{
			get { return addTicketToBasketLabel; }
			set { this.RaiseAndSetIfChanged(ref addTicketToBasketLabel, value); }
		}

		public MembershipDto Membership { get; set; }


		private async void ExecuteAddTicketToBasketCommand()
		{
			// Sets the busy state on the parent selection screen rather than on this row.
			membershipSelectionViewModel.BusyMessage = AppResources.Waiting_General;
			membershipSelectionViewModel.IsBusy = true;
			var basketResult = await basketModel.LoadBasket(false);
			// The duplicate check matches on ProductId only, so a product already in the basket is
			// never added twice or increased in quantity.
			if (basketResult.Basket.Items.FirstOrDefault(p => p.ProductId == Membership.Id)==null)
			{
				basketResult.Basket.Items.Add(new BasketItem { Qty = 1, ProductId = Membership.Id });
				
				var resultBasket = await basketModel.SynchroniseBasket(basketResult.Basket);
				BasketItem newItem = resultBasket.Basket.Items.FirstOrDefault(i => i.ProductId == Membership.Id);

				ShowViewModel<AddedToBasketViewModel>(new { message = newItem.StatusMessage });
			}
			else
			{
				ShowViewModel<AddedToBasketViewModel>(new { message = AppResources.BasketMessage_AlreadyInBasket });
			}
			membershipSelectionViewModel.IsBusy = false;
		}
	}
}
