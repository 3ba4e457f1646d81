/*
 * Gathers customisation values for each basket item, checks them locally and submits them. Init
 * turns the flat customisation list from the model into a display list made of section headers,
 * editable CustomisationDto rows and horizontal rules. The continue command validates only the
 * CustomisationDto rows, marks errors on them in place, and builds the request from those same
 * rows. Headers and rules exist only for layout and are skipped by both validation and submission.
 */
#region

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;
using CALVEZA.Mobile.ViewModel.Extensions;
using Customisation = CALVEZA.Mobile.Model.DataObjects.Customisation;
using IAppSettings = CALVEZA.Mobile.Model.DataObjects.IAppSettings;

#endregion

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class BasketCustomisationViewModel : BasketViewModel
    {
        readonly IBasketModel basketModel;
        IMvxCommand continueCommand;
        /// <summary>
        /// A mixed list of row types, replaced as a whole in Init so that a single change
        /// notification reaches the view.
        /// </summary>
        ObservableCollection<ICustomisationListItem> customisations;

        public BasketCustomisationViewModel(ILog log, IAppSettings appSettings, ICache cache, IBasketModel basketModel, IMvxMessenger messenger)
            : base(log, appSettings, cache, basketModel, messenger)
        {
            this.basketModel = basketModel;

            Title = AppResources.Customisations;
        }

        public string CheckoutButtonLabel
        {
            get
            {
                return AppResources.Proceed_To_Checkout;
            }
        }

        public IMvxCommand ContinueCommand
        {
            get
            {
                return continueCommand
                       ?? (continueCommand = new MvxCommand(ExecuteContinueCommand));
            }
        }

        public ObservableCollection<ICustomisationListItem> Customisations
        {
            get
            {
                return customisations;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref customisations, value, () => Customisations);
            }
        }

        public async void Init()
        {
            BusyMessage = AppResources.Waiting_General;
            IsBusy = true;

            BasketCustomisations basketCustomisations = await basketModel.LoadBasketCustomisations();
            List<ICustomisationListItem> customisationList = new List<ICustomisationListItem>();

            // Groups keep the order in which each key first appears. Example: a product P with
            // items 1 and 2 yields a header holding P's name, then item 1's rows and a rule, then
            // item 2's rows and a rule. The header name comes from the first customisation in the
            // product group.
            foreach (var productCustomisations in basketCustomisations.Customisations.GroupBy(p => p.ProductId).ToList())
            {
                customisationList.Add(new CustomisationSectionHeader { HeaderTitle = productCustomisations.FirstOrDefault().ProductName });

                foreach (var itemCustomisations in productCustomisations.GroupBy(p => p.ItemNumber).ToList())
                {
                    customisationList.AddRange(itemCustomisations.Select(c => c.MapToDto()).ToList());
                    customisationList.Add(new CustomisationHorizontalRule());
                }
            }

            Customisations = new ObservableCollection<ICustomisationListItem>(customisationList);

            IsBusy = false;
        }

        async void ExecuteContinueCommand()
        {
            IsBusy = true;
            // Starts true and turns false if any required row fails. The loop keeps going after a
            // failure so that every failing row gets flagged.
            bool validated = true;

            foreach (var customisation in Customisations)
            {
                if (customisation is CustomisationDto)
                {
                    var customisationDto = customisation as CustomisationDto;

                    // A required row still showing the Please_Select placeholder counts as empty.
                    // Rows that pass have HasError cleared, so errors from an earlier attempt
                    // disappear on retry.
                    if (customisationDto.IsRequired && (string.IsNullOrEmpty(customisationDto.Value) || customisationDto.Value == AppResources.Please_Select))
                    {
                        validated = false;
                        customisationDto.HasError = true;
                    }
                    else
                    {
                        customisationDto.HasError = false;
                    }

                    // An optional row left on the placeholder is set to null so the placeholder
                    // text is never submitted. CreateCustomisationsDto then sends an empty string
                    // for that row.
                    if (!customisationDto.IsRequired && customisationDto.Value == AppResources.Please_Select)
                    {
                        customisationDto.Value = null;
                    }
                }
            }

            if (validated)
            {
                BasketCustomisationResult basketUpdateResult = await basketModel.SubmitCustomisations(CreateCustomisationsDto());

                // Status 0 counts as success. A null result falls through to the popup with a null
                // message.
                if (basketUpdateResult?.Status == 0)
                {
                    ShowNextViewModel(true, false, false);
                }
                else
                {
                    ShowViewModel<BasketPopUpViewModel>(new { message = basketUpdateResult?.Message });
                }
            }
            else
            {
                // When validation fails, no request is sent and the flagged rows stay marked.
                ShowViewModel<BasketPopUpViewModel>(new { message = AppResources.Mandatory_Fields_Empty });
            }

            IsBusy = false;
        }

        /// <summary>
        /// In Value, ?: binds more loosely than ??. Rows with HasOther send ValueForOther
        /// unchanged, even if it is null. Other rows send Value, or an empty string when Value is
        /// null. Example: HasOther false and Value null gives "".
        /// </summary>
        BasketCustomisations CreateCustomisationsDto()
        {
            List<Customisation> formValues = Customisations.OfType<CustomisationDto>().Select(dto => new Customisation
                                                                                                     {
                                                                                                         ProductId = dto.ProductId,
                                                                                                         ItemNumber = dto.ItemNumber,
                                                                                                         CustomisationId = dto.CustomisationId,
                                                                                                         Value = dto.HasOther ? dto.ValueForOther : dto.Value ?? string.Empty
                                                                                                     }).ToList();

            return new BasketCustomisations
                   {
                       TransactionId = TransactionId,
                       Customisations = formValues
                   };
        }
    }
}
