/*
 * Shows the study history page, bound to a HistoryViewModel that is loaded once in the constructor
 * and reloaded on each later appearance. The firstLoad flag keeps the first appearance from
 * loading the same data a second time. Picking a session opens its detail page modally.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using StudyPlanner.Models.Entities;
using StudyPlanner.ViewModels;

namespace StudyPlanner.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class History : ContentPage
    {
        //studying history page
        HistoryViewModel viewModel;
        /// <summary>
        /// Stays true until the first OnAppearing, because the constructor has already refreshed
        /// the data for that first display.
        /// </summary>
        private bool firstLoad = true;

        public History()
        {
            InitializeComponent();

            // The same instance is kept in the field so OnAppearing refreshes the object the
            // bindings actually use.
            BindingContext = viewModel = new HistoryViewModel();
            // Hides the back button but keeps the navigation bar visible.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetHasNavigationBar(this, true);

            //example study history to test with
            List<ExamSession> examHistory = new List<ExamSession>();
            examHistory.Add(new ExamSession()
            {
                SessionDate = DateTime.Today.AddDays(-11).ToString("s"),
                StudyLength = Constants.SessionLengthMins,
                SubjectId = 3
            });
            examHistory.Add(new ExamSession()
            {
                SessionDate = DateTime.Today.AddDays(-12).ToString("s"),
                StudyLength = Constants.SessionLengthMins,
                SubjectId = 3
            });
            examHistory.Add(new ExamSession()
            {
                SessionDate = DateTime.Today.AddDays(-13).ToString("s"),
                StudyLength = Constants.SessionLengthMins,
                SubjectId = 3
            });
            
            viewModel.Refresh();//reload data

        }

        /// <summary>
        /// Wraps the detail page in its own NavigationPage so the modal view gets a navigation bar.
        /// </summary>
        private void SessionSelected(object sender, SelectedItemChangedEventArgs args)
        {
            var selectedSession = (args.SelectedItem as ExamSession);

            //show history detail page
            Navigation.PushModalAsync(new NavigationPage(new HistoryItem(selectedSession)));
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (firstLoad)//not on first load
            {
                firstLoad = false;
            }
            else
            {
                // Every appearance after the first reloads, so the list is current when the page
                // shows again.
                viewModel.Refresh();//reload data                
            }
        }
    }
}
