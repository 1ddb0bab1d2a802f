// Stands in for Android starting the app: it does Android's part and no more. It creates the Application class
// (MainApplication), which builds the MauiApp and the App; runs MainActivity.OnCreate; shows the App's main page
// (OnStart, appearing); then prints what the first screen shows and exits.
using System.Collections;
using Android.Runtime;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using StudyPlanner;

var mainApplication = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
mainApplication.OnCreate();
var app = (Application)mainApplication.Application;

new MainActivity().PerformCreate(null);
app.SendStart();

// Let the pages' asynchronous loading (database reads) finish before reading the screen
await Task.Delay(1500);

Console.WriteLine($"Data folder: {FileSystem.AppDataDirectory}");
Console.WriteLine($"Theme: {app.RequestedTheme}");
var shown = Shown(app.MainPage);
Console.WriteLine($"Screen: {shown.GetType().Name}");
foreach (var modal in shown.Navigation.ModalStack)
{
    Console.WriteLine($"Modal: {Shown(modal).GetType().Name}");
}
foreach (var popup in Mopups.Services.MopupService.Instance.PopupStack)
{
    Console.WriteLine($"Popup: {popup.GetType().Name}");
}
foreach (var alert in Alerts.Shown)
{
    Console.WriteLine($"Alert: {alert.Title}: {alert.Message}");
}
Print(shown.BindingContext, "  ");

static Page Shown(Page page) => page switch
{
    FlyoutPage flyout => Shown(flyout.Detail),
    NavigationPage navigation => Shown(navigation.CurrentPage),
    _ => page
};

static void Print(object? model, string indent)
{
    if (model == null)
    {
        return;
    }
    foreach (var property in model.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0))
    {
        var value = property.GetValue(model);
        if (value is IEnumerable items && value is not string)
        {
            Console.WriteLine($"{indent}{property.Name}:");
            foreach (var item in items)
            {
                Console.WriteLine($"{indent}  {Describe(item)}");
                if (item is IEnumerable inner && item is not string)
                {
                    foreach (var child in inner)
                    {
                        Console.WriteLine($"{indent}    {Describe(child)}");
                    }
                }
            }
        }
        else if (value is null || value is string || value.GetType().IsPrimitive || value is DateTime)
        {
            Console.WriteLine($"{indent}{property.Name}: {value}");
        }
    }
}

// A list item as the screen shows it: its heading, or the subject and length of a session
static string Describe(object item)
{
    var type = item.GetType();
    var heading = type.GetProperty("Heading")?.GetValue(item);
    if (heading != null)
    {
        return $"{heading}";
    }
    var subject = type.GetProperty("Subject")?.GetValue(item);
    var name = subject?.GetType().GetProperty("Name")?.GetValue(subject) ?? subject;
    var length = type.GetProperty("StudyLengthStr")?.GetValue(item);
    return name != null ? $"{name} {length}" : $"{item}";
}
