/*
 * Builds in code the list cell for one exam period. LoadDataTemplate lays out a Grid with a name
 * pill, a delete button, date rows and a weekly study row, and binds them to the row item's Tag,
 * StartDateStr, EndDateStr, StudyPerWeekStr and IsDefault. It then wraps the grid in a ViewCell.
 * Every style, font and colour key goes through FindStaticResource. The delete button also follows
 * the page's edit mode through root and sends clicks to itemDeleteClick.
 */
using CommunityToolkit.Maui;
using StudyPlanner.Models;

namespace StudyPlanner.Views;

/// <summary>
/// Third ContentPage of registration - Add exam period(s) and show Set Plan button
/// </summary>
public partial class Step3Availability : ContentPage
{
    #region GenerateTemplate

    /// <summary>
    /// The page's own dictionary wins over the application's when both hold the key. Callers cast
    /// the result directly, so a value of the wrong type throws InvalidCastException.
    /// </summary>
    private object FindStaticResource(string key) =>
        Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

    /// <summary>
    /// Each call creates fresh controls, so rows never share views. Bindings without an explicit
    /// source resolve against the cell's BindingContext, which is the row item.
    /// </summary>
    private object LoadDataTemplate()
    {
        // Every IsDefault visibility binding below passes through this converter.
        IValueConverter inverter = (IValueConverter)FindStaticResource("inverter");

        // Row 0 holds the name pill. Rows 1 to 3 hold start date, end date and study per week. Row
        // 4 is a fixed 16-unit gap with no child. Column 0 (Auto) holds the delete button, and
        // columns 1 and 2 share the remaining width between caption and value.
        Grid grid = new Grid
        {
            RowSpacing = 5,
            Padding = new Thickness(8, 4),
            Margin = new Thickness(0, 0, 0, 0),
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = new GridLength(16) }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            },
        };
        // The same light and dark pair is applied to the delete button's layout, so it matches the
        // row.
        grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));

        #region EventNameFrame
        Label eventNameLabel = new Label
        {
            Style = (Style)FindStaticResource("ListLabelText")
        };
        eventNameLabel.SetBinding(Label.TextProperty, "Tag");

        // The -24 left margin pulls the pill left past the grid's 8-unit horizontal padding.
        Frame eventNameFrame = new Frame
        {
            Style = (Style)FindStaticResource("ListLabelPill"),
            Margin = new Thickness(-24, 8, 12, 0),

            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,

                Children =
                {
                    eventNameLabel
                }
            }
        };
        Grid.SetRow(eventNameFrame, 0);
        // The pill spans columns 0 and 1, so column 2 of row 0 stays empty.
        Grid.SetColumnSpan(eventNameFrame, 2);
        Grid.SetColumn(eventNameFrame, 0);
        grid.Children.Add(eventNameFrame);
        #endregion

        #region EventDeleteButton
        Button eventDeleteButton = new Button
        {
            StyleId = "btn",
            Style = (Style)FindStaticResource("ListSideButton"),
            FontFamily = (string)FindStaticResource("FontAwesomeSolid"),
            Text = "\uF056"
        };
        eventDeleteButton.SetAppThemeColor(Button.TextColorProperty,
            (Color)FindStaticResource("ColorDangerLight"),
            (Color)FindStaticResource("ColorDangerDark"));
        // Binding CommandParameter to "." gives the handler the whole row item through the clicked
        // button.
        eventDeleteButton.Clicked += itemDeleteClick;
        eventDeleteButton.SetBinding(Button.CommandParameterProperty, ".");
        // Because the source is root, the path reads IsEditModeOn from root's BindingContext
        // rather than from the row item. The button therefore shows only while that value is true.
        eventDeleteButton.SetBinding(VisualElement.IsVisibleProperty,
            new Binding("BindingContext.IsEditModeOn", BindingMode.OneWay, source: root));

        StackLayout eventDeleteLayout = new StackLayout
        {
            Children =
            {
                eventDeleteButton
            }
        };
        Grid.SetColumn(eventDeleteLayout, 0);
        Grid.SetRow(eventDeleteLayout, 1);
        // Spanning rows 1 to 3 keeps the button beside all three detail lines.
        Grid.SetRowSpan(eventDeleteLayout, 3);
        // When this layout is hidden through IsDefault, the button inside it stays hidden even
        // with edit mode on.
        eventDeleteLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: inverter));
        eventDeleteLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
        grid.Children.Add(eventDeleteLayout);
        #endregion

        Label DateStartText = new Label
        {
            Text = "Date From:",
            FontFamily = (string)FindStaticResource("Gotham-Medium"),
            FontSize = 14
        };
        Grid.SetRow(DateStartText, 1);
        Grid.SetColumn(DateStartText, 1);
        // Both date rows use this IsDefault binding. The study-per-week row has no such binding,
        // so it stays visible for every item.
        DateStartText.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: inverter));
        // The FontFamily and FontSize set locally above take precedence over any matching setters
        // in this dynamic style.
        DateStartText.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        DateStartText.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(DateStartText);

        Label DateStartLabel = new Label
        {
            FontFamily = (string)FindStaticResource("Gotham-Light"),
            FontSize = 14,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetRow(DateStartLabel, 1);
        Grid.SetColumn(DateStartLabel, 2);
        DateStartLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: inverter));
        // The value arrives as a ready-made string from the item, so no format or converter is
        // applied here.
        DateStartLabel.SetBinding(Label.TextProperty, "StartDateStr");
        DateStartLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        DateStartLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(DateStartLabel);

        Label DateEndText = new Label
        {
            Text = "Date To:",
            FontFamily = (string)FindStaticResource("Gotham-Medium"),
            FontSize = 14
        };
        Grid.SetRow(DateEndText, 2);
        Grid.SetColumn(DateEndText, 1);
        DateEndText.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: inverter));
        DateEndText.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        DateEndText.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(DateEndText);

        Label EndDateLabel = new Label
        {
            FontFamily = (string)FindStaticResource("Gotham-Light"),
            FontSize = 14,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetRow(EndDateLabel, 2);
        Grid.SetColumn(EndDateLabel, 2);
        EndDateLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsDefault", converter: inverter));
        EndDateLabel.SetBinding(Label.TextProperty, "EndDateStr");
        EndDateLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        EndDateLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(EndDateLabel);

        Label StudyPerWeekText = new Label
        {
            Text = "Study per week:",
            FontFamily = (string)FindStaticResource("Gotham-Medium"),
            FontSize = 14
        };
        Grid.SetRow(StudyPerWeekText, 3);
        Grid.SetColumn(StudyPerWeekText, 1);
        StudyPerWeekText.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        StudyPerWeekText.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(StudyPerWeekText);

        Label HourStepLabel = new Label
        {
            FontFamily = (string)FindStaticResource("Gotham-Light"),
            FontSize = 14,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetRow(HourStepLabel, 3);
        Grid.SetColumn(HourStepLabel, 2);
        // Bound without a visibility condition, so it shows on both default and non-default items.
        HourStepLabel.SetBinding(Label.TextProperty, "StudyPerWeekStr");
        HourStepLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        HourStepLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(HourStepLabel);

        // The ViewCell supplies the cell wrapper around the grid. Returning it as object lets the
        // method serve as a template factory.
        return new ViewCell { View = grid };
    }

    #endregion
}
