// Stand-in for Xamarin.Forms: bindable objects, properties, bindings and styles, written from the app's callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms
{
    public enum BindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneWayToSource,
        OneTime
    }

    public delegate void BindingPropertyChangedDelegate(BindableObject bindable, object oldValue, object newValue);

    public sealed class BindableProperty
    {
        public string PropertyName { get; private set; }
        public Type ReturnType { get; private set; }
        public Type DeclaringType { get; private set; }
        public object DefaultValue { get; private set; }
        internal BindingPropertyChangedDelegate Changed { get; private set; }

        /// <summary>
        /// Validation, coercion and propertyChanging callbacks that Forms' Create accepts are not
        /// taken here.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null,
            BindingMode defaultBindingMode = BindingMode.OneWay, BindingPropertyChangedDelegate propertyChanged = null)
        {
            if (defaultValue == null && returnType.IsValueType)
            {
                defaultValue = Activator.CreateInstance(returnType);
            }
            return new BindableProperty { PropertyName = propertyName, ReturnType = returnType, DeclaringType = declaringType, DefaultValue = defaultValue, Changed = propertyChanged };
        }

        public static BindableProperty Create<TDeclarer, TPropertyType>(Expression<Func<TDeclarer, TPropertyType>> getter, TPropertyType defaultValue)
        {
            var name = ((MemberExpression)getter.Body).Member.Name;
            return Create(name, typeof(TPropertyType), typeof(TDeclarer), defaultValue);
        }

        // A value of another type is converted where it is a number, and otherwise ignored, as Forms does.
        internal bool TryConvert(ref object value)
        {
            if (value == null || ReturnType.IsInstanceOfType(value))
            {
                return true;
            }
            if (value is IConvertible && (ReturnType == typeof(double) || ReturnType == typeof(int) || ReturnType == typeof(float)) && !(value is string) && !(value is Enum))
            {
                value = Convert.ChangeType(value, ReturnType, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            return false;
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        readonly HashSet<BindableProperty> localValues = new HashSet<BindableProperty>();
        readonly Dictionary<BindableProperty, string> bindings = new Dictionary<BindableProperty, string>();
        object bindingContext;
        bool bindingContextSetLocally;
        INotifyPropertyChanged observedContext;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get { return bindingContext; }
            set
            {
                bindingContextSetLocally = value != null;
                SetBindingContext(value);
            }
        }

        internal void SetInheritedBindingContext(object value)
        {
            if (!bindingContextSetLocally)
            {
                SetBindingContext(value);
            }
        }

        void SetBindingContext(object value)
        {
            if (ReferenceEquals(bindingContext, value))
            {
                return;
            }
            if (observedContext != null)
            {
                observedContext.PropertyChanged -= Context_PropertyChanged;
            }
            bindingContext = value;
            observedContext = value as INotifyPropertyChanged;
            if (observedContext != null)
            {
                observedContext.PropertyChanged += Context_PropertyChanged;
            }
            foreach (var binding in new List<KeyValuePair<BindableProperty, string>>(bindings))
            {
                ApplyBinding(binding.Key, binding.Value);
            }
            OnBindingContextChanged();
        }

        void Context_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            foreach (var binding in new List<KeyValuePair<BindableProperty, string>>(bindings))
            {
                // Only the context's own properties are watched, so a change deeper in a dotted
                // path such as A.B is not seen; Forms listens on each object along the path.
                if (string.IsNullOrEmpty(e.PropertyName) || binding.Value.Split('.')[0] == e.PropertyName)
                {
                    ApplyBinding(binding.Key, binding.Value);
                }
            }
        }

        protected virtual void OnBindingContextChanged()
        {
        }

        /// <summary>
        /// Values flow only from the context to this object; Forms also writes TwoWay bindings,
        /// Entry.Text's default, back to the source, and takes a mode, converter and string format.
        /// </summary>
        public void SetBinding(BindableProperty targetProperty, string path)
        {
            bindings[targetProperty] = path;
            ApplyBinding(targetProperty, path);
        }

        void ApplyBinding(BindableProperty property, string path)
        {
            object value = bindingContext;
            foreach (var part in path.Split('.'))
            {
                if (value == null)
                {
                    break;
                }
                var info = value.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                value = info == null ? null : info.GetValue(value);
            }
            SetValueCore(property, value ?? property.DefaultValue, false);
        }

        public object GetValue(BindableProperty property)
        {
            object value;
            return values.TryGetValue(property, out value) ? value : property.DefaultValue;
        }

        public void SetValue(BindableProperty property, object value)
        {
            SetValueCore(property, value, true);
        }

        internal void SetStyleValue(BindableProperty property, object value)
        {
            if (!localValues.Contains(property))
            {
                SetValueCore(property, value, false);
            }
        }

        void SetValueCore(BindableProperty property, object value, bool local)
        {
            if (!property.TryConvert(ref value))
            {
                return;
            }
            if (local)
            {
                localValues.Add(property);
            }
            var old = GetValue(property);
            values[property] = value;
            if (!Equals(old, value))
            {
                if (property.Changed != null)
                {
                    property.Changed(this, old, value);
                }
                OnPropertyChanged(property.PropertyName);
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class Setter
    {
        public BindableProperty Property { get; set; }
        public object Value { get; set; }
    }

    public class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType;
            Setters = new List<Setter>();
        }

        public Type TargetType { get; private set; }
        public IList<Setter> Setters { get; private set; }

        /// <summary>
        /// Only Setters are applied; the BasedOn, triggers and behaviors of Forms styles do not
        /// exist here.
        /// </summary>
        internal void Apply(BindableObject target)
        {
            foreach (var setter in Setters)
            {
                target.SetStyleValue(setter.Property, setter.Value);
            }
        }
    }

    public class DataTemplate
    {
        readonly Type type;
        readonly Dictionary<BindableProperty, string> bindings = new Dictionary<BindableProperty, string>();

        public DataTemplate(Type type)
        {
            this.type = type;
        }

        public void SetBinding(BindableProperty property, string path)
        {
            bindings[property] = path;
        }

        public object CreateContent()
        {
            var content = (BindableObject)Activator.CreateInstance(type);
            foreach (var binding in bindings)
            {
                content.SetBinding(binding.Key, binding.Value);
            }
            return content;
        }
    }
}
