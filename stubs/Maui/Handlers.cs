// Stands in for Microsoft.Maui.Handlers (Android): the handler mappers the app appends to. No handler is created here
// (nothing is rendered), so the appended steps are kept and never run.
namespace Microsoft.Maui.Handlers
{
    public abstract class ViewHandler : IElementHandler
    {
        public Android.Views.View PlatformView { get; protected set; }
    }

    public class DatePickerHandler : ViewHandler
    {
        public static PropertyMapper<IView, DatePickerHandler> Mapper { get; } = new PropertyMapper<IView, DatePickerHandler>();
    }

    public class EditorHandler : ViewHandler
    {
        public static PropertyMapper<IView, EditorHandler> Mapper { get; } = new PropertyMapper<IView, EditorHandler>();
    }

    public class EntryHandler : ViewHandler
    {
        public static PropertyMapper<IView, EntryHandler> Mapper { get; } = new PropertyMapper<IView, EntryHandler>();
    }

    public class PickerHandler : ViewHandler
    {
        public static PropertyMapper<IView, PickerHandler> Mapper { get; } = new PropertyMapper<IView, PickerHandler>();
    }

    public class TimePickerHandler : ViewHandler
    {
        public static PropertyMapper<IView, TimePickerHandler> Mapper { get; } = new PropertyMapper<IView, TimePickerHandler>();
    }
}

// Stands in for Microsoft.Maui.Controls.Handlers.Compatibility (Android): the base of the app's custom cell handler.
namespace Microsoft.Maui.Controls.Handlers.Compatibility
{
    public class ViewCellRenderer : IElementHandler
    {
        // The row view Android shows for a cell: the recycled one it hands back, else a new container (the cell's
        // content is not rendered here).
        protected virtual Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, Android.Views.ViewGroup parent, Android.Content.Context context)
        {
            return convertView ?? new Android.Views.ViewGroup();
        }
    }
}
