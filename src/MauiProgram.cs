using Google.Android.Material.AppBar;
using Google.Android.Material.Navigation;
using Microsoft.Extensions.Logging;
using AndroidX.AppCompat.View.Menu;
using Microsoft.Maui.Platform;
using System.Runtime.CompilerServices;
using StudyPlanner.Services;
using StudyPlanner.Views;
using StudyPlanner.ViewModels;
using StudyPlanner.Platforms.Android;
using Plugin.LocalNotification;
using CommunityToolkit.Maui;
using Mopups.Hosting;
using System.Diagnostics.CodeAnalysis;
using Plugin.Maui.CalendarStore;
using StudyPlanner.ViewModels.GlobalBanner;

using Microsoft.Maui.Controls;
 

namespace StudyPlanner
{    
    /// <summary>
    /// Builds the MAUI app: it maps CustomViewCell to its handler, enables popups, local
    /// notifications and the community toolkit, and adds two fonts. It then registers services and
    /// view models in the dependency container, builds the app and hands the service provider to
    /// ServiceHelper, so code that is not created by the container can still resolve services.
    /// Every view model here is a singleton, so one instance and its state last for the whole run
    /// of the app. ISubjectImporter alone is scoped.
    /// </summary>
    public static class MauiProgram
    {
        public static MauiApp CreateMauiApp()
        {
            var builder = MauiApp.CreateBuilder()
                .UseMauiApp<App>()
                .ConfigureMauiHandlers(handlers =>
    {
        // Each CustomViewCell is drawn by CustomViewCellHandler on the platform.
        handlers.AddHandler<CustomViewCell, CustomViewCellHandler>();
    })
 .ConfigureMopups()                
                .UseLocalNotification()
                .UseMauiCommunityToolkit()
                .ConfigureFonts(fonts =>
                {
                    // The second argument is the alias that XAML and styles use as FontFamily; the
                    // first must name a font file bundled with the app.
                    fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                    fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                });

            // Registers the library's ready-made CalendarStore.Default instance, so every
            // ICalendarStore request gets that same object.
            builder.Services.AddSingleton<ICalendarStore>(CalendarStore.Default);

            builder.Services.AddSingleton<IFirebaseEventTracker, FirebaseEventTracker>();
            builder.Services.AddSingleton<Utils.ISystemSound, SystemSound>();
            // Each dependency injection scope gets its own SubjectImporter. This registration is
            // separate from the DependencyService one in MainActivity that GetIntResultCallback
            // reads, so the two lookups can return different instances.
            builder.Services.AddScoped<ISubjectImporter, SubjectImporter>();



            // Registered by concrete type, so consumers must ask for SQLiteDataStore itself and
            // not an interface.
            builder.Services.AddSingleton<SQLiteDataStore>();
            // As a singleton, the same instance and its property values come back every time this
            // view model is resolved.
            builder.Services.AddSingleton<HomepageViewModel>();            
            builder.Services.AddSingleton<CovidWarningViewModel>();
 
            builder.Services.AddSingleton<AboutViewModel>();
            builder.Services.AddSingleton<AddEditAvailabilityViewModel>();
            builder.Services.AddSingleton<AddEditSubjectViewModel>();
            builder.Services.AddSingleton<AddToPlanViewModel>();
            builder.Services.AddSingleton<BeginStudyPeriodViewModel>();
            builder.Services.AddSingleton<EditBeginStudyPeriodViewModel>();

            builder.Services.AddSingleton<ExportViewModel>();
            builder.Services.AddSingleton<HistoryItemViewModel>();
            builder.Services.AddSingleton<HistoryViewModel>();
            builder.Services.AddSingleton<ItemDetailViewModel>();
            builder.Services.AddSingleton<ItemsViewModel>();
            builder.Services.AddSingleton<MyPlanViewModel>();
            builder.Services.AddSingleton<MyProgressViewModel>();
            builder.Services.AddSingleton<OfflineWebViewViewModel>();
            builder.Services.AddSingleton<ResourceViewModel>();
            builder.Services.AddSingleton<SelectCalendarViewModel>();
            builder.Services.AddSingleton<Step1ViewModel>();
            builder.Services.AddSingleton<Step2ViewModel>();
            builder.Services.AddSingleton<Step3ViewModel>();



            // Build fixes the container, so every registration has to come before this call.
            var mauiApp = builder.Build();

            // Must run before any ServiceHelper.GetService call; until then Services is null and
            // GetService throws.
            ServiceHelper.Initialize(mauiApp.Services);


            return mauiApp;
        }
    }
}
