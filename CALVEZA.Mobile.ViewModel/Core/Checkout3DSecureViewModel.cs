namespace CALVEZA.Mobile.ViewModel.Core
{
    using Common.Cache;
    using Common.Log;
    using Model;
    using Model.DataObjects;
    using System;
    using System.Threading.Tasks;
    using Cirrious.MvvmCross.ViewModels;
    using DataObjects;
    using Common.Helpers;

    /// <summary>
    /// Used to display a 3DSecure page.
    /// </summary>
    public class Checkout3DSecureViewModel : ViewModelBase
    {
        //Sage Pay must be called on the url we are passing to it.
        //Normally we would have to host a page, but we can use html source attribute of the webview to post the form.
        //The site will do the magic and redirect back to this app.

        private readonly IApplicationModel applicationModel;
        private string html;
        private string merchantVendorName;
        private string gatewayUrl;
        private string paAuthData;
        private string mdData;
        private string acsUrl;
        private string outputPaResField;
        private string outputMdField;
        private string termUrl;
        private string invoiceNumber;

        private string vpsProtocol;

        /// <summary>
        /// Initializes a new instance of the <see cref="Checkout3DSecureViewModel"/> class.
        /// </summary>
        public Checkout3DSecureViewModel(ILog log, IAppSettings appSettings, ICache cache, IApplicationModel applicationModel)
            : base(log, appSettings, cache)
        {
            this.applicationModel = applicationModel;
        }

        /// <summary>
        /// Gets or sets the name of the output pa response field.
        /// </summary>
        /// <value>The name of the output pa response field.</value>
        public string OutputPaResField
        {
            get { return this.outputPaResField; }
            set { this.RaiseAndSetIfChanged(ref outputPaResField, value); }
        }

        /// <summary>
        /// Gets or sets the name of the output md field.
        /// </summary>
        /// <value>The name of the output md field.</value>
        public string OutputMdField
        {
            get { return this.outputMdField; }
            set { this.RaiseAndSetIfChanged(ref outputMdField, value); }
        }

        /// <summary>
        /// Gets or sets the pa authentication data.
        /// </summary>
        /// <value>The pa authentication data.</value>
        public string PaAuthData
        {
            get { return this.paAuthData; }
            set { this.RaiseAndSetIfChanged(ref paAuthData, value); }
        }

        /// <summary>
        /// Gets or sets the MD data.
        /// </summary>
        /// <value>The MD data.</value>
        public string MdData
        {
            get { return this.mdData; }
            set { this.RaiseAndSetIfChanged(ref mdData, value); }
        }

        /// <summary>
        /// Gets or sets the ACS URL.
        /// </summary>
        /// <value>The ACS URL.</value>
        public string AcsUrl
        {
            get { return this.acsUrl; }
            set { this.RaiseAndSetIfChanged(ref acsUrl, value); }
        }

        /// <summary>
        /// Gets or sets the term URL.
        /// </summary>
        /// <value>The term URL.</value>
        public string TermUrl
        {
            get { return this.termUrl; }
            set { this.RaiseAndSetIfChanged(ref termUrl, value); }
        }

        /// <summary>
        /// Gets or sets the invoice number.
        /// </summary>
        /// <value>The invoice number.</value>
        public string InvoiceNumber
        {
            get { return this.invoiceNumber; }
            set { this.RaiseAndSetIfChanged(ref invoiceNumber, value); }
        }

        /// <summary>
        /// Gets or sets the HTML.
        /// </summary>
        /// <value>The HTML.</value>
        public string Html
        {
            get { return this.html; }
            set { this.RaiseAndSetIfChanged(ref html, value); }
        }

        /// <summary>
        /// Gets or sets the name of the merchant vendor.
        /// </summary>
        /// <value>The name of the merchant vendor.</value>
        public string MerchantVendorName
        {
            get { return this.merchantVendorName; }
            set { this.RaiseAndSetIfChanged(ref merchantVendorName, value); }
        }

        /// <summary>
        /// Gets or sets the gateway URL.
        /// </summary>
        /// <value>The gateway URL.</value>
        public string GatewayUrl
        {
            get { return this.gatewayUrl; }
            set { this.RaiseAndSetIfChanged(ref gatewayUrl, value); }
        }

        /// <summary>
        /// Gets or sets the VPS protocol.
        /// </summary>
        /// <value>The VPS protocol.</value>
        public string VpsProtocol
        {
            get { return this.vpsProtocol; }
            set { this.RaiseAndSetIfChanged(ref vpsProtocol, value); }
        }

        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            this.Close(this);
        }

        /// <summary>
        /// Completes the payment.
        /// </summary>
        public void CompletePayment(String approvalCode)
        {
            var parameter = new ParameterString()
            {
                ParameterValue = approvalCode
            };

            this.ShowViewModel<CheckoutCompleteViewModel>(parameter);
        }

        /// <summary>
        /// Initializes the specified bundle.
        /// </summary>
        /// <param name="bundle">The bundle.</param>
        public void Init(Parameter3DSecure bundle)
        {
            // Init is synchronous, so it blocks on the settings task. Task.Run keeps the
            // continuations inside Settings off the caller's synchronization context, which is
            // blocked here. A failure surfaces as an AggregateException from Result.
            var settings = Task.Run(() => this.applicationModel.Settings(false)).Result;

            // AcsUrl, PaAuthData and MdData must be non-null, because Trim throws on null.
            // InvoiceNumber is stored untrimmed.
            this.AcsUrl = bundle.AcsUrl.Trim();
            this.PaAuthData = bundle.PaAuthData.Trim();
            this.MdData = bundle.MdData.Trim();
            this.InvoiceNumber = bundle.InvoiceNumber;

            // The card issuer's page posts its result to this address, sent below as the TermUrl
            // hidden field.
            this.TermUrl = "https://services.example/Complete3DSecure";
            // These two names are exposed to the view. The form built below posts under the fixed
            // names PaReq and MD.
            this.OutputPaResField = "authPaRequest";
            this.OutputMdField = "authData";

            this.MerchantVendorName = settings.MerchantVendorName;

            // This keeps exactly one slash between the base and the path: "X/" and "X" both give
            // "X/gateway/service/direct3dcallback.vsp". A null SagePayGatewayUrl throws here.
            if (settings.SagePayGatewayUrl.EndsWith("/"))
            {
                this.GatewayUrl = settings.SagePayGatewayUrl + "gateway/service/direct3dcallback.vsp";
            }
            else
            {
                this.GatewayUrl = settings.SagePayGatewayUrl + "/gateway/service/direct3dcallback.vsp";
            }

            this.VpsProtocol = "2.23";

            // This builds a self-submitting page. On load it posts PaReq, TermUrl and MD to
            // AcsUrl, and the submit button is the fallback when the script does not run.
            var sb = new System.Text.StringBuilder();

            sb.Append(@"<html xmlns=""http://www.w3.org/1999/xhtml"">");
            sb.Append(@"<head>");
            sb.Append(@"<title>3D Secure Redirect Page</title>");
            sb.Append(@"</head>");
            sb.Append(@"<body onload=""OnLoadEvent();"">");
            sb.Append(@"<form id=""mainForm"" name=""redirectForm"" method=""POST"" action=""");
            // Every value placed inside an attribute goes through HtmlAttributeEncode, so a quote
            // or ampersand in the data cannot end the attribute early.
            sb.Append(HtmlAttributeEncode(this.AcsUrl));
            sb.Append(@"""><div style=""font-family:Arial; font-size:smaller;"">");
            sb.Append(@"Please wait while we forward you to your card issuer for identification. If your browser does not start loading the page, press the submit button below.");
            sb.Append(@"<input type=""hidden"" name=""PaReq"" id=""PaReq"" value=""");
            sb.Append(HtmlAttributeEncode(this.PaAuthData));
            sb.Append(@""" />");
            sb.Append(@"<br />");
            sb.Append(@"<input type=""hidden"" name=""TermUrl"" id=""TermUrl"" value=""");
            sb.Append(HtmlAttributeEncode(this.TermUrl));
            sb.Append(@""" />");
            sb.Append(@"<br />");
            sb.Append(@"<input type=""hidden"" name=""MD"" id=""MD"" value=""");
            sb.Append(HtmlAttributeEncode(this.MdData));
            sb.Append(@""" />");
            sb.Append(@"<br />"); 
            sb.Append(@"<input type=""submit"" name=""Complete 3D-Secure Purchase"" />");
            sb.Append(@"<br />");
            sb.Append(@"</div></form>");
            // The script submits document.forms[0], so mainForm must remain the first form on the
            // page.
            sb.Append(@"<script type=""text/javascript"">function OnLoadEvent(){document.forms[0].submit();}</script>");
            sb.Append(@"</body></html>");

            this.Html = sb.ToString();
        }

        /// <summary>
        /// This replaces the five characters &amp;, &lt;, &gt;, " and ' with entities and copies
        /// every other character unchanged, e.g. a"b&amp;c becomes a&amp;quot;b&amp;amp;c. Text
        /// that is already encoded is encoded again: "&amp;amp;" becomes "&amp;amp;amp;". Null and
        /// empty input is returned as is, and a null appends nothing, which leaves the attribute
        /// empty.
        /// </summary>
        private static string HtmlAttributeEncode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            // The input length is only a starting capacity; the builder grows when entities are
            // added.
            var encoded = new System.Text.StringBuilder(value.Length);
            foreach (var c in value)
            {
                switch (c)
                {
                    case '&': encoded.Append("&amp;"); break;
                    case '<': encoded.Append("&lt;"); break;
                    case '>': encoded.Append("&gt;"); break;
                    case '"': encoded.Append("&quot;"); break;
                    case '\'': encoded.Append("&#39;"); break;
                    default: encoded.Append(c); break;
                }
            }

            return encoded.ToString();
        }
    }
}
