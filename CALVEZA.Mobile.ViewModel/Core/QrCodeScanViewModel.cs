/*
 * Scans a QR code with the barcode plugin and navigates to the detail screen of the news article,
 * event or organisation it names, but only for a version-one link whose target can be loaded;
 * otherwise it shows a parse-failure message. The scanner returns raw text, which
 * ParseParametersFromQrCode turns into a lowercase dictionary of its query string.
 * ProcessVersionOneOfQr then picks the target by type and id, and the Does...Exist helpers confirm
 * the record before navigating.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.MvvmCross.Plugins.BarCodeScanner;
using Cirrious.MvvmCross.ViewModels;
using System;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Common.Log;
using CALVEZA.Mobile.Common.Resources;
using CALVEZA.Mobile.Model;
using CALVEZA.Mobile.Model.DataObjects;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.ViewModel.Core
{
    public class QrCodeScanViewModel : ViewModelBase
    {
        public QrCodeScanViewModel(ILog log, IAppSettings appSettings, ICache cache, IBarCodeService barCodeService, IEventModel eventModel,
            INewsModel newsModel, IOrganisationModel organisationModel) : base(log, appSettings, cache)
        {
            this.organisationModel = organisationModel;
            this.newsModel = newsModel;
            this.eventModel = eventModel;
            this.barCodeService = barCodeService;
        }

        public IMvxCommand ScanNowCommand
        {
            get
            {
                return scanNowCommand ?? (scanNowCommand = new MvxCommand(ExecuteScanNowCommand));
            }
        }

        public string ScanNowCommandLabel
        {
            get { return scanNowCommandLabel; }
            set { this.RaiseAndSetIfChanged(ref scanNowCommandLabel, value); }
        }

        public string ScanText
        {
            get { return scanText; }
            set { this.RaiseAndSetIfChanged(ref scanText, value); }
        }

        public string IntroText
        {
            get { return introText; }
            set { this.RaiseAndSetIfChanged(ref introText, value); }
        }

        public void Init()
        {
            ScanNowCommandLabel = AppResources.ScanNow;
            IntroText = AppResources.ScanNow_IntroText;
        }

        internal async void ExecuteScanNowCommand()
        {
            var result = await barCodeService.Read(new BarCodeReadConfiguration());

            // Clearing the message only after the scanner returns removes an earlier failure
            // message before the new result is parsed.
            ScanText = string.Empty;

            IsBusy = true;

            // Awaited so that the busy flag stays set until parsing and any existence lookup have
            // finished.
            await ParseParametersFromQrCode(result.Code);
            
            IsBusy = false;
        }

        internal async Task ParseParametersFromQrCode(string scan)
        {
            // Fallback address with no query string: if the scanned text is not a valid absolute
            // URI, the parsing below finds no pairs and the scan is reported as failed.
            var scannedUri = new Uri("http://localhost.noquerystring");

            try
            {
                scannedUri = new Uri(scan);
            }
            catch (Exception ex)
            {
                Log.AppendException(ex, "ParseParametersFromQrCode");
            }

            // Uri.Query keeps its leading '?', which this strips; an empty query gives IndexOf -1,
            // so Substring(0) yields '' and a single empty component.
            var components = scannedUri.Query.Substring(scannedUri.Query.IndexOf('?') + 1).Split('&');

            var queryComponents = new Dictionary<string, string>();

            foreach (var pair in components)
            {
                var keyValue = pair.Split('=');

                // Pairs without exactly one '=' are dropped, e.g. 'id' or 'a=b=c'; keys and values
                // are lowercased, and a repeated key keeps its first value.
                if (keyValue.Count() == 2)
                {
                    var key = Uri.UnescapeDataString(keyValue[0]);
                    var value = Uri.UnescapeDataString(keyValue[1]);

                    if (!queryComponents.ContainsKey(key.ToLower()))
                    {
                        queryComponents.Add(key.ToLower(), value.ToLower());
                    }
                }
            }

            // All three of type, id and v must be present, and v must equal v1; e.g.
            // '?type=EventListItem&id=42&v=v1' becomes type 'eventlistitem' and id '42', which
            // leads to the event check for 42.
            var didRedirect =
                queryComponents.ContainsKey("type") &&
                    queryComponents.ContainsKey("id") &&
                        queryComponents.ContainsKey("v") ?
                            (queryComponents["v"] == "v1" ?
                                await ProcessVersionOneOfQr(queryComponents) :
                                false) :
                    false;

            if (!didRedirect)
            {
                ScanText = AppResources.QrCode_ParseFail;
            }
        }

        internal async Task<bool> ProcessVersionOneOfQr(Dictionary<string, string> queryComponents)
        {
            var didRedirect = true;

            int bundleId;

            // A non-numeric id leaves bundleId at 0, which fails the check below just as any
            // negative id does.
            int.TryParse(queryComponents["id"], out bundleId);

            if (bundleId > 0)
            {
                var bundle = new ParameterId {Id = bundleId};

                // Type values are matched in lowercase because the parser lowercased them; an
                // unknown type fails.
                switch (queryComponents["type"])
                {
                    case "newslistitem":
                        if (await DoesNewsArticleExist(bundleId))
                        {
                            ShowViewModel<NewsArticleViewModel>(bundle);
                        }
                        else
                        {
                            didRedirect = false;
                        }
                        break;
                    case "eventlistitem":
                        if (await DoesEventExist(bundleId))
                        {
                            ShowViewModel<EventDetailViewModel>(bundle);
                        }
                        else
                        {
                            didRedirect = false;
                        }
                        break;
                    case "organisationlistitem":
                        if (await DoesOrganisationExist(bundleId))
                        {
                            ShowViewModel<OrganisationDetailViewModel>(bundle);
                        }
                        else
                        {
                            didRedirect = false;
                        }
                        break;
                    default:
                        didRedirect = false;
                        break;
                }
            }
            else
            {
                didRedirect = false;
            }

            return didRedirect;
        }

        /// <summary>
        /// Counts the article as present only when the record returned for the id carries that same
        /// id.
        /// </summary>
        internal async Task<bool> DoesNewsArticleExist(int id)
        {
            var article = await newsModel.NewsArticle(id);
            return article.Id == id;
        }

        /// <summary>
        /// Same rule as for news articles, applied to event details.
        /// </summary>
        internal async Task<bool> DoesEventExist(int id)
        {
            var evnt = await eventModel.EventDetails(id);
            return evnt.Id == id;
        }

        /// <summary>
        /// Same rule again, applied to organisation details.
        /// </summary>
        internal async Task<bool> DoesOrganisationExist(int id)
        {
            var organisation = await organisationModel.OrganisationDetails(id);
            return organisation.Id == id;
        }

        private readonly IBarCodeService barCodeService;
        private readonly IEventModel eventModel;
        private readonly INewsModel newsModel;
        private readonly IOrganisationModel organisationModel;
        private IMvxCommand scanNowCommand;
        private string scanNowCommandLabel;
        private string scanText;
        private string introText;
    }
}
