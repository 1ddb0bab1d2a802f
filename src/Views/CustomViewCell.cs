/*
 * A ViewCell with a bindable SelectedBackgroundColor, transparent by default, which the Android
 * cell renderer paints as the cell's background.
 */
namespace StudyPlanner.Views;

public class CustomViewCell : ViewCell
{
    public static readonly BindableProperty SelectedBackgroundColorProperty =
        BindableProperty.Create(nameof(SelectedBackgroundColor), typeof(Color), typeof(CustomViewCell), Colors.Transparent);

    public Color SelectedBackgroundColor
    {
        get { return (Color)GetValue(SelectedBackgroundColorProperty); }
        set { SetValue(SelectedBackgroundColorProperty, value); }
    }
}
