/*
 * Android renderer for CustomViewCell: it builds the native cell as the base renderer does, then
 * paints its background with the cell's SelectedBackgroundColor, converted to an Android color.
 */
using Android.Content;
using Android.Views;
using Microsoft.Maui.Controls.Handlers.Compatibility;
using StudyPlanner.Views;
using AColor = Android.Graphics.Color;
using AView = Android.Views.View;

namespace StudyPlanner.Platforms.Android
{
    public class CustomViewCellHandler : ViewCellRenderer
    {
        protected override AView GetCellCore(Cell item, AView convertView, ViewGroup parent, Context context)
        {
            AView cellCore = base.GetCellCore(item, convertView, parent, context);

            // A cell that is not a CustomViewCell makes this cast throw.
            cellCore.SetBackgroundColor(new AColor(((CustomViewCell)item).SelectedBackgroundColor.ToInt()));

            return cellCore;
        }
    }
}
