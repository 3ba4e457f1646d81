// Stands in for MvvmCross 3's Android platform (Cirrious.MvvmCross.Droid: setup, view presenter, MvxActivity, splash screen, fragments)
// and its Android binding (Cirrious.MvvmCross.Binding.Droid: binding context, inflation with bindings, MvxListView, MvxSpinner, MvxAdapter).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Stub;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Droid.Views;
using Cirrious.MvvmCross.Plugins.Messenger;
using Cirrious.MvvmCross.ViewModels;
using Cirrious.MvvmCross.Views;

namespace Cirrious.MvvmCross.Droid.Platform
{
    public abstract class MvxAndroidSetup
    {
        protected MvxAndroidSetup(Context applicationContext) { ApplicationContext = applicationContext; }

        public Context ApplicationContext { get; }

        public virtual void Initialize()
        {
            Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            Mvx.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            Mvx.RegisterSingleton<IMvxViewDispatcher>(new MvxAndroidViewPresenter());
            InitializeFirstChance();
            foreach (var type in GetType().Assembly.GetTypes().Where(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null))
                MvxBinder.RegisterConverter(type.Name.Replace("ValueConverter", "").Replace("Converter", ""), (IMvxValueConverter)Activator.CreateInstance(type));
            CreateApp().Initialize();
        }

        protected virtual void InitializeFirstChance() { }
        protected abstract MvxApplication CreateApp();

        // the app's Setup (the class deriving from MvxAndroidSetup), run once
        internal static void EnsureInitialized()
        {
            if (Os.SetupDone) return;
            Os.SetupDone = true;
            var type = Os.App.GetTypes().FirstOrDefault(t => typeof(MvxAndroidSetup).IsAssignableFrom(t) && !t.IsAbstract)
                ?? throw new InvalidOperationException("No Setup : MvxAndroidSetup in " + Os.App.GetName().Name);
            ((MvxAndroidSetup)Activator.CreateInstance(type, Os.ApplicationContext)).Initialize();
        }
    }
}

namespace Cirrious.MvvmCross.Droid.Views
{
    // XxxViewModel -> the activity XxxView
    public class MvxAndroidViewPresenter : IMvxViewDispatcher
    {
        public bool ShowViewModel(MvxViewModelRequest request)
        {
            var name = request.ViewModelType.Name;
            var viewName = name.EndsWith("Model") ? name.Substring(0, name.Length - 5) : name + "View";
            var type = Os.App.GetTypes().FirstOrDefault(t => t.Name == viewName && typeof(Activity).IsAssignableFrom(t))
                ?? throw new InvalidOperationException("No view for " + name + ": no activity " + viewName + " in " + Os.App.GetName().Name);
            if (request.PresentationValues.TryGetValue("NavigationMode", out var mode) && mode == "BackOrInPlace")
            {
                var existing = Os.Stack.LastOrDefault(a => a.GetType() == type);
                if (existing != null) { while (Os.Top != existing) Os.Top.Finish(); return true; }
                Os.Top?.Finish();
            }
            Os.StartActivity(new Intent(Os.ApplicationContext, type) { Request = request });
            return true;
        }

        public bool ChangePresentation(MvxPresentationHint hint)
        {
            var shown = Os.Stack.LastOrDefault(a => hint is MvxClosePresentationHint close && a is MvxActivity view && view.ViewModel == close.ViewModelToClose);
            shown?.Finish();
            return shown != null;
        }
    }

    public class MvxActivity : AppCompatActivity, IMvxBindingContextOwner
    {
        public MvxActivity() { BindingContext = new MvxAndroidBindingContext(this); }

        public IMvxBindingContext BindingContext { get; set; }
        public IMvxViewModel ViewModel { get => BindingContext.DataContext as IMvxViewModel; set => BindingContext.DataContext = value; }

        // the view model of the request that started it; started without one (a deep link), XxxView gets a fresh XxxViewModel
        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Platform.MvxAndroidSetup.EnsureInitialized();
            if (this is MvxSplashScreenActivity) return;
            var request = Intent?.Request as MvxViewModelRequest;
            if (request == null)
            {
                var name = GetType().Name + "Model";
                request = new MvxViewModelRequest
                {
                    ViewModelType = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                        .FirstOrDefault(t => t.Name == name && typeof(IMvxViewModel).IsAssignableFrom(t))
                        ?? throw new InvalidOperationException("No view model " + name + " for " + GetType().Name)
                };
            }
            ViewModel = Mvx.Resolve<IMvxViewModelLoader>().LoadViewModel(request, null);
        }

        public override void SetContentView(int layoutResId) => SetContentView(((IMvxAndroidBindingContext)BindingContext).BindingInflate(layoutResId, null));

