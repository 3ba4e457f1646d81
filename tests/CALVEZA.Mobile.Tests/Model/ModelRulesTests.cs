/*
 * Tests the Model layer against ModelTestApi, which records each HTTP request and answers it with
 * JSON from a function that can be swapped out. A null answer becomes a 500. Each test builds a
 * model from a log that files exceptions into api.Logged, AppSettings, the api and an
 * AkavacheCache, then checks what the model parses, what it caches and how many times it asks the
 * server. Swapping api.Answer to return null partway through makes the server fail, so later
 * assertions show whether a result came from the cache or from a failed request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using CALVEZA.Mobile.Common;
using CALVEZA.Mobile.Common.Cache;
using CALVEZA.Mobile.Model.Core;
using CALVEZA.Mobile.Model.DataObjects;
using Xunit;

namespace CALVEZA.Mobile.Tests.Model
{
    public class ModelRulesTests
    {
        [Fact]
        public async Task SettingsAreParsedIntoTypedFormFields()
        {
            // The answer mixes known and unknown names: NoSuchSetting, NoSuchField and the
            // field-less NoSuchGroup are expected to be dropped, so only the Registration group
            // with EmailAddress and Pin survives parsing.
            var api = new ModelTestApi((request, body) => @"{""settings"":[
                {""name"":""SagePayVendorName"",""setting"":""calveza""},{""name"":""DefaultPageSize"",""setting"":""20""},
                {""name"":""RegistrationScheme"",""setting"":""RequestInvite""},{""name"":""NoSuchSetting"",""setting"":""x""}],
              ""formFields"":[
                {""name"":""Registration"",""helpText"":""Who are you?"",""fields"":[
                  {""name"":""EmailAddress"",""label"":""Email"",""visible"":true},{""name"":""Pin"",""label"":""PIN""},{""name"":""NoSuchField""}]},
                {""name"":""NoSuchGroup"",""fields"":[]}]}");
            var model = new ApplicationModel(new ModelTestApi.Log(api), new AppSettings(), api, new AkavacheCache());

            var settings = await model.Settings();

            Assert.Equal("calveza", settings.MerchantVendorName);
            // DefaultPageSize arrives as the string "20" and must come out as the integer 20.
            Assert.Equal(20, settings.DefaultPageSize);
            Assert.Equal(Constants.RequestInvite, settings.RegistrationScheme);
            var group = Assert.Single(settings.FormFieldGroupItems).Value;
            Assert.Equal(ApiSettings.FormFieldGroups.Registration, group.TypedName);
            Assert.Equal("Who are you?", group.HelpText);
            // Keys are compared as an ordered sequence, so the remaining fields keep their JSON
            // order once the unknown field is removed.
            Assert.Equal(new[] { ApiSettings.FormFields.EmailAddress, ApiSettings.FormFields.Pin }, group.FieldsDictionary.Keys);
            Assert.True(group.FieldsDictionary[ApiSettings.FormFields.EmailAddress].Visible);
            Assert.Equal(ApiSettings.FormFields.Pin, group.FieldsDictionary[ApiSettings.FormFields.Pin].TypedName);

            // the next start reads the cached settings and parses them the same way
            api.Answer = (request, body) => null;
            // Every request now fails, yet the Pin label still comes back and the request log
            // still holds only one entry, so this call was answered from the cache.
            var cached = await model.Settings();
            Assert.Equal("PIN", cached.FormFieldGroupItems[ApiSettings.FormFieldGroups.Registration].FieldsDictionary[ApiSettings.FormFields.Pin].Label);
            Assert.Single(api.Requests);

            // server down on a forced refresh: empty settings, the failure logged
            Assert.Empty((await model.Settings(true)).FormFieldGroupItems);
            Assert.Single(api.Logged);
        }

        [Fact]
        public async Task ListsAreCachedPerParameterSet()
        {
            // The id in the answer depends on the query: 1 when the unescaped query contains
            // organisationId=1, otherwise 2, so each result shows which parameter set reached the
            // server.
            var api = new ModelTestApi((request, body) =>
                "{\"items\":[{\"id\":" + (Uri.UnescapeDataString(request.RequestUri.Query).Contains("organisationId=1") ? 1 : 2) + "}]}");
            var log = new ModelTestApi.Log(api);
            var cache = new AkavacheCache();
            var news = new NewsModel(log, new AppSettings(), api, cache);
            var first = new Dictionary<string, string> { { "organisationId", "1" }, { "take", "20" } };
            var second = new Dictionary<string, string> { { "organisationId", "2" }, { "take", "20" } };

            Assert.Equal(1, (await news.News(first)).Single().Id);
            Assert.Equal(2, (await news.News(second)).Single().Id);
            // The repeated first set returns 1 with no new request, so two requests in total means
            // each distinct dictionary gets its own cache entry.
            Assert.Equal(1, (await news.News(first)).Single().Id);
            Assert.Equal(2, api.Requests.Count);

            await news.News(first, forceRefresh: true);
            // The forced refresh makes the third request. EventModel shares the same cache and the
            // same parameters but still makes a fourth, so cached lists are kept apart per list
            // type. Index 3 is that events request, with the parameters in dictionary order.
            await new EventModel(log, new AppSettings(), api, cache).Events(first);
            Assert.Equal(4, api.Requests.Count);
            Assert.Equal("GET /events?organisationId=1&take=20", Uri.UnescapeDataString(api.Requests[3]));
        }

        [Fact]
        public async Task SynchroniseSendsProductsAndQuantitiesAndKeepsTheServersBasket()
        {
            // Only POSTs get a basket back and any GET answers 500, so a later LoadBasket that
            // succeeds shows it did not ask the server.
            var api = new ModelTestApi((request, body) => request.Method == HttpMethod.Post
                ? "{\"items\":[{\"productId\":5,\"qty\":3,\"lineTotal\":30,\"statusMessage\":\"Added\"}],\"total\":30}"
                : null);
            var model = new BasketModel(new ModelTestApi.Log(api), new AppSettings(), api, new AkavacheCache());
            var basket = new Basket();
            basket.Items.Add(new BasketItem { ProductId = 5, Qty = 3, ProductName = "Ticket", UnitPrice = 10, Status = 1 });

            var response = await model.SynchroniseBasket(basket);

            Assert.True(response.IsSuccess);
            Assert.Equal("Added", response.Basket.Items.Single().StatusMessage);
            // The recorded body carries only productId and qty; the local name, unit price and
            // status are not sent.
            Assert.Equal("POST /basket {\"items\":[{\"productId\":5,\"qty\":3}]}", api.Requests.Single());
            // the server's basket is what LoadBasket now gives, without asking again
            Assert.Equal(30, (await model.LoadBasket()).Basket.Total);
            Assert.Single(api.Requests);

            api.Answer = (request, body) => null;
            // When the server fails, the response reports failure, returns the very same local
            // basket instance, and logs one exception.
            var failed = await model.SynchroniseBasket(basket);
            Assert.False(failed.IsSuccess);
            Assert.Same(basket, failed.Basket);
            Assert.Single(api.Logged);
        }
    }
}
