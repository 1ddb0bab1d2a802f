// Stands in for Microsoft.Maui.Controls' item views: ItemsSource and templates are kept (no template is realised);
// setting the selected item raises the selection event, as a tap on a row does.
using System.Collections;

namespace Microsoft.Maui.Controls
{
    public class DataTemplate
    {
        protected DataTemplate()
        {
        }

        public DataTemplate(Func<object> loadTemplate)
        {
            LoadTemplate = loadTemplate;
        }

        public Func<object> LoadTemplate { get; }
    }

    /// <summary>
    /// Lacks MAUI's public SelectTemplate, so nothing here calls OnSelectTemplate.
    /// </summary>
    public abstract class DataTemplateSelector : DataTemplate
    {
        protected abstract DataTemplate OnSelectTemplate(object item, BindableObject container);
    }

    /// <summary>
    /// Only None is defined; MAUI also has Single and Multiple.
    /// </summary>
    public enum SelectionMode
    {
        None
    }

    public enum SeparatorVisibility
    {
        Default,
        None
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IReadOnlyList<object> previousSelection, IReadOnlyList<object> currentSelection)
        {
            PreviousSelection = previousSelection;
            CurrentSelection = currentSelection;
        }

        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }

    public class SelectedItemChangedEventArgs : EventArgs
    {
        public SelectedItemChangedEventArgs(object selectedItem, int selectedItemIndex)
        {
            SelectedItem = selectedItem;
            SelectedItemIndex = selectedItemIndex;
        }

        public object SelectedItem { get; }
        public int SelectedItemIndex { get; }
    }

    public abstract class ItemsView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ItemsView));

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        /// <summary>
        /// Plain property here; in MAUI ItemTemplate is backed by ItemTemplateProperty.
        /// </summary>
        public DataTemplate ItemTemplate { get; set; }
    }

    public class CollectionView : ItemsView
    {
        object selectedItem;

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        // raised on the device when the list is scrolled to within RemainingItemsThreshold items of its end
        public event EventHandler RemainingItemsThresholdReached;

        public SelectionMode SelectionMode { get; set; }

        /// <summary>
        /// Kept in a field, so no PropertyChanged is raised; MAUI backs it with
        /// SelectedItemProperty.
        /// </summary>
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                {
                    return;
                }
                var previous = selectedItem;
                selectedItem = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(Selection(previous), Selection(value)));
            }
        }

        static IReadOnlyList<object> Selection(object item) => item == null ? Array.Empty<object>() : new[] { item };
    }

    public class ListView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(ListView));
        public static readonly BindableProperty SeparatorVisibilityProperty = BindableProperty.Create(nameof(SeparatorVisibility), typeof(SeparatorVisibility), typeof(ListView), SeparatorVisibility.Default);

        object selectedItem;

        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public SeparatorVisibility SeparatorVisibility
        {
            get => (SeparatorVisibility)GetValue(SeparatorVisibilityProperty);
            set => SetValue(SeparatorVisibilityProperty, value);
        }

        public DataTemplate ItemTemplate { get; set; }

        public DataTemplate GroupHeaderTemplate { get; set; }

        public bool HasUnevenRows { get; set; }

        /// <summary>
        /// Field-backed here too; MAUI uses ListView.SelectedItemProperty and raises
        /// PropertyChanged.
        /// </summary>
        public object SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                {
                    return;
                }
                selectedItem = value;
                ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(value, IndexOf(value)));
            }
        }

        int IndexOf(object item)
        {
            if (item == null || ItemsSource == null)
            {
                return -1;
            }
            var index = 0;
            foreach (var candidate in ItemsSource)
            {
                if (Equals(candidate, item))
                {
                    return index;
                }
                index++;
            }
            return -1;
        }
    }

    public abstract class Cell : Element
    {
    }

    public class ViewCell : Cell
    {
        public View View { get; set; }
    }
}
