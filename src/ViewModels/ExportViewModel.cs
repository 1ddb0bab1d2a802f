/*
 * Supplies the fixed list of export menu entries: emailing the plan, emailing progress, and adding
 * exams to the device calendar. Each entry carries an id constant from ExportMenuItem that
 * identifies its action, along with a title, a description and an icon character. The list is
 * built once in the constructor and published through Items with change notification.
 */
using CommunityToolkit.Maui.Views;

using StudyPlanner.Models;
using StudyPlanner.ViewModels;
using StudyPlanner.Views;

using System;
using System.Collections.Generic;

namespace StudyPlanner.ViewModels
{
    public class ExportViewModel : BaseViewModel
    {
        public List<ExportMenuItem> items;
        public List<ExportMenuItem> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public ExportViewModel()
        {
            Items = new List<ExportMenuItem>
            {
                new ExportMenuItem() { id = ExportMenuItem.exportHtml, Title ="Export My Plan by Email", Icon="\uf0e0", Description = "Generate your plan as a HTML attachment and send by email"},
                new ExportMenuItem() { id = ExportMenuItem.exportHtmlProgress, Title = "Export My Progress by Email", Icon = "\uf0e0", Description = "Generate progress exams as a HTML attachment and send by email" },
                new ExportMenuItem() { id = ExportMenuItem.exportToCalendar, Title ="Export to Calendar", Icon="\uf073", Description = "Add your exams to your calendar on your device"},
            };
        }

    }
}
