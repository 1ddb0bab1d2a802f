// Stands in for Mopups: popup pages shown over the app on a popup stack of their own.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Hosting;
using Mopups.Pages;

namespace Mopups.Hosting
{
    public static class AppHostBuilderExtensions
    {
        // On the device this hooks the popup platform into the app's lifecycle; here the popup stack needs nothing.
        public static MauiAppBuilder ConfigureMopups(this MauiAppBuilder builder)
        {
            return builder;
        }
    }
}

namespace Mopups.Interfaces
{
    public interface IPopupNavigation
    {
        IReadOnlyList<PopupPage> PopupStack { get; }
        Task PushAsync(PopupPage page, bool animate = true);
        Task PopAsync(bool animate = true);
    }
}

namespace Mopups.Services
{
    public static class MopupService
    {
        public static Mopups.Interfaces.IPopupNavigation Instance { get; private set; } = new PopupNavigation();

        // Stand-in hook: a new device has no popups shown.
        public static void Reset() => Instance = new PopupNavigation();
    }

    sealed class PopupNavigation : Mopups.Interfaces.IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => stack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            stack.Add(page);
            page.SendAppearing();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (stack.Count == 0)
            {
                throw new InvalidOperationException("PopupStack is empty");
            }
            var page = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            page.SendDisappearing();
            return Task.CompletedTask;
        }
    }
}

namespace Mopups.Pages
{
    public class PopupPage : ContentPage
    {
    }
}
