/*
 * Builds in code the data template for one progress list item: a theme-colored stack holding a
 * subject pill header and a grid with "Time Studied" and "Time Remaining" caption/value rows above
 * a progress bar. Values are bound by name (Subject, TimeStudiedStr, TimeRemainingStr,
 * Progression) to whatever object the list assigns as each item's binding context. Styles, fonts
 * and progress colors are fetched through FindResource, which checks the page's resources first
 * and then the application's, so a key defined in both resolves to the page's copy.
 */
using System;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.PlatformConfiguration;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProgress : ContentPage
    {
        /// <summary>
        /// Every call returns a new DataTemplate; the views are built by the lambda, not here, so
        /// nothing is created until a list asks for an item.
        /// </summary>
        private DataTemplate CreateProgressItemTemplate()
        {
            // The lambda runs once per realized item, so each item gets its own views and bindings
            // rather than sharing one tree.
            return new DataTemplate(() =>
            {
                var itemLayout = new StackLayout();
                // SetAppThemeColor picks the first color in light theme and the second in dark,
                // and switches when the system theme changes.
                itemLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));

                // Subject header
                var headerGrid = new Grid();
                headerGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
                headerGrid.Padding = new Thickness(0);
                // One auto-sized column and row make the header grid shrink to the pill's size
                // instead of stretching it across the item.
                headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                headerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var subjectFrame = new Frame();
                // FindResource is looked up once when the item is built; if the key exists in
                // neither dictionary the style is set to null.
                subjectFrame.SetValue(VisualElement.StyleProperty, FindResource("ListLabelPill"));
                // The negative left margin moves the pill 16 units left of the grid's edge.
                subjectFrame.Margin = new Thickness(-16, 16, 12, 16);

                var subjectStack = new StackLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };

                var subjectLabel = new Label();
                subjectLabel.SetValue(VisualElement.StyleProperty, FindResource("ListLabelText"));
                // The path is resolved against the item's binding context, so the label follows
                // that item's Subject.
                subjectLabel.SetBinding(Label.TextProperty, "Subject");
                subjectStack.Children.Add(subjectLabel);

                subjectFrame.Content = subjectStack;
                headerGrid.Children.Add(subjectFrame);
                itemLayout.Children.Add(headerGrid);

                // Progress details
                var detailsGrid = new Grid
                {
                    Padding = new Thickness(16, 4),
                    Margin = new Thickness(0, 0, 0, 12)
                };
                // Three auto rows hold, in order, time studied, time remaining and the progress
                // bar.
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                // Column 0 fits the captions; the star column takes the remaining width, so values
                // sit right of the widest caption.
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

                var timeStudiedCaption = new Label { Text = "Time Studied" };
                Grid.SetRow(timeStudiedCaption, 0);
                Grid.SetColumn(timeStudiedCaption, 0);
                // Unlike FindResource, a dynamic resource reference is re-applied if the
                // ListItemTextStyle entry is replaced later.
                timeStudiedCaption.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                timeStudiedCaption.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
                timeStudiedCaption.SetValue(Label.FontFamilyProperty, FindResource("Gotham-Medium"));
                timeStudiedCaption.FontSize = 16;
                timeStudiedCaption.Margin = new Thickness(0, 0, 0, 8);
                detailsGrid.Children.Add(timeStudiedCaption);

                var timeStudiedValue = new Label();
                Grid.SetRow(timeStudiedValue, 0);
                Grid.SetColumn(timeStudiedValue, 1);
                timeStudiedValue.SetBinding(Label.TextProperty, "TimeStudiedStr");
                timeStudiedValue.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                timeStudiedValue.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
                timeStudiedValue.SetValue(Label.FontFamilyProperty, FindResource("Gotham-Light"));
                timeStudiedValue.FontSize = 16;
                // EndAndExpand pushes the value to the right edge of the star column.
                timeStudiedValue.HorizontalOptions = LayoutOptions.EndAndExpand;
                detailsGrid.Children.Add(timeStudiedValue);

                var timeRemainingCaption = new Label { Text = "Time Remaining" };
                Grid.SetRow(timeRemainingCaption, 1);
                Grid.SetColumn(timeRemainingCaption, 0);
                timeRemainingCaption.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                timeRemainingCaption.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
                timeRemainingCaption.SetValue(Label.FontFamilyProperty, FindResource("Gotham-Medium"));
                timeRemainingCaption.FontSize = 16;
                timeRemainingCaption.Margin = new Thickness(0, 0, 0, 8);
                detailsGrid.Children.Add(timeRemainingCaption);

                var timeRemainingValue = new Label();
                Grid.SetRow(timeRemainingValue, 1);
                Grid.SetColumn(timeRemainingValue, 1);
                timeRemainingValue.SetBinding(Label.TextProperty, "TimeRemainingStr");
                timeRemainingValue.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
                timeRemainingValue.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
                timeRemainingValue.SetValue(Label.FontFamilyProperty, FindResource("Gotham-Light"));
                timeRemainingValue.FontSize = 16;
                timeRemainingValue.HorizontalOptions = LayoutOptions.EndAndExpand;
                detailsGrid.Children.Add(timeRemainingValue);

                var progressBar = new ProgressBar();
                Grid.SetRow(progressBar, 2);
                Grid.SetColumn(progressBar, 0);
                // Spanning both columns lets the bar run under captions and values alike.
                Grid.SetColumnSpan(progressBar, 2);
                // ProgressBar shows a value from 0 to 1, so a Progression of 0.25 fills a quarter
                // of the bar.
                progressBar.SetBinding(ProgressBar.ProgressProperty, "Progression");
                // The negative top margin pulls the bar 3 units up toward the row above.
                progressBar.Margin = new Thickness(0, -3, 0, 0);
                // SetAppTheme takes the light and dark colors as plain resource objects, each null
                // if its key is not found.
                progressBar.SetAppTheme(ProgressBar.ProgressColorProperty, FindResource("ColorActionLight"), FindResource("ColorActionDark"));
                detailsGrid.Children.Add(progressBar);

                itemLayout.Children.Add(detailsGrid);
                return itemLayout;
            });
        }

        /// <summary>
        /// Looks up a key in the page's own resources, then in the application's, and returns null
        /// instead of throwing when neither has it.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources.TryGetValue(key, out var value))
                return value;
            // The null check covers building the template while no application instance is set.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            return null;
        }
    }
}
