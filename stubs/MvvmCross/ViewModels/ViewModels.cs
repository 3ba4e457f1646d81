// Stands in for MvvmCross 3's Cirrious.MvvmCross.ViewModels: application and start, view models raising property changes,
// navigation (ShowViewModel / Close) as requests to the view dispatcher that the platform registers, bundles and hints.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        void Start(object hint = null);
    }

    public class MvxApplication
    {
        public virtual void Initialize()
        {
        }

        protected void RegisterAppStart(IMvxAppStart appStart) => Mvx.RegisterSingleton(appStart);
    }

    public interface IMvxBundle
    {
        IDictionary<string, string> Data { get; }
    }

    public class MvxBundle : IMvxBundle
    {
        public MvxBundle(IDictionary<string, string> data = null) { Data = data ?? new Dictionary<string, string>(); }

        public IDictionary<string, string> Data { get; private set; }
    }

    public class MvxViewModelRequest
    {
        public Type ViewModelType { get; set; }
        public IDictionary<string, string> ParameterValues { get; set; } = new Dictionary<string, string>();
        public IDictionary<string, string> PresentationValues { get; set; } = new Dictionary<string, string>();
    }

    public abstract class MvxPresentationHint
    {
    }

    public class MvxClosePresentationHint : MvxPresentationHint
    {
        public MvxClosePresentationHint(IMvxViewModel viewModelToClose) { ViewModelToClose = viewModelToClose; }

        public IMvxViewModel ViewModelToClose { get; private set; }
    }

    /// <summary>
    /// Only Start is declared, while the MvvmCross interface also has Init, ReloadState and
    /// SaveState methods that take bundles.
    /// </summary>
    public interface IMvxViewModel
    {
        void Start();
    }

    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised synchronously on the calling thread, whereas MvvmCross 3 marshals it
        /// to the UI thread by default.
        /// </summary>
        public void RaisePropertyChanged(string whichProperty) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(whichProperty));

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            RaisePropertyChanged(((MemberExpression)body).Member.Name);
        }
    }

    public abstract class MvxNavigatingObject : MvxNotifyPropertyChanged
    {
        // the values go as strings under their property names, as MvvmCross serialises them
        protected bool ShowViewModel<TViewModel>(object parameterValuesObject = null, IMvxBundle presentationBundle = null) where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelRequest { ViewModelType = typeof(TViewModel) };
            if (parameterValuesObject != null)
                foreach (var property in parameterValuesObject.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var value = property.GetValue(parameterValuesObject);
                    if (value != null) request.ParameterValues[property.Name] = TypeDescriptor.GetConverter(value.GetType()).ConvertToInvariantString(value);
                }
            if (presentationBundle != null) request.PresentationValues = presentationBundle.Data;
            return Mvx.Resolve<IMvxViewDispatcher>().ShowViewModel(request);
        }

        protected bool Close(IMvxViewModel viewModel) => Mvx.Resolve<IMvxViewDispatcher>().ChangePresentation(new MvxClosePresentationHint(viewModel));
    }

    public abstract class MvxViewModel : MvxNavigatingObject, IMvxViewModel
    {
        public virtual void Start()
        {
        }
    }
}
