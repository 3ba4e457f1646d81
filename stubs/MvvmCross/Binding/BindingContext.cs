// Stands in for MvvmCross 3's binding context and fluent binding set (Cirrious.MvvmCross.Binding.BindingContext):
// CreateBindingSet().Bind(target).For(..).To(..).WithConversion(..) and Apply(), which binds through MvxBinder.
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Cirrious.CrossCore.Converters;

namespace Cirrious.MvvmCross.Binding.BindingContext
{
    public interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void RegisterBinding(object target, IDisposable binding);
        void ClearAllBindings();
    }

    public interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    public class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<IDisposable> bindings = new List<IDisposable>();
        private object dataContext;

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                foreach (var binding in bindings)
                    if (binding is MvxBinding bound) bound.Source = value;
            }
        }

        /// <summary>
        /// The target argument is dropped and only the binding is kept. MvvmCross's binding context
        /// instead keeps each binding with its target, so that the bindings of one view can be
        /// cleared on their own.
        /// </summary>
        public void RegisterBinding(object target, IDisposable binding) => bindings.Add(binding);

        public void ClearAllBindings()
        {
            foreach (var binding in bindings) binding.Dispose();
            bindings.Clear();
        }
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TOwner, TSource> CreateBindingSet<TOwner, TSource>(this TOwner owner)
            where TOwner : IMvxBindingContextOwner => new MvxFluentBindingDescriptionSet<TOwner, TSource>(owner);
    }

    public class MvxFluentBindingDescriptionSet<TOwner, TSource> where TOwner : IMvxBindingContextOwner
    {
        private readonly TOwner owner;
        private readonly List<Action<IMvxBindingContext>> descriptions = new List<Action<IMvxBindingContext>>();

        public MvxFluentBindingDescriptionSet(TOwner owner) { this.owner = owner; }

        public MvxFluentBindingDescription<TTarget, TSource> Bind<TTarget>(TTarget target)
        {
            // If For is never called, TargetProperty stays null, and Apply then throws from
            // MvxBinding's property lookup. MvvmCross instead falls back to the target type's
            // default binding property.
            var description = new MvxFluentBindingDescription<TTarget, TSource>();
            descriptions.Add(context => context.RegisterBinding(target, MvxBinder.Bind(context.DataContext, description.SourcePath, target,
                description.TargetProperty, description.Converter, description.ConverterParameter)));
            return description;
        }

        public void Apply()
        {
            foreach (var apply in descriptions) apply(owner.BindingContext);
            descriptions.Clear();
        }
    }

    public class MvxFluentBindingDescription<TTarget, TSource>
    {
        internal string TargetProperty;
        internal string SourcePath;
        internal IMvxValueConverter Converter;
        internal object ConverterParameter;

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty) => For(MvxBinder.PathOf(targetProperty));

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetProperty) { TargetProperty = targetProperty; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourcePath) => To(MvxBinder.PathOf(sourcePath));

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePath) { SourcePath = sourcePath; return this; }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            Converter = converter;
            ConverterParameter = converterParameter;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(string converterName, object converterParameter = null) =>
            WithConversion(MvxBinder.FindConverter(converterName), converterParameter);
    }
}
