/*
 * Supplies the About page's title and a command that, when run, opens a fixed web page in the
 * system browser.
 */
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Views;

using System;
using System.Windows.Input;

namespace StudyPlanner.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public AboutViewModel()
        {
            Title = "About";
            OpenWebCommand = new Command(async () => await Browser.OpenAsync("https://dotnet.microsoft.com/en-us/apps/maui"));
        }

        public ICommand OpenWebCommand { get; }
    }
}
