/*
 * Builds in code the visual tree for one progress entry in a list: a subject pill above a grid of
 * study-time captions, their values and a progress bar. The displayed values come from bindings to
 * Subject, TimeStudiedStr, TimeRemainingStr and Progression on the cell's binding context. Styles,
 * fonts and action colours are looked up by key in the application resources through
 * GetStaticResource, and CreateDetailLabel gives the four detail labels a shared look.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace StudyPlanner.Views;

public partial class MyProgress : ContentPage
{
    private sealed partial class ProgressItemTemplate
    {
        /// <summary>
        /// Each call builds new controls, so cells never share views; the outer StackLayout is
        /// returned typed as object.
        /// </summary>
        internal object LoadDataTemplate()
        {
            var cellStack = new StackLayout();
            // White in the light theme and #222222 in the dark one; both grids repeat the same
            // pair so they match the cell.
            cellStack.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));

            var headerGrid = new Grid();
            headerGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
            headerGrid.Padding = new Thickness(0);
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var subjectFrame = new Frame();
            subjectFrame.SetValue(VisualElement.StyleProperty, GetStaticResource("ListLabelPill"));
            // The negative left margin pulls the pill 16 units left of the header grid's start.
            subjectFrame.Margin = new Thickness(-16, 16, 12, 16);

            var subjectStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };

            var subjectLabel = new Label();
            subjectLabel.SetValue(VisualElement.StyleProperty, GetStaticResource("ListLabelText"));
            subjectLabel.SetBinding(Label.TextProperty, "Subject");

            subjectStack.Children.Add(subjectLabel);
            subjectFrame.Content = subjectStack;
            headerGrid.Children.Add(subjectFrame);
            cellStack.Children.Add(headerGrid);

            // Rows 0 and 1 hold the two time lines and row 2 the bar; column 0 sizes to its
            // caption, and the star column takes the remaining width for the values.
            var borderGrid = new Grid
            {
                Padding = new Thickness(16, 4),
                Margin = new Thickness(0, 0, 0, 12)
            };
            borderGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
            borderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            borderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            borderGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            borderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            borderGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var timeStudiedLabel = CreateDetailLabel(0, 0, "Gotham-Medium");
            timeStudiedLabel.Text = "Time Studied";
            timeStudiedLabel.Margin = new Thickness(0, 0, 0, 8);
            borderGrid.Children.Add(timeStudiedLabel);

            // Placed at row 0, column 1, beside the caption at row 0, column 0.
            var timeStudiedValueLabel = CreateDetailLabel(0, 1, "Gotham-Light");
            timeStudiedValueLabel.SetBinding(Label.TextProperty, "TimeStudiedStr");
            // EndAndExpand pushes the value text to the right edge of the star column.
            timeStudiedValueLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            borderGrid.Children.Add(timeStudiedValueLabel);

            var timeRemainingLabel = CreateDetailLabel(1, 0, "Gotham-Medium");
            timeRemainingLabel.Text = "Time Remaining";
            timeRemainingLabel.Margin = new Thickness(0, 0, 0, 8);
            borderGrid.Children.Add(timeRemainingLabel);

            var timeRemainingValueLabel = CreateDetailLabel(1, 1, "Gotham-Light");
            timeRemainingValueLabel.SetBinding(Label.TextProperty, "TimeRemainingStr");
            timeRemainingValueLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
            borderGrid.Children.Add(timeRemainingValueLabel);

            var progressBar = new ProgressBar();
            Grid.SetRow(progressBar, 2);
            Grid.SetColumn(progressBar, 0);
            // Spanning both columns lets the bar run under caption and value alike.
            Grid.SetColumnSpan(progressBar, 2);
            // ProgressBar works on fractions from 0 to 1, so a Progression of 0.25 fills a quarter
            // of the bar.
            progressBar.SetBinding(ProgressBar.ProgressProperty, "Progression");
            progressBar.Margin = new Thickness(0, -3, 0, 0);
            progressBar.SetAppTheme(ProgressBar.ProgressColorProperty, GetStaticResource("ColorActionLight"), GetStaticResource("ColorActionDark"));
            borderGrid.Children.Add(progressBar);

            cellStack.Children.Add(borderGrid);
            return cellStack;
        }

        /// <summary>
        /// The style is attached as a dynamic resource, while the text colour, font family and size
        /// are set directly on the label.
        /// </summary>
        private static Label CreateDetailLabel(int row, int column, string fontKey)
        {
            var label = new Label();
            Grid.SetRow(label, row);
            Grid.SetColumn(label, column);
            label.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
            label.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
            // fontKey names a resource entry, not a font family; if the key is missing, null is
            // set as the family.
            label.SetValue(Label.FontFamilyProperty, GetStaticResource(fontKey));
            label.FontSize = 16;
            return label;
        }

        /// <summary>
        /// Returns null when there is no current Application or the key is absent, and callers pass
        /// that null on unchanged.
        /// </summary>
        private static object GetStaticResource(string key)
        {
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var value))
            {
                return value;
            }
            return null;
        }
    }
}
