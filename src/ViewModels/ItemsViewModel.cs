/*
 * Exposes an observable Items collection for a list page titled Browse. It also exposes a
 * LoadItemsCommand whose async lambda awaits ExecuteLoadItemsCommand.
 */
using System;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using StudyPlanner.Models;
using StudyPlanner.Views;
using Microsoft.Maui.Controls;

namespace StudyPlanner.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        public ObservableCollection<Item> Items { get; set; }
        public Command LoadItemsCommand { get; set; }

        public ItemsViewModel()
        {
            Title = "Browse";
            Items = new ObservableCollection<Item>();
            
            LoadItemsCommand = new Command(async () => await ExecuteLoadItemsCommand());

           
        }

        async Task ExecuteLoadItemsCommand()
        {
            
        }
    }
}
