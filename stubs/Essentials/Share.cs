// Stands in for Microsoft.Maui.Essentials' Share: the device's share sheet records the files the app shares.
namespace Microsoft.Maui.ApplicationModel.DataTransfer
{
    public class ShareFile
    {
        public ShareFile(string fullPath)
        {
            FullPath = fullPath;
        }

        public string FullPath { get; }
    }

    public class ShareFileRequest
    {
        public string Title { get; set; }

        public ShareFile File { get; set; }
    }

    public static class Share
    {
        public static List<ShareFileRequest> Requested { get; } = new();

        public static Task RequestAsync(ShareFileRequest request)
        {
            Requested.Add(request);
            return Task.CompletedTask;
        }

        public static void Reset() => Requested.Clear();
    }
}
