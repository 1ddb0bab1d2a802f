/*
 * Creates the page and builds its XAML-declared controls through InitializeComponent when
 * constructed.
 */
using StudyPlanner.Models;
using StudyPlanner.Utils;
using StudyPlanner.Utils.IO;
using StudyPlanner.ViewModels;
using StudyPlanner.Views.Popups;

namespace StudyPlanner.Views;

public partial class MyPlan : ContentPage
{
    public MyPlan()
    {
        InitializeComponent();
    }
}
