// Stands in for Microsoft.Maui.Essentials' Microsoft.Maui.ApplicationModel.DataTransfer namespace. The app names it only
// in using lines (MAUI's implicit usings, MyProgress), so it must exist; nothing in it is called.
namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public static class Share
    {
    }
}
