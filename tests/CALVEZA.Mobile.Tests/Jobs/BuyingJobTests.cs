/*
 * Walks a purchase from product list to paid order. Most tests start through AddTicket, which
 * signs in, adds an event's ticket and opens the basket. After a step they read the server's
 * single basket through Basket to see that lines, answers, agreements, contact and delivery
 * choices arrived. The order of checkout steps is fixed by what the basket needs: customisation,
 * then agreements, then next of kin or fulfilment, then billing and payment. Two tests dispose the
 * server part-way to check how the app reports a call that fails.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace CALVEZA.Mobile.Tests.Jobs
{
    // Jobs 16 to 21 of JOBS.md: add to basket, the basket, customisations, agreements and next of kin, fulfilment, checkout and payment.
    public class BuyingJobTests
    {
        // signs in and opens the basket after adding the event's ticket in the given row (after "+" taps more)
        private static string AddTicket(JobApp app, string eventTitle, int row = 1, int more = 0)
        {
            app.SignIn();
            app.Do("item menu Events");
            app.Do("item events " + eventTitle);
            app.Do("tap buyNow");
            // Each qtyPlus tap adds one to the row's quantity before it is added. With more = 1
            // the basket gets two tickets, as the later totals show.
            for (var i = 0; i < more; i++) app.Do($"tap qtyPlus#{row}");
            app.Do($"tap add#{row}");
            return app.Do("tap basket");
        }

        /// <summary>
        /// Single throws unless the server holds exactly one basket, so every test works against
        /// one basket.
        /// </summary>
        private static CalvezaApi.Basket Basket(JobApp app) => app.Server.State.Baskets.Values.Single();

        [Fact]
        public void AddToBasket_ItemNeedingAnotherOpensItsRequirements_MembershipAlreadyInBasketIsSaid()
        {
            using var app = new JobApp();
            app.SignIn();
            app.Do("item menu Events");
            app.Do("item events Ski Trip");
            app.Do("tap buyNow");
            // Adding the Ski Trip first shows what it needs. Choosing a membership from those
            // requirements then puts the trip in the basket too, for £360.00 in all.
            Assert.Contains("The ski trip needs a union or rowing club membership.", app.Do("tap add#1"));
            app.Do("tap basket");
            Assert.Contains("Students' Union membership", app.Do("item basketItems 1"));
            var basket = app.Do("tap add#2");
            Assert.Contains("Ski Trip place is in your basket.", basket);
            Assert.Contains("basketTotal: £360.00", basket);
            // Basket lines are keyed by product id. After the one add, both 103 and 201 are there.
            Assert.Equal(new[] { 103, 201 }, Basket(app).Lines.Keys.OrderBy(k => k));
            // The four backs leave the basket screens before the menu is used, and the membership
            // is then offered again from its organisation.
            foreach (var step in new[] { "back", "back", "back", "back", "item menu Organisations", "item orgList Students' Union", "tap buyNow" })
                app.Do(step);
            Assert.Contains("This item is already in your basket.", app.Do("tap add#1"));
            foreach (var step in new[] { "back", "back", "back", "back", "item menu Events", "item events Ski Trip", "tap buyNow" })
                app.Do(step);
            Assert.Contains("You can buy at most 1 of Ski Trip place.", app.Do("tap add#1")); // a second one tops the quantity up
        }

        [Fact]
        public void Basket_QuantityAndDeleteSync_TotalFollows_CheckoutGoesToTheFirstStepDue()
        {
            using var app = new JobApp();
            // Two Summer Ball tickets at £25 each plus one VIP at £45 give 2 × 25 + 45 = £95.00.
            // The VIP line also carries the union-membership warning.
            AddTicket(app, "Summer Ball", 1, 1);
            app.Do("back");
            app.Do("tap add#2");
            var basket = app.Do("tap basket");
            Assert.Contains("VIP tickets are for union members: add a union membership.", basket);
            Assert.Contains("basketTotal: £95.00", basket);
            Assert.DoesNotContain("Your basket is empty.", basket);
            app.Do("tap removeItem#2");
            Assert.Contains("basketTotal: £75.00", app.Do("tap qtyPlus#1"));
            Assert.Equal(3, Basket(app).Lines.Single(l => l.Key == 101).Value);
            // Summer Ball tickets need answers, so checkout opens customisation as the first step
            // due.
            Assert.Contains("== BasketCustomisationView", app.Do("tap checkout"));
            app.Do("back");
            // With the server gone, checkout must show the general error and must not leave the
            // busy indicator on screen.
            app.Server.Dispose();
            var offline = app.Do("tap checkout");
            Assert.Contains("Something went wrong. Please try again.", offline);
            Assert.DoesNotContain("busy:", offline);
        }

        [Fact]
        public void Customise_MissingAndWrongAnswersAreSaid_AnswersGoToTheServer()
        {
            using var app = new JobApp();
            AddTicket(app, "Summer Ball", 1, 1);
            // Arriving at customisation shows no required-field errors. They appear only after
            // continue is tried and the dialog is dismissed with ok.
            Assert.DoesNotContain("This answer is required.", app.Do("tap checkout"));
            Assert.Contains("Please fill in all required fields.", app.Do("tap continueCommand"));
            var marked = app.Do("tap ok");
            // One unanswered question is marked per ticket. Rows values#2 and values#4 offer the
            // same four dietary options.
            Assert.Equal(2, Regex.Matches(marked, "This answer is required.").Count);
            Assert.Contains("values#2: <> options: 1 None, 2 Vegetarian, 3 Vegan, 4 Gluten free", marked);
            app.Do("item values#2 Vegan");
            app.Do("item values#4 None");
            Assert.Contains("Ball rules", app.Do("tap continueCommand"));
            // The answers are kept per ticket in order: the first ticket's is Vegan and the
            // second's is None.
            Assert.Equal(new[] { "Vegan", "None" }, new[] { "101/1/1", "101/1/2" }.Select(k => Basket(app).Answers[k]));
        }

        [Fact]
        public void AgreementsAndNextOfKin_WrongEmailIsSaid_ThenBothReachTheServer()
        {
            using var app = new JobApp();
            app.SignIn();
            foreach (var step in new[] { "item menu Events", "item events Ski Trip", "tap buyNow", "tap add#1", "tap basket", "item basketItems 1", "tap add#2" })
                app.Do(step);
            Assert.Contains("Skiing is at your own risk.", app.Do("tap checkout"));
            // Accepting the Ski Trip agreement leads to next of kin, whose fields are named
            // BasketNextOfKin_TextInput_ plus the word typed after it.
            Assert.Contains("== BasketNextOfKinView", app.Do("tap accept"));
            foreach (var step in new[] { "Name Charles Babbage", "Relationship Friend", "Number 07700900003", "Email charles" })
                app.Do("type BasketNextOfKin_TextInput_" + step);
            Assert.Contains("[charles] [error: Please enter a valid email address.]", app.Do("tap continueCommand"));
            app.Do("type BasketNextOfKin_TextInput_Email charles@example.org");
            Assert.Contains("== CheckoutView", app.Do("tap continueCommand"));
            Assert.Contains(2, Basket(app).Agreed);
            // Contact is read from the server as a token and cast to string to compare the email
            // that was corrected after the first refusal.
            Assert.Equal("charles@example.org", (string)Basket(app).Contact["EmailAddress"]);
        }

        [Fact]
        public void Fulfilment_DeliveryTakesAnAddressAndAnOption_TheChargeIsAdded()
        {
            using var app = new JobApp();
            app.SignIn();
            // The union membership is added and its prompt cancelled. Then the Rowing Club
            // membership is bought, and its customisation gets a size and a name too long to
            // accept.
            foreach (var step in new[] { "item menu Organisations", "item orgList Students' Union", "tap buyNow", "tap add#1", "tap cancel", "back", "back",
                "item orgList Rowing Club", "tap buyNow", "tap add#1", "tap basket", "tap checkout", "item values#2 M", "type value#3 AdaLovelaceTheFirst" })
                app.Do(step);
            Assert.Contains("Please check your answer to Name on the kit.", app.Do("tap continueCommand"));
            app.Do("tap ok");
            app.Do("type value#3 Ada");
            app.Do("tap continueCommand");
            Assert.Contains("collect: <Collect items>", app.Do("tap accept"));
            // Tapping deliver before an address is entered lists the countries. After the address
            // and country 2 are filled in, the same tap lists the delivery options.
            Assert.Contains("United Kingdom, 2 Ireland", app.Do("tap deliver"));
            foreach (var step in new[] { "type name Ada Lovelace", "type line1 1 Analytical Row", "type postcode NW1 1AA", "item country 2" })
                app.Do(step);
            Assert.Contains("Next day", app.Do("tap deliver"));
            Assert.Contains("Please select a delivery option.", app.Do("tap continueCommand"));
            app.Do("tap ok");
            app.Do("item options 2");
            // With option 2 the total is 57.00, which is the 50.00 collection total plus a 7.00
            // charge.
            Assert.Contains("- 57.00", app.Do("tap continueCommand"));
            // Country row 2 reaches the server as code IE, with delivery product 902.
            Assert.Equal(("IE", 902), ((string)Basket(app).Delivery["Address"]["CountryCode"], Basket(app).DeliveryProductId));

            // collection instead: checkout and the payment page ask the same amount, with no delivery charge
            foreach (var step in new[] { "back", "back", "back", "tap collect" }) app.Do(step);
            // The first checkout tap shows the order total and the second opens the payment page.
            // Both give 50.00, so collection adds no charge.
            Assert.Contains("- 50.00", app.Do("tap checkout"));
            Assert.Contains("pay 50.00 GBP", app.Do("tap checkout"));
        }

        [Fact]
        public void CheckoutAndPay_BillingIsValidated_UnpaidSaysWhy_PaidClearsTheBasket()
        {
            using var app = new JobApp();
            AddTicket(app, "Film Night: Metropolis", 1, 1);
            Assert.Contains("billingFirstName: [Ada]", app.Do("tap checkout"));
            // Typing with no text empties the billing city. The city and the email errors then
            // show together from one checkout tap.
            app.Do("type billingCity");
            app.Do("type billingEmail ada");
            var invalid = app.Do("tap checkout");
            Assert.Contains("[error: Please enter your town or city.]", invalid);
            Assert.Contains("[error: Please enter a valid email address.]", invalid);
            app.Do("type billingCity London");
            app.Do("type billingEmail ada@example.org");
            // Two Film Night tickets come to 10.00 GBP, the same total the server's payment
            // records.
            Assert.Contains("pay 10.00 GBP", app.Do("tap checkout"));
            // Before the server marks the payment paid, paymentDone reports it as not made. After
            // MarkPaid, the same tap reports success and the basket is empty.
            Assert.Contains("The payment has not been made.", app.Do("tap paymentDone"));
            app.Do("back");
            var payment = app.Server.State.Payments.Values.Single();
            app.Server.MarkPaid(payment.Id);
            Assert.Contains("Thank you, your payment was successful.", app.Do("tap paymentDone"));
            app.Do("back");
            var empty = app.Do("tap basket");
            Assert.Contains("basketItems: list (0)", empty);
            Assert.Contains("Your basket is empty.", empty);
            Assert.Equal(10m, payment.Total);
        }
    }
}
