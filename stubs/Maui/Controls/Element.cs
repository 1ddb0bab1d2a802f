// Stands in for Microsoft.Maui.Controls' Element, VisualElement and View: plain property holders (no layout, no drawing).
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls
{
    public abstract class Element : BindableObject, IElement
    {
        // Dynamic resource keys by property (kept, not resolved).
        readonly Dictionary<BindableProperty, string> dynamicResources = new Dictionary<BindableProperty, string>();

        public string StyleId { get; set; }

        /// <summary>
        /// Can be set again here; MAUI throws InvalidOperationException when AutomationId is set a
        /// second time.
        /// </summary>
        public string AutomationId { get; set; }

        public void SetDynamicResource(BindableProperty property, string key)
        {
            dynamicResources[property] = key;
        }
    }

    public abstract class VisualElement : Element
    {
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement));
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement));
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1d);

        ResourceDictionary resources;

        public Style Style
        {
            get => (Style)GetValue(StyleProperty);
            set => SetValue(StyleProperty, value);
        }

        public bool IsVisible
        {
            get => (bool)GetValue(IsVisibleProperty);
            set => SetValue(IsVisibleProperty, value);
        }

        public Color BackgroundColor
        {
            get => (Color)GetValue(BackgroundColorProperty);
            set => SetValue(BackgroundColorProperty, value);
        }

        public double HeightRequest
        {
            get => (double)GetValue(HeightRequestProperty);
            set => SetValue(HeightRequestProperty, value);
        }

        public ResourceDictionary Resources
        {
            get => resources ??= new ResourceDictionary();
            set => resources = value;
        }

        /// <summary>
        /// Each read makes a new NavigationProxy, whereas a MAUI element keeps the same Navigation
        /// object.
        /// </summary>
        public INavigation Navigation => new NavigationProxy();
    }

    public class View : VisualElement, IView
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View), default(Thickness));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public Thickness Margin
        {
            get => (Thickness)GetValue(MarginProperty);
            set => SetValue(MarginProperty, value);
        }

        public LayoutOptions HorizontalOptions
        {
            get => (LayoutOptions)GetValue(HorizontalOptionsProperty);
            set => SetValue(HorizontalOptionsProperty, value);
        }

        public LayoutOptions VerticalOptions
        {
            get => (LayoutOptions)GetValue(VerticalOptionsProperty);
            set => SetValue(VerticalOptionsProperty, value);
        }

        public IList<IGestureRecognizer> GestureRecognizers { get; } = new List<IGestureRecognizer>();
    }

    public enum LayoutAlignment
    {
        Start,
        Center,
        End,
        Fill
    }

    /// <summary>
    /// Start and Center are not defined here, though MAUI has them.
    /// </summary>
    public readonly struct LayoutOptions
    {
        public LayoutOptions(LayoutAlignment alignment, bool expands)
        {
            Alignment = alignment;
            Expands = expands;
        }

        public LayoutAlignment Alignment { get; }
        public bool Expands { get; }

        public static readonly LayoutOptions End = new LayoutOptions(LayoutAlignment.End, false);
        public static readonly LayoutOptions Fill = new LayoutOptions(LayoutAlignment.Fill, false);
        public static readonly LayoutOptions StartAndExpand = new LayoutOptions(LayoutAlignment.Start, true);
        public static readonly LayoutOptions CenterAndExpand = new LayoutOptions(LayoutAlignment.Center, true);
        public static readonly LayoutOptions EndAndExpand = new LayoutOptions(LayoutAlignment.End, true);
        public static readonly LayoutOptions FillAndExpand = new LayoutOptions(LayoutAlignment.Fill, true);
    }

    /// <summary>
    /// Has no merged dictionaries; MAUI's also searches MergedDictionaries on lookup.
    /// </summary>
    public sealed class ResourceDictionary
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public object this[string key]
        {
            get => values[key];
            set => values[key] = value;
        }

        public void Add(string key, object value)
        {
            values.Add(key, value);
        }

        public bool TryGetValue(string key, out object value) => values.TryGetValue(key, out value);
    }

    /// <summary>
    /// Holds only a target type; MAUI's Style also carries setters, triggers and a BasedOn style,
    /// none of which are applied here.
    /// </summary>
    public sealed class Style
    {
        public Style(Type targetType)
        {
            TargetType = targetType;
        }

        public Type TargetType { get; }
    }

    public static class AutomationProperties
    {
        public static readonly BindableProperty NameProperty = BindableProperty.CreateAttached("Name", typeof(string), typeof(AutomationProperties));

        public static void SetName(BindableObject bindable, string value)
        {
            bindable.SetValue(NameProperty, value);
        }
    }
}
