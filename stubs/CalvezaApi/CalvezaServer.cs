// Stands in for the CALVEZA back end, the REST API behind the app's WebServices interfaces (IApplicationApi,
// IMemberApi, IContentApi, IElectionApi, IBasketApi) and, for payments, SagePay. It can't be had, so this small server
// serves those routes from in-memory state seeded from data.json (rules in CalvezaState.cs).
// Run: dotnet run --project stubs/CalvezaApi (port from CALVEZA_API_PORT, default 5080, or --urls).
// Tests: using var server = CalvezaServer.Start(0); server.BaseUrl, server.State, server.MarkPaid(paymentId).
using System;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace CalvezaApi
{
    /// <summary>
    /// Serves the app's REST routes from in-memory state loaded from a JSON file. Every handler
    /// runs under a lock on the one CalvezaState, so concurrent requests change that state one at a
    /// time. Routes wrapped in A answer 401 unless CalvezaState.SessionOf finds a session for the
    /// request. Start builds and starts the host at once, so BaseUrl is already known when Start
    /// returns.
    /// </summary>
    public sealed class CalvezaServer : IDisposable
    {
        readonly WebApplication app;
        public string BaseUrl { get; }
        public CalvezaState State { get; }

        CalvezaServer(WebApplication app, CalvezaState state)
        {
            this.app = app;
            State = state;
            app.StartAsync().GetAwaiter().GetResult();
            BaseUrl = app.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.Server.IServer>()
                .Features.Get<IServerAddressesFeature>().Addresses.First().Replace("localhost", "127.0.0.1");
        }

        /// <summary>Starts the server on 127.0.0.1:port (0 = a free port).</summary>
        public static CalvezaServer Start(int port = 0, string dataFile = null, string[] args = null)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args ?? new string[0], ContentRootPath = AppContext.BaseDirectory });
            if (args == null || !args.Any(a => a.StartsWith("--urls"))) builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            builder.Logging.ClearProviders();
            builder.Services.ConfigureHttpJsonOptions(o => { o.SerializerOptions.PropertyNamingPolicy = null; o.SerializerOptions.IncludeFields = true; });
            var app = builder.Build();
            var s = new CalvezaState(dataFile ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            Map(app, s);
            return new CalvezaServer(app, s);
        }

        /// <summary>Test-only: SagePay reports this payment paid.</summary>
        public void MarkPaid(string paymentId) { lock (State) State.MarkPaid(paymentId); }

        public void Dispose() => app.StopAsync().Wait();

        public static void Main(string[] args)
        {
            int.TryParse(Environment.GetEnvironmentVariable("CALVEZA_API_PORT"), out var port);
            using var server = Start(port == 0 ? 5080 : port, null, args);
            Console.WriteLine("CALVEZA API stand-in on " + server.BaseUrl + " (Ctrl+C stops)");
            server.app.WaitForShutdownAsync().GetAwaiter().GetResult();
        }

        static void Map(WebApplication app, CalvezaState s)
        {
            // Each request overwrites BaseUrl with its own scheme and host, so URLs built from it
            // point at the address the last caller used.
            app.Use(async (c, next) => { s.BaseUrl = $"{c.Request.Scheme}://{c.Request.Host}"; await next(); });
            RouteHandlerBuilder Get(string p, Delegate d) => app.MapGet(p, d);
            RouteHandlerBuilder Post(string p, Delegate d) => app.MapPost(p, d);
            IResult L(Func<IResult> f) { lock (s) return f(); }
            IResult A(HttpContext c, Func<Session, IResult> f) { lock (s) return s.SessionOf(c) is { } se ? f(se) : Results.Unauthorized(); }

            // IApplicationApi
            Get("/application/settings", () => L(s.Settings));
            Get("/application/home", () => L(s.Home));
            Get("/application/menu", () => L(() => Results.Ok(new { Hash = "1", Sections = s.Data["Menu"] })));
            Get("/application/settings/countries", () => L(() => Results.Ok(s.Data["Countries"])));
            Get("/pages/{name}", (string name) => L(() => s.Data["Pages"]?[name] is { } p ? Results.Content($"<html><body>{p}</body></html>", "text/html") : Results.NotFound()));

            // IMemberApi
            Post("/members/register", (MemberIn m) => L(() => s.Register(m)));
            Post("/members/preregister", (MemberIn m) => L(() => s.PreRegister(m)));
            Post("/members/verification", (MemberIn m) => L(() => s.Verify(m)));
            app.MapPut("/members/verification", (MemberIn m) => L(() => s.Resend(m)));
            Post("/members/credentials", (MemberIn m) => L(() => s.Login(m)));
            app.MapPut("/members/credentials", (HttpContext c, MemberIn m) => A(c, se => s.ChangePin(se, m)));
            Post("/members/logout", (HttpContext c) => L(() => s.Logout(c)));
            Get("/members/details", (HttpContext c) => A(c, s.Details));
            Get("/members/memberships", (HttpContext c) => A(c, se => Results.Ok(new { Hash = "", se.Member.Memberships })));
            Get("/members/purchasehistory", (HttpContext c) => A(c, se => Results.Ok(new { se.Member.Transactions })));
            Post("/members/updatedeviceinfo", (HttpContext c, DeviceInfoIn d) => A(c, se => { se.Member.DeviceToken = d.DeviceId; return Results.Ok(); }));
            Post("/registration/requestinvite", (InviteIn i) => L(() => s.RequestInvite(i.SuppliedInfo)));
            Get("/registration/help", () => L(() => Results.Text(s.BaseUrl + "/pages/registration-help")));

            // IContentApi
            Get("/news", (HttpRequest r) => L(() => s.List(s.News, r)));
            Get("/news/{id:int}", (int id) => L(() => s.Detail(s.News, id)));
            Get("/events", (HttpRequest r) => L(() => s.List(s.Events, r)));
            Get("/events/{id:int}", (int id) => L(() => s.Detail(s.Events, id)));
            Get("/organisations", (HttpRequest r) => L(() => s.List(s.Orgs, r)));
            Get("/organisations/{id:int}", (int id) => L(() => s.Detail(s.Orgs, id)));

            // IElectionApi
            Get("/voting/items", (HttpContext c) => A(c, se => Results.Ok(s.Filter(s.Elections, CalvezaState.Query(c.Request)))));
            Get("/voting/election/{id:int}/posts", (HttpContext c, int id) => A(c, se => s.ElectionItem(se, id)));
            Post("/voting/election/{id:int}/terms", (HttpContext c, int id) => A(c, se => s.AcceptTerms(se, id)));
            Get("/voting/election/{id:int}/{postId:int}/ballot", (HttpContext c, int id, int postId) => A(c, se => s.Ballot(se, id, postId, true)));
            Get("/voting/election/{id:int}/{postId:int}/candidates", (HttpContext c, int id, int postId) => A(c, se => s.Ballot(se, id, postId, false)));
            Post("/voting/election/{id:int}/{postId:int}/ballot", (HttpContext c, int id, int postId, VoteCardIn v) => A(c, se => s.Vote(se, id, postId, v)));
            Get("/voting/election/{id:int}/profile", (HttpContext c, int id) => A(c, se => s.Profile(se, id)));
            Post("/voting/election/{id:int}/profile", (HttpContext c, int id, ProfileIn p) => A(c, se => s.SaveProfile(se, id, p)));
            Get("/voting/election/{id:int}/manifesto", (HttpContext c, int id) => A(c, se => s.Manifesto(id)));

            // IBasketApi (+ SagePay)
            Get("/basket", (HttpContext c) => A(c, se => Results.Ok(s.BasketOf(se, null))));
            Post("/basket", (HttpContext c, SyncIn b) => A(c, se => Results.Ok(s.Sync(se, b))));
            app.MapDelete("/basket", (HttpContext c) => A(c, se => { s.Baskets.Remove(se.Id); return Results.Ok(); }));
            Get("/basket/requirements/{productId:int}", (HttpContext c, int productId) => A(c, se => s.Requirements(productId)));
            Get("/basket/customisations", (HttpContext c) => A(c, s.Customisations));
            Post("/basket/customisations", (HttpContext c, CustomisationsIn a) => A(c, se => s.Customise(se, a)));
            Get("/basket/submissionrequirements", (HttpContext c) => A(c, s.Submissions));
            Post("/basket/submissionrequirements", (HttpContext c, AgreementsIn a) => A(c, se => s.Submit(se, a)));
            Get("/basket/fulfilment", (HttpContext c) => A(c, s.Fulfilment));
            Post("/basket/fulfilment", (HttpContext c, FulfilmentIn f) => A(c, se => s.Fulfil(se, f)));
            Post("/payments/register", (HttpContext c, CustomerIn cu) => A(c, se => s.RegisterPayment(se, cu)));
            Get("/payments/status", (HttpContext c, string paymentId) => A(c, se => s.PaymentStatus(se, paymentId)));
            Get("/sagepay/pay", (string paymentId) => L(() => s.PaymentPage(paymentId)));
            app.MapMethods("/sagepay/gateway/service/direct3dcallback.vsp", new[] { "GET", "POST" },
                () => Results.Content("<html><body>3-D Secure stand-in: no payment is taken here.</body></html>", "text/html"));
        }
    }
}
