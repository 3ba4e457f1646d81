// Stands in for MvvmCross 3's binding engine (Cirrious.MvvmCross.Binding): binds a source path of a data context to a target's
// property (source->target on PropertyChanged, back on the target's {Property}Changed / CheckedChange event) or to a target's
// event (executes the bound command; a bool Enabled follows CanExecute). Converters can be registered by name.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Cirrious.CrossCore.Converters;

namespace Cirrious.MvvmCross.Binding
{
    public static class MvxBinder
    {
        private static readonly Dictionary<string, IMvxValueConverter> Converters = new Dictionary<string, IMvxValueConverter>();

        public static void RegisterConverter(string name, IMvxValueConverter converter) { lock (Converters) Converters[name] = converter; }

        public static IMvxValueConverter FindConverter(string name)
        {
            lock (Converters)
                return Converters.TryGetValue(name, out var converter) ? converter : throw new KeyNotFoundException("No value converter named " + name);
        }

        public static IDisposable Bind(object source, string sourcePath, object target, string targetProperty,
            IMvxValueConverter converter = null, object converterParameter = null) =>
            new MvxBinding(source, sourcePath, target, targetProperty, converter, converterParameter);

        // "p => p.A.B" or "p => (object)p.A" -> "A.B" / "A"
        public static string PathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            var node = expression.Body;
            while (node is UnaryExpression unary) node = unary.Operand;
            for (; node is MemberExpression member; node = member.Expression) names.Insert(0, member.Member.Name);
            return string.Join(".", names);
        }
    }

    public class MvxBinding : IDisposable
    {
        private readonly string[] path;
        private readonly object target;
        private readonly PropertyInfo targetProperty;
        private readonly EventInfo targetEvent;
        private readonly IMvxValueConverter converter;
        private readonly object converterParameter;
        private readonly List<Action> sourceHooks = new List<Action>();
        private readonly Action targetHook;
        private object source;
        private ICommand command;
        private bool updating;

        public MvxBinding(object source, string sourcePath, object target, string targetProperty, IMvxValueConverter converter, object converterParameter)
        {
            path = string.IsNullOrEmpty(sourcePath) || sourcePath == "." ? new string[0] : sourcePath.Split('.');
            this.target = target;
            this.converter = converter;
            this.converterParameter = converterParameter;
            var type = target.GetType();
            this.targetProperty = type.GetProperty(targetProperty);
            targetEvent = this.targetProperty == null ? type.GetEvent(targetProperty) : null;
            // A target with neither a property nor an event of this name throws here, whereas
            // MvvmCross traces a warning that it failed to create the target binding and carries
            // on without it.
            if (this.targetProperty == null && targetEvent == null)
                throw new ArgumentException(type.Name + " has no property or event " + targetProperty);
            var changed = targetEvent ?? type.GetEvent(targetProperty + "Changed") ?? (targetProperty == "Checked" ? type.GetEvent("CheckedChange") : null);
            if (changed != null) targetHook = Hook(target, changed, targetEvent != null ? (Action)ExecuteCommand : UpdateSource);
            Source = source;
        }

        // the data context; setting it re-points the binding
        public object Source
        {
            get { return source; }
            set { source = value; Refresh(); }
        }

        public void Dispose()
        {
            Unhook();
            targetHook?.Invoke();
            SetCommand(null);
        }

        private void Refresh()
        {
            Unhook();
            if (source == null) return;
            var value = source;
            foreach (var name in path)
            {
                if (value == null) break;
                if (value is INotifyPropertyChanged notifying)
                {
                    PropertyChangedEventHandler handler = (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name) Refresh(); };
                    notifying.PropertyChanged += handler;
                    sourceHooks.Add(() => notifying.PropertyChanged -= handler);
                }
                value = value.GetType().GetProperty(name)?.GetValue(value);
            }
            if (targetEvent != null) { SetCommand(value as ICommand); return; }
            if (updating) return;
            updating = true;
            try
            {
                if (converter != null) value = converter.Convert(value, targetProperty.PropertyType, converterParameter, CultureInfo.CurrentUICulture);
                targetProperty.SetValue(target, Coerce(value, targetProperty.PropertyType));
            }
            finally { updating = false; }
        }

        private void UpdateSource()
        {
            if (updating || source == null) return;
            var owner = source;
            for (var i = 0; i < path.Length - 1 && owner != null; i++) owner = owner.GetType().GetProperty(path[i])?.GetValue(owner);
            var property = path.Length == 0 ? null : owner?.GetType().GetProperty(path[path.Length - 1]);
            if (property == null || !property.CanWrite) return;
            updating = true;
            try
            {
                var value = targetProperty.GetValue(target);
                if (converter != null) value = converter.ConvertBack(value, property.PropertyType, converterParameter, CultureInfo.CurrentUICulture);
                property.SetValue(owner, Coerce(value, property.PropertyType));
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException)
            {
                // text that is not a value of the source's type leaves the source as it was
            }
            finally { updating = false; }
        }

        private void ExecuteCommand() => command?.Execute(null);

        private void SetCommand(ICommand value)
        {
            if (command != null) command.CanExecuteChanged -= FollowCanExecute;
            command = value;
            if (command == null) return;
            command.CanExecuteChanged += FollowCanExecute;
            FollowCanExecute(null, EventArgs.Empty);
        }

        private void FollowCanExecute(object sender, EventArgs e)
        {
            var enabled = target.GetType().GetProperty("Enabled");
            if (enabled != null && enabled.PropertyType == typeof(bool) && enabled.CanWrite) enabled.SetValue(target, command.CanExecute(null));
        }

        private void Unhook()
        {
            foreach (var unhook in sourceHooks) unhook();
            sourceHooks.Clear();
        }

        private static object Coerce(object value, Type type)
        {
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            var plain = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text) return text.Length == 0 && plain != type ? null : TypeDescriptor.GetConverter(plain).ConvertFromString(null, CultureInfo.CurrentCulture, text);
            return plain.IsEnum ? Enum.ToObject(plain, value) : Convert.ChangeType(value, plain, CultureInfo.CurrentCulture);
        }

        // subscribes an action to an event of any (sender, args) delegate type; returns the unsubscription
        private static Action Hook(object target, EventInfo info, Action action)
        {
            var parameters = info.EventHandlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType)).ToArray();
            var handler = Expression.Lambda(info.EventHandlerType, Expression.Invoke(Expression.Constant(action)), parameters).Compile();
            info.AddEventHandler(target, handler);
            return () => info.RemoveEventHandler(target, handler);
        }
    }
}
