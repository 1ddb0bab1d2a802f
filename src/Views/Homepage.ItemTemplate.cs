using CommunityToolkit.Maui.Core.Extensions;
using StudyPlanner.ViewModels;
using System;


#if ANDROID
using Android.Provider;
using View = Android.Views.View;
#endif


namespace StudyPlanner.Views;

public partial class Homepage : ContentPage
{

    public DataTemplate LoadDataTemplate()
    {
        return new DataTemplate(() =>
        {
            var viewCell = new ViewCell();
            var darkBackground = Color.FromArgb("#222222");

            var grid = new Grid
            {
                Padding = new Thickness(16, 12, 16, 8),
                Margin = new Thickness(0),
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(96))
                }
            };
            grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, darkBackground);

            var subjectName = new Label { FontAttributes = FontAttributes.Bold, FontSize = 16 };
            subjectName.SetBinding(Label.TextProperty, "Subject.Name");
            subjectName.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
            subjectName.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, darkBackground);
            grid.Add(subjectName, 0, 0);

            var headingGrid = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, -4, 0, 0)
            };
            headingGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, darkBackground);

            //Circle label text
            var headingLabel = new Label();
            headingLabel.SetBinding(VisualElement.StyleProperty, "Subject.HeadingTextStyle");
            headingLabel.SetBinding(Label.TextProperty, "Subject.Level");

            var headingStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.End
            };
            headingStack.Children.Add(headingLabel);

            //Circle label background
            var frame = new Frame { Content = headingStack };
            frame.SetBinding(VisualElement.StyleProperty, "Subject.HeadingStyle");

            headingGrid.Children.Add(frame);
            grid.Add(headingGrid, 1, 0);

            var detailsStack = new StackLayout();
            var detailsGrid = new Grid
            {
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, 0),
                RowSpacing = 8,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(80)),
                    new ColumnDefinition(GridLength.Star)
                }
            };

            var subjectNextExamLabel = new Label { Text = "Next Exam: " };
            subjectNextExamLabel.SetDynamicResource(VisualElement.StyleProperty, "ExamLabel");
            detailsGrid.Add(subjectNextExamLabel, 0, 0);

            var subjectNextExam = new Label();
            subjectNextExam.SetBinding(Label.TextProperty, "NextExam");
            detailsGrid.Add(subjectNextExam, 1, 0);

            var subjectProgress = new ProgressBar();
            subjectProgress.SetBinding(ProgressBar.ProgressProperty, "Progress");
            subjectProgress.Margin = new Thickness(0, 0, 0, 0);
            subjectProgress.SetBinding(VisualElement.StyleProperty, "ProgressBg");
            detailsGrid.Add(subjectProgress, 0, 1);
            Grid.SetColumnSpan(subjectProgress, 2);

            var footerGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(new GridLength(73)),
                    new ColumnDefinition(new GridLength(20))
                }
            };
            detailsGrid.Add(footerGrid, 0, 2);
            Grid.SetColumnSpan(footerGrid, 2);

            var subjectStudyLength = new Label();
            subjectStudyLength.SetBinding(Label.TextProperty, "StudyLengthStr");
            subjectStudyLength.SetDynamicResource(VisualElement.StyleProperty, "ExamDate");
            subjectStudyLength.LineHeight = 1;
            footerGrid.Add(subjectStudyLength, 0, 0);

            var openLabel = new Label
            {
                Text = "Start Timer",
                Margin = new Thickness(0, 0, 0, 0)
            };
            openLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
            openLabel.FontSize = 12;
            openLabel.SetValue(Label.FontFamilyProperty, GetResource("Gotham-Bold"));
            footerGrid.Add(openLabel, 1, 0);

            var openLabelIcon = new Label();
            openLabelIcon.SetValue(Label.FontFamilyProperty, GetResource("FontAwesomeSolid"));
            openLabelIcon.SetAppTheme(Label.TextColorProperty, GetResource("ColorActionLight"), GetResource("ColorActionDark"));
            openLabelIcon.Text = "\uF2F2";
            footerGrid.Add(openLabelIcon, 2, 0);

            detailsStack.Children.Add(detailsGrid);
            grid.Add(detailsStack, 0, 1);
            Grid.SetColumnSpan(detailsStack, 2);

            viewCell.View = grid;

            return viewCell;
        });
    }

    private object GetResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
            return value;

        return Application.Current?.Resources.TryGetValue(key, out value) == true ? value : null;
    }

}
