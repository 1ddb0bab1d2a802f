/*
 * Wraps a raw HTML string in an HtmlWebViewSource so a WebView can show it without a URL. The
 * source is set once, in the constructor.
 */
using Microsoft.Maui.Controls;


namespace StudyPlanner.ViewModels
{
    public class OfflineWebViewViewModel : BaseViewModel
    {
        public HtmlWebViewSource html;

        
        public HtmlWebViewSource Html
        {
            get => html;
            set => SetProperty(ref html, value);
        }

        public OfflineWebViewViewModel(string html)
        {
            Html = new HtmlWebViewSource() {Html = html};
        }
    }
}
