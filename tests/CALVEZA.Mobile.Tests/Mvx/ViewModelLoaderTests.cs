/*
 * Drives MvxViewModelLoader directly with hand-built requests against two small view models. One
 * records, in order, every value its Init received and then "started" from Start. The other keeps
 * the object its Init was given. Load builds a request for the given type with the given string
 * values and casts the loaded view model back, so each test checks only what Init and Start saw.
 */
using System;
using System.Collections.Generic;
using Cirrious.MvvmCross.ViewModels;
using Xunit;

namespace CALVEZA.Mobile.Tests.StandIns
{
    // The loader's rules the navigation of every job rests on: a request's string values reach Init by parameter name,
    // converted to each parameter's type, or build Init's parameter class by property names; Start() runs after Init.
    public class ViewModelLoaderTests
    {
        public enum Choice { First, Second }

        public class ValuesViewModel : MvxViewModel
        {
            public List<object> Seen = new List<object>();
            /// <summary>
            /// Values are appended in parameter order, so a single array comparison checks every
            /// conversion and every default at once.
            /// </summary>
            public void Init(int productId, bool paid, double latitude, Guid key, Choice choice, string code, int missing, bool continueToBallot = true) =>
                Seen.AddRange(new object[] { productId, paid, latitude, key, choice, code, missing, continueToBallot });
            public override void Start() => Seen.Add("started");
        }

        public class Parameters { public int Id { get; set; } public string ParameterValue { get; set; } public bool Flag { get; set; } }

        public class ParameterViewModel : MvxViewModel
        {
            public Parameters Received;
            public void Init(Parameters parameter) => Received = parameter;
        }

        private static T Load<T>(Dictionary<string, string> values) =>
            (T)new MvxViewModelLoader().LoadViewModel(new MvxViewModelRequest { ViewModelType = typeof(T), ParameterValues = values }, null);

        [Fact]
        public void InitGetsValuesByParameterNameConvertedToTheirTypes()
        {
            var key = Guid.NewGuid();
            // productId still receives 42, not the 7 given under "ProductId". "missing" has no
            // value and arrives as 0, and continueToBallot keeps its declared default of true.
            var vm = Load<ValuesViewModel>(new Dictionary<string, string> { { "productId", "42" }, { "paid", "True" }, { "latitude", "51.5" },
                { "key", key.ToString() }, { "choice", "Second" }, { "code", "AB 12" }, { "ProductId", "7" } });
            Assert.Equal(new object[] { 42, true, 51.5, key, Choice.Second, "AB 12", 0, true, "started" }, vm.Seen);
        }

        [Fact]
        public void InitParameterClassIsBuiltFromValuesByPropertyNameAndNeverNull()
        {
            // The URL containing ? and & arrives unchanged, so values are neither split nor
            // decoded on the way into the property.
            var vm = Load<ParameterViewModel>(new Dictionary<string, string> { { "Id", "7" }, { "ParameterValue", "http://x/?a=1&b=2" }, { "Flag", "True" } });
            Assert.Equal((7, "http://x/?a=1&b=2", true), (vm.Received.Id, vm.Received.ParameterValue, vm.Received.Flag));
            // With no values at all, Init still receives a constructed Parameters object rather
            // than null.
            Assert.NotNull(Load<ParameterViewModel>(new Dictionary<string, string>()).Received);
        }
    }
}
