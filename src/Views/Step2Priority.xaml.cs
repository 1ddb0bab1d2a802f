using StudyPlanner.Models;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Popups;
using StudyPlanner.Views.Tasks;
using SQLite;

namespace StudyPlanner.Views;

public partial class Step2Priority : ContentPage
{
    public Step2Priority()
    {
        InitializeComponent();
        this.SetValue(global::Microsoft.Maui.Controls.NavigationPage.HasBackButtonProperty, false);
    }
}
