// Stands in for Android.Graphics and Android.Views of Xamarin.Android: the native view the MAUI handler mappings touch.
namespace Android.Graphics
{
    public readonly struct Color
    {
        readonly int argb;

        public Color(int argb)
        {
            this.argb = argb;
        }

        public static Color Transparent => new Color(0);

        public int ToArgb() => argb;
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class GradientDrawable : Drawable
    {
        public int Color { get; private set; }

        public void SetColor(int argb)
        {
            Color = argb;
        }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public Android.Graphics.Drawables.Drawable? Background { get; private set; }

        public Android.Graphics.Color BackgroundColor { get; private set; }

        public void SetBackground(Android.Graphics.Drawables.Drawable? background)
        {
            Background = background;
        }

        public void SetBackgroundColor(Android.Graphics.Color color)
        {
            BackgroundColor = color;
        }
    }

    // A view holding other views (a list row's container).
    public class ViewGroup : View
    {
    }
}
