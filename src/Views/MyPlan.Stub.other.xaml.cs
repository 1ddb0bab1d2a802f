/*
 * Partial MyPlan page that loads its XAML layout and ignores item delete clicks.
 */
using CommunityToolkit.Maui.Alerts;
using StudyPlanner.Models;
using StudyPlanner.ViewModels;
using Plugin.LocalNotification;

namespace StudyPlanner.Views;

public partial class MyPlan : ContentPage
{
	public MyPlan()
	{
		InitializeComponent();
    }

    void itemDeleteClick(object sender, EventArgs e)
    {
    }
}
