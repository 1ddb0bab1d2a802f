// Stands in for Microsoft.Maui.Hosting and Microsoft.Maui.Controls.Hosting: the app builder over
// Microsoft.Extensions.DependencyInjection.
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Hosting;

namespace Microsoft.Maui.Hosting
{
    public sealed class MauiApp
    {
        internal MauiApp(IServiceProvider services)
        {
            Services = services;
        }

        public IServiceProvider Services { get; }

        public static MauiAppBuilder CreateBuilder() => new MauiAppBuilder();
    }

    public sealed class MauiAppBuilder
    {
        readonly MauiHandlersCollection handlers = new MauiHandlersCollection();
        readonly FontCollection fonts = new FontCollection();

        internal MauiAppBuilder()
        {
        }

        public IServiceCollection Services { get; } = new ServiceCollection();

        public MauiAppBuilder ConfigureMauiHandlers(Action<IMauiHandlersCollection> configureDelegate)
        {
            configureDelegate(handlers);
            return this;
        }

        public MauiAppBuilder ConfigureFonts(Action<IFontCollection> configureDelegate)
        {
            configureDelegate(fonts);
            return this;
        }

        /// <summary>
        /// Handlers and fonts given earlier stay in this builder and nothing from them reaches
        /// Services. MAUI's Build makes them available through the app's services.
        /// </summary>
        public MauiApp Build() => new MauiApp(Services.BuildServiceProvider());
    }

    public interface IMauiHandlersCollection
    {
        IMauiHandlersCollection AddHandler<TType, TTypeRender>()
            where TType : IElement
            where TTypeRender : IElementHandler;
    }

    public interface IFontCollection
    {
        IFontCollection AddFont(string filename, string alias);
    }

    // The handler registered for each view type (kept; nothing is rendered here).
    sealed class MauiHandlersCollection : IMauiHandlersCollection
    {
        readonly Dictionary<Type, Type> handlers = new Dictionary<Type, Type>();

        public IMauiHandlersCollection AddHandler<TType, TTypeRender>()
            where TType : IElement
            where TTypeRender : IElementHandler
        {
            handlers[typeof(TType)] = typeof(TTypeRender);
            return this;
        }
    }

    // The font files by alias (kept; nothing is drawn here).
    sealed class FontCollection : IFontCollection
    {
        readonly Dictionary<string, string> fonts = new Dictionary<string, string>();

        public IFontCollection AddFont(string filename, string alias)
        {
            fonts[alias] = filename;
            return this;
        }
    }
}

namespace Microsoft.Maui.Controls.Hosting
{
    public static class AppHostBuilderExtensions
    {
        public static MauiAppBuilder UseMauiApp<TApp>(this MauiAppBuilder builder)
            where TApp : class, IApplication
        {
            builder.Services.AddSingleton<TApp>();
            builder.Services.AddSingleton<IApplication>(services => services.GetRequiredService<TApp>());
            return builder;
        }
    }
}
