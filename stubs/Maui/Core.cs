// Stands in for Microsoft.Maui (Core): the value types and interfaces the app and the controls use.
namespace Microsoft.Maui
{
    public interface IElement
    {
    }

    public interface IView : IElement
    {
    }

    public interface IApplication : IElement
    {
    }

    // What a handler registered with ConfigureMauiHandlers is; nothing is rendered here, so it carries no members.
    public interface IElementHandler
    {
    }

    public readonly struct Thickness
    {
        public Thickness(double uniformSize) : this(uniformSize, uniformSize, uniformSize, uniformSize)
        {
        }

        public Thickness(double horizontalSize, double verticalSize) : this(horizontalSize, verticalSize, horizontalSize, verticalSize)
        {
        }

        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Left { get; }
        public double Top { get; }
        public double Right { get; }
        public double Bottom { get; }
    }

    public enum GridUnitType
    {
        Absolute,
        Star,
        Auto
    }

    public readonly struct GridLength
    {
        public static readonly GridLength Auto = new GridLength(1, GridUnitType.Auto);
        public static readonly GridLength Star = new GridLength(1, GridUnitType.Star);

        public GridLength(double value) : this(value, GridUnitType.Absolute)
        {
        }

        public GridLength(double value, GridUnitType type)
        {
            Value = value;
            GridUnitType = type;
        }

        public double Value { get; }
        public GridUnitType GridUnitType { get; }
    }

    // A handler mapper: the app appends its own steps to a handler's property mapping.
    public class PropertyMapper<TVirtualView, TViewHandler>
        where TVirtualView : IElement
        where TViewHandler : IElementHandler
    {
        readonly Dictionary<string, Action<TViewHandler, TVirtualView>> mappings = new Dictionary<string, Action<TViewHandler, TVirtualView>>();

        public void AppendToMapping(string key, Action<TViewHandler, TVirtualView> method)
        {
            if (mappings.TryGetValue(key, out var previous))
            {
                mappings[key] = (handler, view) =>
                {
                    previous(handler, view);
                    method(handler, view);
                };
            }
            else
            {
                mappings[key] = method;
            }
        }
    }
}

// Present only so the app's `using Microsoft.Maui.Platform;` compiles; the app uses nothing from it.
namespace Microsoft.Maui.Platform
{
    public static class ViewExtensions
    {
    }
}
