// Stands in for Microsoft.Maui.Controls' bindable-object system: values are kept per BindableProperty; bindings,
// dynamic resources and theme values are kept with their property, not evaluated.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Microsoft.Maui.Controls
{
    public sealed class BindableProperty
    {
        BindableProperty(string propertyName, Type returnType, Type declaringType, object defaultValue)
        {
            PropertyName = propertyName;
            ReturnType = returnType;
            DeclaringType = declaringType;
            DefaultValue = defaultValue;
        }

        public string PropertyName { get; }
        public Type ReturnType { get; }
        public Type DeclaringType { get; }
        public object DefaultValue { get; }

        /// <summary>
        /// Takes no binding mode, validation or change callbacks, which MAUI's Create accepts.
        /// </summary>
        public static BindableProperty Create(string propertyName, Type returnType, Type declaringType, object defaultValue = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue);
        }

        public static BindableProperty CreateAttached(string propertyName, Type returnType, Type declaringType, object defaultValue = null)
        {
            return new BindableProperty(propertyName, returnType, declaringType, defaultValue);
        }
    }

    public abstract class BindableObject : INotifyPropertyChanged
    {
        public static readonly BindableProperty BindingContextProperty = BindableProperty.Create(nameof(BindingContext), typeof(object), typeof(BindableObject));

        readonly Dictionary<BindableProperty, object> values = new Dictionary<BindableProperty, object>();
        readonly Dictionary<BindableProperty, BindingBase> bindings = new Dictionary<BindableProperty, BindingBase>();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Not passed down to child elements here, unlike MAUI, where children inherit the binding
        /// context.
        /// </summary>
        public object BindingContext
        {
            get => GetValue(BindingContextProperty);
            set => SetValue(BindingContextProperty, value);
        }

        public object GetValue(BindableProperty property)
        {
            return values.TryGetValue(property, out var value) ? value : property.DefaultValue;
        }

        /// <summary>
        /// Raises no PropertyChanging event, which MAUI raises before the change.
        /// </summary>
        public void SetValue(BindableProperty property, object value)
        {
            if (values.TryGetValue(property, out var old) && Equals(old, value))
            {
                return;
            }
            values[property] = value;
            OnPropertyChanged(property.PropertyName);
        }

        public void SetBinding(BindableProperty targetProperty, BindingBase binding)
        {
            bindings[targetProperty] = binding;
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public static class BindableObjectExtensions
    {
        public static void SetBinding(this BindableObject self, BindableProperty targetProperty, string path)
        {
            self.SetBinding(targetProperty, new Binding(path));
        }

        public static void SetAppThemeColor(this BindableObject self, BindableProperty targetProperty, Microsoft.Maui.Graphics.Color light, Microsoft.Maui.Graphics.Color dark)
        {
            self.SetBinding(targetProperty, new AppThemeBinding(light, dark));
        }

        public static void SetAppTheme<T>(this BindableObject self, BindableProperty targetProperty, T light, T dark)
        {
            self.SetBinding(targetProperty, new AppThemeBinding(light, dark));
        }
    }

    public abstract class BindingBase
    {
    }

    /// <summary>
    /// Only two members; MAUI's enum also has TwoWay, OneWayToSource and OneTime.
    /// </summary>
    public enum BindingMode
    {
        Default,
        OneWay
    }

    public sealed class Binding : BindingBase
    {
        public Binding(string path, BindingMode mode = BindingMode.Default, IValueConverter converter = null, object converterParameter = null, string stringFormat = null, object source = null)
        {
            Path = path;
            Mode = mode;
            Converter = converter;
            ConverterParameter = converterParameter;
            StringFormat = stringFormat;
            Source = source;
        }

        public string Path { get; }
        public BindingMode Mode { get; }
        public IValueConverter Converter { get; }
        public object ConverterParameter { get; }
        public string StringFormat { get; }
        public object Source { get; }
    }

    // A value per app theme (what SetAppThemeColor/SetAppTheme and {AppThemeBinding} give a property).
    sealed class AppThemeBinding : BindingBase
    {
        public AppThemeBinding(object light, object dark)
        {
            Light = light;
            Dark = dark;
        }

        public object Light { get; }
        public object Dark { get; }
    }
}
