// Stands in for MvvmCross 3's view-model loader: builds the requested view model by the IoC, calls its Init methods with the
// request's values matched by parameter name (or a parameter class built from them), strings converted to each type, then Start().
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Cirrious.CrossCore;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
    }

    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        /// <summary>
        /// The savedState argument is ignored here, whereas MvvmCross reloads state from a non-null
        /// saved bundle before calling Start.
        /// </summary>
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel)Mvx.IocConstruct(request.ViewModelType);
            var values = request.ParameterValues ?? new Dictionary<string, string>();
            foreach (var init in request.ViewModelType.GetMethods(BindingFlags.Public | BindingFlags.Instance).Where(m => m.Name == "Init"))
            {
                var parameters = init.GetParameters();
                var parameterClass = parameters.Length == 1 && parameters[0].ParameterType.IsClass && parameters[0].ParameterType != typeof(string);
                init.Invoke(viewModel, parameterClass
                    ? new[] { Build(parameters[0].ParameterType, values) }
                    : parameters.Select(p => values.TryGetValue(p.Name, out var text) ? Read(text, p.ParameterType)
                        : p.HasDefaultValue ? p.DefaultValue : Read(null, p.ParameterType)).ToArray());
            }
            viewModel.Start();
            return viewModel;
        }

        private static object Build(Type type, IDictionary<string, string> values)
        {
            var instance = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties().Where(p => p.CanWrite && values.ContainsKey(p.Name)))
                property.SetValue(instance, Read(values[property.Name], property.PropertyType));
            return instance;
        }

        private static object Read(string text, Type type) =>
            text != null ? TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text)
            : type.IsValueType ? Activator.CreateInstance(type) : null;
    }
}
