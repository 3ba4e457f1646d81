// Stands in for Android's LayoutInflater and MvvmCross's binding inflater: builds the views of the app's Resources/layout XML
// (element name -> view class), reads the attributes the app uses and binds `local:MvxBind` to the binding context's data.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Cirrious.CrossCore.Converters;
using Cirrious.MvvmCross.Binding;
using Cirrious.MvvmCross.Binding.BindingContext;

namespace Android.Stub
{
    public static class LayoutXml
    {
        private class Attributes : IAttributeSet
        {
            private readonly XElement element;
            public Attributes(XElement element) { this.element = element; }
            public string GetAttributeValue(string namespaceUri, string name) =>
                element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && (namespaceUri == null || a.Name.NamespaceName == namespaceUri))?.Value;
        }

        private static readonly Dictionary<string, Type> Widgets = typeof(LayoutXml).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract).GroupBy(t => t.Name).ToDictionary(g => g.Key, g => g.First());

        public static string Attr(XElement element, string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        // "@+id/x" / "@id/x" -> Resource.Id.x
        public static int IdOf(string value) => value == null ? 0 : Os.ResourceId("Id", value.Substring(value.IndexOf('/') + 1));

        public static View Inflate(Context context, int layoutId, ViewGroup root, bool attachToRoot, IMvxBindingContext binding)
        {
            var view = Create(context, Os.Xml("layout", layoutId, "axml"), binding);
            // When attachToRoot is false, the root is ignored here. Android's LayoutInflater still
            // uses a non-null root to create the layout parameters of the inflated view.
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        private static View Create(Context context, XElement element, IMvxBindingContext binding)
        {
            var name = element.Name.LocalName;
            var type = (name.Contains('.') ? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null) : null)
                ?? (Widgets.TryGetValue(name.Split('.').Last(), out var widget) ? widget : null)
                ?? throw new InvalidOperationException("Layout element <" + name + ">: no such view class");
            var attrs = new Attributes(element);
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            var view = (View)(ctor != null ? ctor.Invoke(new object[] { context, attrs }) : Activator.CreateInstance(type, context));

            // Only id, visibility, enabled, text, hint, inputType, checked, MvxItemTemplate and
            // MvxBind are read here. Android applies every attribute the view class supports, such
            // as sizes, margins and styles.
            view.Id = IdOf(Attr(element, "id"));
            var visibility = Attr(element, "visibility");
            if (visibility != null) view.Visibility = (ViewStates)Enum.Parse(typeof(ViewStates), visibility, true);
            if (Attr(element, "enabled") == "false") view.Enabled = false;
            if (view is TextView text)
            {
                if (Attr(element, "text") != null) text.Text = Os.Text(Attr(element, "text"));
                text.Hint = Os.Text(Attr(element, "hint"));
                text.Password = (Attr(element, "inputType") ?? "").Contains("Password");
            }
            if (view is CompoundButton check) check.Checked = Attr(element, "checked") == "true";
            if (Attr(element, "MvxItemTemplate") != null)
                type.GetProperty("ItemTemplateId").SetValue(view, Os.ResourceId("Layout", Attr(element, "MvxItemTemplate").Split('/').Last()));

            if (view is ViewGroup group)
                foreach (var child in element.Elements()) group.AddView(Create(context, child, binding));

            var bind = Attr(element, "MvxBind");
            if (bind != null && binding != null) Bind(binding, view, bind);
            return view;
        }

        // "Text Name; Click LoginCommand; Visibility IsBusy, Converter=BoolVisibility, ConverterParameter=x"
        private static void Bind(IMvxBindingContext binding, View view, string description)
        {
            foreach (var clause in description.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0))
            {
                var parts = clause.Split(',').Select(p => p.Trim()).ToArray();
                var head = parts[0].Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
                IMvxValueConverter converter = null;
                object parameter = null;
                foreach (var option in parts.Skip(1).Select(p => p.Split(new[] { '=' }, 2)))
                {
                    var value = option[1].Trim().Trim('\'', '"');
                    if (option[0].Trim() == "Converter") converter = MvxBinder.FindConverter(value);
                    else if (option[0].Trim() == "ConverterParameter") parameter = value;
                }
                binding.RegisterBinding(view, MvxBinder.Bind(binding.DataContext, head.Length > 1 ? head[1].Trim() : ".", view, head[0], converter, parameter));
            }
        }
    }
}
