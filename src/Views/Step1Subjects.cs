/*
 * Lets the user manage the subjects a study plan is built from. The list reloads through
 * viewModel.Refresh on each appearance, after cancel and save, and whenever an importer broadcasts
 * IMPORT_COMPLETED. Deletion happens in two phases. In edit mode a tapped subject leaves the
 * visible list and joins deleteList. Only SaveClicked removes the staged subjects from the data
 * store, while CancelClicked drops them and reloads. The cell templates are built in code, and the
 * delete icon in each cell binds to the page's edit-mode flag.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Mopups.Services;
using StudyPlanner.Models;
using StudyPlanner.Models.Entities;
using StudyPlanner.Services;
using StudyPlanner.Utils;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Modals;

namespace StudyPlanner.Views;

public partial class Step1Subjects : ContentPage
{
    /// <summary>
    /// Each label is both an action-sheet button and the value fabClick compares the result with,
    /// so one edit changes both.
    /// </summary>
    private const string ImportAction = "Import from MyExams";
    private const string ManualAction = "Add manually";

    /// <summary>
    /// root is the binding source through which each subject cell's delete icon reads the page's
    /// view model.
    /// </summary>
    private Grid root;
    private ListView SubjectsView;
    private StackLayout loadingOverlay;

    private MainPage RootPage { get => Application.Current.MainPage as MainPage; }
    Step1ViewModel viewModel;
    /// <summary>
    /// Subjects staged for deletion in edit mode. EditClicked and CancelClicked empty it, while
    /// SaveClicked reads it and leaves it filled.
    /// </summary>
    HashSet<Subject> deleteList = new();
    PlanGenerater planGenerater = new PlanGenerater();

    public Step1Subjects()
    {
        InitializeComponent();
        BindingContext = viewModel = new Step1ViewModel();
        // The success flag is not read: any completed import, successful or not, reloads the list.
        MessagingCenter.Subscribe<BaseSubjectImporter, bool>(this, Events.IMPORT_COMPLETED, async (importer, success) => await viewModel.Refresh(this));
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        MessagingCenter.Send<Step1Subjects>(this, Events.AUTODETECT_MY_EXAMS_ON_SUBJECT_PAGE);
        await viewModel.Refresh(this);
        // STEP1_HELP defaults to true, so help shows on the first appearance; showHelp stores
        // false, so later appearances skip it.
        if (Preferences.Get(Constants.STEP1_HELP, true))
        {
            await showHelp();
        }
    }

    private async void ShowHelp(object sender, EventArgs e)
    {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_HELP_ON_SUBJECTS_PAGE);
        await showHelp();
    }

    private async Task showHelp()
    {
        // The flag is stored before the alert is awaited, so help counts as seen even if the alert
        // is never dismissed.
        Preferences.Set(Constants.STEP1_HELP, false);
        await DisplayAlert("Subjects", "Add the subjects you are studying for with the + button: import them with their exam dates from the MyExams app, or add them manually. Tap a subject to edit it.", "Ok");
    }

    private void EditClicked(object sender, EventArgs e)
    {
        deleteList.Clear();
        viewModel.IsEditModeOn = true;
    }

    private async void Next(object sender, EventArgs e)
    {
        ServiceHelper.GetService<IFirebaseEventTracker>().SendEvent(FirebaseEvents.OPENED_PRIORITIES_PAGE_FROM_WIZARD);
        await RootPage.NavigateFromMenu((int)MenuItemType.Priority);
    }

    private async void CancelClicked(object sender, EventArgs e)
    {
        viewModel.IsEditModeOn = false;
        deleteList.Clear();
        // Subjects tapped in edit mode only left the in-memory list, so this refresh brings them
        // back; the data store was never changed.
        await viewModel.Refresh(this);
    }

    // Deletes the subjects selected in edit mode, with their exams and study sessions
    private async void SaveClicked(object sender, EventArgs e)
    {
        viewModel.IsEditModeOn = false;
        // Each staged subject's Id.Value is boxed to object for the key list; nothing is deleted
        // from the store before this call.
        await viewModel.DataStore.DeleteAll<Subject>(deleteList.Select(subject => (object)subject.Id.Value).ToList());
        await viewModel.Refresh(this);
    }

    // A subject is edited, or in edit mode selected for deletion
    private async void ItemSelected(object sender, SelectedItemChangedEventArgs args)
    {
        var subject = args.SelectedItem as Subject;
        // Clearing SelectedItem below raises this handler again with null, which returns here.
        if (subject == null)
        {
            return;
        }

        SubjectsView.SelectedItem = null;
        if (viewModel.IsEditModeOn)
        {
            // In edit mode a tap only stages the subject: it joins deleteList and leaves the
            // visible collection until SaveClicked.
            deleteList.Add(subject);
            viewModel.Subjects.Remove(subject);
            return;
        }

        await Navigation.PushModalAsync(new NavigationPage(new AddEditSubject(subject)));
    }

    private async void GoToStudyPlan(object sender, EventArgs e)
    {
        try
        {
            await planGenerater.RegeneratePlan();
        }
        catch (Exception ex)
        {
            // Any exception from plan generation is shown by its message and navigation is
            // skipped, so the user stays on this page.
            await DisplayAlert("Error", ex.Message, "Ok");
            return;
        }

        await RootPage.NavigateFromMenu((int)MenuItemType.MyPlan);
    }

    // Subjects are imported from the MyExams app, or added manually
    private async void fabClick(object sender, EventArgs e)
    {
        var action = await DisplayActionSheet("Add Subjects", "Cancel", null, ImportAction, ManualAction);
        // Dismissing the sheet or choosing Cancel matches neither label, so nothing happens.
        if (action == ImportAction)
        {
            var importer = ServiceHelper.GetService<ISubjectImporter>();
            if (importer.IsMyExamsInstalledAndReady())
            {
                // The import is not awaited; the list reloads later through the IMPORT_COMPLETED
                // subscription made in the constructor.
                importer.ImportFromMyExams();
            }
            else
            {
                await MopupService.Instance.PushAsync(new FirstInstanceModal());
            }
        }
        else if (action == ManualAction)
        {
            await Navigation.PushModalAsync(new NavigationPage(new AddEditSubject()));
        }
    }

    /// <summary>
    /// Builds the group header cell: a pill showing the group's Heading, moved 16 units left by its
    /// margin, on a background that is white in the light theme and #222222 in the dark one.
    /// </summary>
    private object LoadGroupHeaderTemplate()
    {
        var grid = new Grid
        {
            Padding = new Thickness(0),
            RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
            ColumnDefinitions = { new ColumnDefinition { Width = GridLength.Auto } }
        };
        grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));

        var headingLabel = new Label
        {
            Style = GetStaticResource("ListLabelText") as Style
        };
        headingLabel.SetBinding(Label.TextProperty, "Heading");

        grid.Children.Add(new Frame
        {
            Style = GetStaticResource("ListLabelPill") as Style,
            Margin = new Thickness(-16, 16, 12, 16),
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { headingLabel }
            }
        });

        return new ViewCell { View = grid };
    }

    /// <summary>
    /// Builds the subject cell as a grid of 4 rows and 3 columns. The name pill spans columns 0 and
    /// 1 of row 0. Rows 1 and 2 hold the delete icon in column 0 and caption-value pairs in columns
    /// 1 and 2. Row 3 is a fixed 16-unit gap.
    /// </summary>
    private object LoadSubjectTemplate()
    {
        var grid = new Grid
        {
            RowSpacing = 5,
            Padding = new Thickness(8, 4),
            RowDefinitions =
            {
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
            }
        };
        grid.SetAppThemeColor(VisualElement.BackgroundColorProperty, Colors.White, Color.FromArgb("#222222"));

        var nameLabel = new Label
        {
            Style = GetStaticResource("ListLabelText") as Style
        };
        nameLabel.SetBinding(Label.TextProperty, "Name");

        var nameFrame = new Frame
        {
            Style = GetStaticResource("ListLabelPill") as Style,
            Margin = new Thickness(-24, 8, 12, 0),
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Children = { nameLabel }
            }
        };
        Grid.SetRow(nameFrame, 0);
        Grid.SetColumn(nameFrame, 0);
        Grid.SetColumnSpan(nameFrame, 2);
        grid.Children.Add(nameFrame);

        // Shown in edit mode: selecting the subject then removes it
        var deleteIcon = new Label
        {
            Text = "\uF056",
            FontFamily = GetStaticResource("FontAwesomeSolid") as string,
            VerticalOptions = LayoutOptions.CenterAndExpand
        };
        deleteIcon.SetAppThemeColor(Label.TextColorProperty, GetStaticResource("ColorDangerLight") as Color, GetStaticResource("ColorDangerDark") as Color);
        // The source is root, not the cell, because the cell's BindingContext is the Subject; the
        // path reads IsEditModeOn from the page's view model.
        deleteIcon.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsEditModeOn", BindingMode.OneWay, source: root));
        Grid.SetRow(deleteIcon, 1);
        Grid.SetColumn(deleteIcon, 0);
        Grid.SetRowSpan(deleteIcon, 2);
        grid.Children.Add(deleteIcon);

        AddDetail(grid, 1, "Next Exam:", "GetNextExamDateStr");
        AddDetail(grid, 2, "Session Length:", "PreferredSessionLengthStr");

        return new ViewCell { View = grid };
    }

    /// <summary>
    /// Adds a caption in column 1 and a value bound to path in column 2 of the given row. The font
    /// family and size set on each label override matching setters in ListItemTextStyle.
    /// </summary>
    private void AddDetail(Grid grid, int row, string text, string path)
    {
        var textLabel = new Label
        {
            Text = text,
            FontFamily = GetStaticResource("Gotham-Medium") as string,
            FontSize = 14
        };
        Grid.SetRow(textLabel, row);
        Grid.SetColumn(textLabel, 1);
        textLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        textLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(textLabel);

        var valueLabel = new Label
        {
            FontFamily = GetStaticResource("Gotham-Light") as string,
            FontSize = 14,
            HorizontalOptions = LayoutOptions.EndAndExpand
        };
        Grid.SetRow(valueLabel, row);
        Grid.SetColumn(valueLabel, 2);
        valueLabel.SetBinding(Label.TextProperty, path);
        valueLabel.SetDynamicResource(VisualElement.StyleProperty, "ListItemTextStyle");
        valueLabel.SetAppThemeColor(Label.TextColorProperty, Colors.Black, Colors.White);
        grid.Children.Add(valueLabel);
    }
}
