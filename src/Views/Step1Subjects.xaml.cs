/*
 * Builds the subject page's UI in code, binding controls to the binding context and wiring clicks
 * to handlers, with styles and colours looked up by GetStaticResource.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace StudyPlanner.Views;

public partial class Step1Subjects : ContentPage
{
    private void InitializeComponent()
    {
        NavigationPage.SetHasBackButton(this, false);
        this.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));

        var titleView = new Grid();

        var navbar = new Grid();
        navbar.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        navbar.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
        navbar.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(40)));
        navbar.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        navbar.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(40)));

        var title = new Label();
        title.SetBinding(Label.TextProperty, new Binding(path: "Title"));
        title.Style = GetStaticResource("NavbarHeading") as Style;
        title.SetValue(Grid.ColumnProperty, 0);
        navbar.Children.Add(title);

        var helpButton = new Button()
        {
            Text = "\uF059",
        };
        helpButton.SetValue(Grid.ColumnProperty, 1);
        helpButton.SetValue(Grid.RowProperty, 0);
        helpButton.Clicked += ShowHelp;
        helpButton.Style = GetStaticResource("NavBarButton") as Style;
        navbar.Children.Add(helpButton);

        var editButton = new Button()
        {
            Text = "\uF044",
        };
        editButton.SetValue(Grid.ColumnProperty, 2);
        editButton.SetValue(Grid.RowProperty, 0);
        editButton.SetBinding(Button.IsVisibleProperty, new Binding(path: "EditEnabled"));
        editButton.Clicked += EditClicked;
        editButton.Style = GetStaticResource("NavBarButton") as Style;
        editButton.SetValue(Microsoft.Maui.Controls.AutomationProperties.NameProperty, "Edit subjects");
        navbar.Children.Add(editButton);

        var nextButton = new Button()
        {
            Text = "\uF138",
            IsVisible = true,
        };
        nextButton.SetValue(Grid.ColumnProperty, 3);
        nextButton.SetValue(Grid.RowProperty, 0);
        nextButton.Style = GetStaticResource("NavBarButton") as Style;
        nextButton.SetValue(Microsoft.Maui.Controls.AutomationProperties.NameProperty, "Next Page");
        nextButton.Clicked += Next;
        navbar.Children.Add(nextButton);

        titleView.Children.Add(navbar);

        //navbar
        //if in edit mode we will show delete and save button 
        var edit = new Grid()
        {
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        edit.SetBinding(Button.IsVisibleProperty, new Binding(path: "IsEditModeOn"));
        edit.SetValue(Layout.PaddingProperty, new Thickness(0, 0, 0, 0));
        edit.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        edit.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        edit.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));

        var deleteButton = new Button()
        {
            Text = "\uF00D",
        };
        deleteButton.SetValue(Grid.ColumnProperty, 0);
        deleteButton.SetValue(Grid.RowProperty, 0);
        deleteButton.SetValue(Button.FontSizeProperty, 25d);
        deleteButton.Style = GetStaticResource("NavBarButton") as Style;
        deleteButton.Clicked += CancelClicked;
        edit.Children.Add(deleteButton);

        var saveButton = new Button()
        {
            Text = "\uF00C",
        };
        saveButton.SetValue(Grid.ColumnProperty, 1);
        saveButton.SetValue(Grid.RowProperty, 0);
        saveButton.SetValue(Button.FontSizeProperty, 22d);
        saveButton.Style = GetStaticResource("NavBarButton") as Style;
        saveButton.Clicked += SaveClicked;
        saveButton.SetValue(Microsoft.Maui.Controls.AutomationProperties.NameProperty, "tick icon");
        edit.Children.Add(saveButton);

        titleView.Children.Add(edit);

        this.SetValue(Microsoft.Maui.Controls.NavigationPage.TitleViewProperty, titleView);

        var rootContainer = new Grid()
        {
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        rootContainer.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));

        rootContainer.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        rootContainer.RowDefinitions.Add(new RowDefinition(GridLength.Star));

        #region Step Layout
        var stepLayout = new StackLayout()
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HeightRequest = 50
        };
        stepLayout.SetValue(Grid.RowProperty, 0);
        stepLayout.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, GetStaticResource("ColorLightGreyDark") as Color);

        var stepGrid = new Grid()
        {
            ColumnSpacing = 0,
            RowSpacing = 1,
            Padding = new Thickness(0, 0, 0, 1),
            RowDefinitions =
                  {
                      new RowDefinition { Height = new GridLength(50) }
                  },
            ColumnDefinitions =
                  {
                      new ColumnDefinition { Width = GridLength.Star },
                      new ColumnDefinition { Width = GridLength.Star },
                      new ColumnDefinition { Width = GridLength.Star }
                  }
        };

        var step1 = new AbsoluteLayout()
        {
            Style = GetStaticResource("StepLayout") as Style,
        };
        step1.SetValue(Grid.RowProperty, 0);
        step1.SetValue(Grid.ColumnProperty, 0);
        step1.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
        {
            step1.Children.Add(new BoxView
            {
                Style = GetStaticResource("Step1") as Style
            });

            var stepFrame1 = new Frame
            {
                Style = GetStaticResource("StepActive") as Style,
                Content = new Frame()
                {
                    Style = GetStaticResource("StepActiveInner") as Style,
                }
            };
            AbsoluteLayout.SetLayoutBounds(stepFrame1, new Rect(0.2, 0.5, 36, 36));
            step1.Children.Add(stepFrame1);

            var labelStep1 = new Label();
            labelStep1.SetDynamicResource(VisualElement.StyleProperty, "Step1FirstStep");
            AbsoluteLayout.SetLayoutBounds(labelStep1, new Rect(0.2, 0.525, 36, 36));
            step1.Children.Add(labelStep1);
        }
        stepGrid.Children.Add(step1);

        var step2 = new AbsoluteLayout()
        {
            Style = GetStaticResource("StepLayout") as Style,
        };
        step2.SetValue(Grid.RowProperty, 0);
        step2.SetValue(Grid.ColumnProperty, 1);
        step2.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
        {
            step2.Children.Add(new BoxView
            {
                Style = GetStaticResource("Step2") as Style
            });

            var stepFrame2 = new Frame
            {
                Style = GetStaticResource("StepInActive") as Style,
                Content = new Frame()
                {
                    Style = GetStaticResource("StepActiveInner") as Style,
                }
            };
            AbsoluteLayout.SetLayoutBounds(stepFrame2, new Rect(0.5, 0.5, 36, 36));
            step2.Children.Add(stepFrame2);

            var labelStep2 = new Label();
            labelStep2.SetDynamicResource(VisualElement.StyleProperty, "Step1MiddleStep");
            AbsoluteLayout.SetLayoutBounds(labelStep2, new Rect(0.5, 0.525, 36, 36));
            step2.Children.Add(labelStep2);
        }
        stepGrid.Children.Add(step2);

        var step3 = new AbsoluteLayout()
        {
            Style = GetStaticResource("StepLayout") as Style,
        };
        step3.SetValue(Grid.RowProperty, 0);
        step3.SetValue(Grid.ColumnProperty, 2);
        step3.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
        {
            step3.Children.Add(new BoxView
            {
                Style = GetStaticResource("Step3") as Style
            });

            var stepFrame3 = new Frame
            {
                Style = GetStaticResource("StepInActive") as Style,
                Content = new Frame()
                {
                    Style = GetStaticResource("StepActiveInner") as Style
                }
            };
            AbsoluteLayout.SetLayoutBounds(stepFrame3, new Rect(0.8, 0.5, 36, 36));
            step3.Children.Add(stepFrame3);

            var labelStep3 = new Label();
            labelStep3.SetDynamicResource(VisualElement.StyleProperty, "Step1FinalStep");
            AbsoluteLayout.SetLayoutBounds(labelStep3, new Rect(0.8, 0.525, 36, 36));
            step3.Children.Add(labelStep3);
        }
        stepGrid.Children.Add(step3);
        stepLayout.Children.Add(stepGrid);
        rootContainer.Children.Add(stepLayout);
        #endregion

        var subjectGrid = new Grid();
        subjectGrid.SetValue(Grid.RowProperty, 1);
        subjectGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
        subjectGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
        root = subjectGrid;

        var subjects = new ListView()
        {
            HasUnevenRows = true,
            StyleId = "SubjectsView",
        };
        subjects.SetValue(Grid.RowProperty, 0);
        subjects.SetBinding(ListView.ItemsSourceProperty, new Binding(path: "Subjects"));
        subjects.SetValue(ListView.SeparatorVisibilityProperty, SeparatorVisibility.None);
        subjects.SetValue(View.VerticalOptionsProperty, LayoutOptions.FillAndExpand);
        subjects.ItemSelected += ItemSelected;
        subjects.SetValue(VisualElement.BackgroundColorProperty, Colors.Transparent);

        subjects.GroupHeaderTemplate = new DataTemplate(LoadGroupHeaderTemplate);

        subjects.ItemTemplate = new DataTemplate(LoadSubjectTemplate);
        subjectGrid.Children.Add(subjects);
        SubjectsView = subjects;

        var warningGrid = new Grid();
        warningGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));
        warningGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding(path: "HasNoSubjects"));
        warningGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));

        var warningStack = new StackLayout()
        {
            Style = GetStaticResource("WarningStack") as Style
        };
        warningStack.SetValue(Grid.RowProperty, 0);
        {
            var warningIcon = new Label
            {
                Text = "\uF05A",
            };
            warningIcon.SetAppThemeColor(Label.TextColorProperty, GetStaticResource("ColorLightGreyLight") as Color, GetStaticResource("ColorLightGreyDark") as Color);
            warningIcon.Style = GetStaticResource("WarningIcon") as Style;
            warningStack.Children.Add(warningIcon);

            var warningTitleLabel = new Label();
            warningTitleLabel.SetBinding(Label.TextProperty, new Binding(path: "WarningTitle"));
            warningTitleLabel.Style = GetStaticResource("WarningTitle") as Style;
            warningStack.Children.Add(warningTitleLabel);

            var warningContentLabel = new Label();
            warningContentLabel.SetBinding(Label.TextProperty, new Binding(path: "WarningContent"));
            warningContentLabel.Style = GetStaticResource("WarningContent") as Style;
            warningStack.Children.Add(warningContentLabel);
        }
        warningGrid.Children.Add(warningStack);
        subjectGrid.Children.Add(warningGrid);

        var continueButton = new Button
        {
            Margin = new Thickness(0, 0, 0, 15),
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.EndAndExpand,
        };
        continueButton.SetBinding(Button.IsVisibleProperty, new Binding(path: "ShowContinue"));
        continueButton.Style = GetStaticResource("Button") as Style;
        continueButton.Text = "Begin Study Plan";
        continueButton.Clicked += GoToStudyPlan;
        subjectGrid.Children.Add(continueButton);

        var fabButton = new Button();
        fabButton.Style = GetStaticResource("ButtonAdd") as Style;
        fabButton.Clicked += fabClick;
        fabButton.SetValue(Microsoft.Maui.Controls.AutomationProperties.NameProperty, "Add subject");
        subjectGrid.Children.Add(fabButton);

        //loadingOverlay
        var overlay = new StackLayout()
        {
            IsVisible = false,
        };
        loadingOverlay = overlay;

        var loadGrid = new Grid()
        {
            Padding = new Thickness(30),
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.CenterAndExpand
        };
        loadGrid.SetAppThemeColor(VisualElement.BackgroundColorProperty, GetStaticResource("ColorLightGreyLight") as Color, GetStaticResource("ColorLightGreyDark") as Color);
        loadGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        loadGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
        {
            var activityIndicator = new ActivityIndicator();
            activityIndicator.SetValue(Grid.ColumnProperty, 0);
            activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsUpdating");

            loadGrid.Children.Add(activityIndicator);
            var alertText = new Label()
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            alertText.SetValue(Grid.ColumnProperty, 1);
            alertText.SetValue(Label.FontFamilyProperty, GetStaticResource("Gotham-Medium"));
            alertText.SetValue(Label.FontSizeProperty, 16d);
            {
                alertText.SetValue(Label.TextProperty, "Checking for updates");

                loadGrid.Children.Add(alertText);
            }
        }
        overlay.Children.Add(loadGrid);

        subjectGrid.Children.Add(overlay);

        rootContainer.Children.Add(subjectGrid);

        this.Content = rootContainer;
    }

    private object GetStaticResource(string key)
    {
        // Page resources take priority over application resources, and a key found in neither
        // yields null.
        if (Resources != null && Resources.TryGetValue(key, out var value))
            return value;
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            return value;
        return null;
    }
}
