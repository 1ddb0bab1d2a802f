/*
 * Builds the MyProgress page from its XAML layout, then calls SetStorage.
 */
using CommunityToolkit.Maui.Core.Extensions;
using StudyPlanner.Models;
using StudyPlanner.Services;
using StudyPlanner.Utilities;

namespace StudyPlanner.Views;

public partial class MyProgress : ContentPage
{
    public MyProgress()
	{
		InitializeComponent();
        // Called after InitializeComponent, so XAML-defined elements already exist.
        SetStorage();
    }
}
