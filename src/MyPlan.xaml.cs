namespace StudyPlanner.Views;

public partial class MyPlan : ContentPage
{
}
