// Stands in for Microsoft.Maui.Controls' layouts: children and layout values are kept (nothing is measured or arranged).
using Microsoft.Maui.Graphics;

namespace Microsoft.Maui.Controls
{
    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout), default(Thickness));

        public Thickness Padding
        {
            get => (Thickness)GetValue(PaddingProperty);
            set => SetValue(PaddingProperty, value);
        }

        public IList<IView> Children { get; } = new List<IView>();

        /// <summary>
        /// Only appends the child. Its Parent is not set and no layout pass follows, unlike MAUI's
        /// Layout, which makes itself the parent of an added Element.
        /// </summary>
        public void Add(IView child)
        {
            Children.Add(child);
        }
    }

    public class StackLayout : Layout
    {
    }

    public class AbsoluteLayout : Layout
    {
        public static readonly BindableProperty LayoutBoundsProperty = BindableProperty.CreateAttached("LayoutBounds", typeof(Rect), typeof(AbsoluteLayout), new Rect(0, 0, -1, -1));

        public static void SetLayoutBounds(BindableObject bindable, Rect bounds)
        {
            bindable.SetValue(LayoutBoundsProperty, bounds);
        }
    }

    public class Grid : Layout
    {
        /// <summary>
        /// None of these four properties gets a validator. A negative Row or Column, or a RowSpan
        /// or ColumnSpan below 1, is kept here, whereas MAUI's Grid rejects such values with an
        /// ArgumentException.
        /// </summary>
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty RowSpanProperty = BindableProperty.CreateAttached("RowSpan", typeof(int), typeof(Grid), 1);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);

        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();

        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();

        public double RowSpacing { get; set; }

        public double ColumnSpacing { get; set; }

        public static void SetRow(BindableObject bindable, int value)
        {
            bindable.SetValue(RowProperty, value);
        }

        public static void SetColumn(BindableObject bindable, int value)
        {
            bindable.SetValue(ColumnProperty, value);
        }

        public static void SetRowSpan(BindableObject bindable, int value)
        {
            bindable.SetValue(RowSpanProperty, value);
        }

        public static void SetColumnSpan(BindableObject bindable, int value)
        {
            bindable.SetValue(ColumnSpanProperty, value);
        }
    }

    public static class GridExtensions
    {
        public static void Add(this Grid grid, IView view, int column = 0, int row = 0)
        {
            var bindable = (BindableObject)view;
            Grid.SetColumn(bindable, column);
            Grid.SetRow(bindable, row);
            grid.Add(view);
        }
    }

    public sealed class RowDefinition
    {
        public RowDefinition()
        {
            Height = GridLength.Star;
        }

        public RowDefinition(GridLength height)
        {
            Height = height;
        }

        public GridLength Height { get; set; }
    }

    public sealed class ColumnDefinition
    {
        public ColumnDefinition()
        {
            Width = GridLength.Star;
        }

        public ColumnDefinition(GridLength width)
        {
            Width = width;
        }

        public GridLength Width { get; set; }
    }

    public sealed class RowDefinitionCollection : List<RowDefinition>
    {
    }

    public sealed class ColumnDefinitionCollection : List<ColumnDefinition>
    {
    }

    public class ContentView : View
    {
        public View Content { get; set; }
    }

    public class Frame : ContentView
    {
    }
}