        protected internal override void OnDestroy()
        {
            BindingContext.ClearAllBindings();
            base.OnDestroy();
        }
    }

    // the launcher: shows its layout, runs the app's Setup, then the app's start
    public class MvxSplashScreenActivity : MvxActivity
    {
        private readonly int resourceId;
        public MvxSplashScreenActivity(int resourceId) { this.resourceId = resourceId; }

        /// <summary>
        /// In this stub the setup runs synchronously from base.OnCreate, and the first navigation
        /// follows at once. MvvmCross instead runs the second stage of setup on a background thread
        /// and navigates once it finishes.
        /// </summary>
        protected internal override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(resourceId);
            TriggerFirstNavigate();
        }

        protected virtual void TriggerFirstNavigate() => Mvx.Resolve<IMvxAppStart>().Start();
    }
}

namespace Cirrious.MvvmCross.Binding.Droid.BindingContext
{
    public interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot = false);
    }

    public class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        private readonly Context context;
        public MvxAndroidBindingContext(Context context = null, object dataContext = null) { this.context = context; DataContext = dataContext; }

        // the layout's views, their MvxBind bound to this context's data
        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot = false) =>
            LayoutXml.Inflate(context ?? (Context)Os.Top ?? Os.ApplicationContext, resourceId, viewGroup, attachToRoot, this);
    }

}

namespace Cirrious.MvvmCross.Binding.Droid.Views
{
    // one row per item of ItemsSource: the item template inflated with the item as its data
    public class MvxAdapter : BaseAdapter
    {
        private IEnumerable itemsSource;
        private int itemTemplateId;

        private readonly Context context;
        /// <summary>
        /// The binding context argument is ignored in this stub. MvvmCross's MvxAdapter keeps it
        /// and inflates row templates through it.
        /// </summary>
        public MvxAdapter(Context context, IMvxAndroidBindingContext bindingContext = null) { this.context = context; }

        public int ItemTemplateId { get => itemTemplateId; set { itemTemplateId = value; NotifyDataSetChanged(); } }

        public virtual IEnumerable ItemsSource
        {
            get => itemsSource;
            set
            {
                if (itemsSource is INotifyCollectionChanged old) old.CollectionChanged -= Changed;
                itemsSource = value;
                if (itemsSource is INotifyCollectionChanged changing) changing.CollectionChanged += Changed;
                NotifyDataSetChanged();
            }
        }

        public override int Count => itemsSource?.Cast<object>().Count() ?? 0;
        public virtual object GetRawItem(int position) => itemsSource.Cast<object>().ElementAt(position);
        public override View GetView(int position, View convertView, ViewGroup parent) => GetBindableView(convertView, GetRawItem(position), ItemTemplateId);

        // a row of the same template is reused, re-bound to the item
        protected virtual View GetBindableView(View convertView, object dataContext, int templateId)
        {
            if (templateId != 0 && convertView is MvxListItemView row && row.TemplateId == templateId) { row.BindingContext.DataContext = dataContext; return row; }
            return templateId == 0 ? new TextView(context) { Text = dataContext?.ToString() } : new MvxListItemView(context, templateId, dataContext);
        }

        private void Changed(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
    }

    public class MvxListItemView : FrameLayout, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, int templateId, object source) : base(context)
        {
            TemplateId = templateId;
            BindingContext = new MvxAndroidBindingContext(context, source);
            ((IMvxAndroidBindingContext)BindingContext).BindingInflate(templateId, this, true);
        }

        public int TemplateId { get; }
        public IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs) { Adapter = new MvxAdapter(context); }

        public new MvxAdapter Adapter
        {
            get => (MvxAdapter)base.Adapter;
            set
            {
                if (base.Adapter is MvxAdapter old && value != null)
                {
                    if (value.ItemTemplateId == 0) value.ItemTemplateId = old.ItemTemplateId;
                    value.ItemsSource = old.ItemsSource;
                }
                base.Adapter = value;
            }
        }

        public IEnumerable ItemsSource { get => Adapter.ItemsSource; set => Adapter.ItemsSource = value; }
        public int ItemTemplateId { get => Adapter.ItemTemplateId; set => Adapter.ItemTemplateId = value; }
        public ICommand ItemClick { get; set; }

        // a tap on row `position`: ItemClick runs with its item
        public void TapItem(int position)
        {
            var item = Adapter.GetRawItem(position);
            if (ItemClick?.CanExecute(item) == true) ItemClick.Execute(item);
        }
    }

    public class MvxSpinner : Spinner
    {
        private object selectedItem;

        public MvxSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { Adapter = new MvxAdapter(context); }

        public MvxAdapter Adapter { get; set; }
        public IEnumerable ItemsSource { get => Adapter.ItemsSource; set => Adapter.ItemsSource = value; }
        public int ItemTemplateId { get => Adapter.ItemTemplateId; set => Adapter.ItemTemplateId = value; }
        public event EventHandler SelectedItemChanged;

        public object SelectedItem
        {
            get => selectedItem;
            set { if (Equals(selectedItem, value)) return; selectedItem = value; SelectedItemChanged?.Invoke(this, EventArgs.Empty); }
        }

        // the user picks option `position`
        public void Select(int position) => SelectedItem = Adapter.GetRawItem(position);
    }

    public class MvxImageView : ImageView
    {
        public MvxImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// Setting the URL only stores it in this stub. MvvmCross's MvxImageView loads the image
        /// from that URL and displays it.
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
