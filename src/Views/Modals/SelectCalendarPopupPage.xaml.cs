/*
 * Shows the given calendars in a popup, and picking one broadcasts that calendar through
 * MessagingCenter under Events.SELECT_CALENDAR before removing the popup from the Mopups stack.
 */
using System;
using Mopups.Pages;
using Mopups.Services;
using StudyPlanner.ViewModels;
using Microsoft.Maui.Controls;
using Plugin.Maui.CalendarStore;
using System.Collections.Generic;

namespace StudyPlanner.Views.Modals;

public partial class SelectCalendarPopupPage : PopupPage
{
    private SelectCalendarViewModel viewModel;

    public SelectCalendarPopupPage(IEnumerable<Calendar> items)
    {
        InitializeComponent();
        BindingContext = viewModel = new SelectCalendarViewModel(items);
    }

    async void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
    {
        // A null or non-Calendar selection fails this pattern match, so nothing is sent and the
        // popup stays open.
        if (args.SelectedItem is not Calendar calendar)
            return;

        // announce the selected calendar, then close the popup
        MessagingCenter.Send(this, Events.SELECT_CALENDAR, calendar);
        await MopupService.Instance.PopAsync();
    }
}
