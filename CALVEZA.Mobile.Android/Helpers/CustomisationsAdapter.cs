using Android.Content;
using Android.Views;
using Cirrious.MvvmCross.Binding.Droid.BindingContext;
using Cirrious.MvvmCross.Binding.Droid.Views;
using CALVEZA.Mobile.ViewModel.DataObjects;

namespace CALVEZA.Mobile.Android.Helpers
{
    // the customisation questions: a header per product, a question row (answered into its Value), a rule after each item
    public class CustomisationsAdapter : MvxAdapter
    {
        public CustomisationsAdapter(Context context, IMvxAndroidBindingContext bindingContext) : base(context, bindingContext)
        {
        }

        protected override View GetBindableView(View convertView, object dataContext, int templateId)
        {
            // The template is chosen from the item's type, overriding the one passed in. Anything
            // that is not a header or a rule gets the question row.
            templateId = dataContext is CustomisationSectionHeader ? Resource.Layout.item_customisation_header
                : dataContext is CustomisationHorizontalRule ? Resource.Layout.item_customisation_rule : Resource.Layout.item_customisation;
            // The convertView is never reused, so a recycled row of another template can't leak
            // into this one.
            return base.GetBindableView(null, dataContext, templateId);
        }
    }
}
