/*
 * Common base for the view models, adding Title and IsBusy properties that raise change
 * notifications through SetProperty, and a DataStore property that is fetched from ServiceHelper
 * each time it is read.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace StudyPlanner.ViewModels
{
    public class BaseViewModel : Bindable
    {
        public Services.SQLiteDataStore DataStore => ServiceHelper.GetService<Services.SQLiteDataStore>();

        bool isBusy = false;
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }
    }
}
