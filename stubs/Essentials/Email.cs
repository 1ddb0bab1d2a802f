// Stands in for Microsoft.Maui.Essentials' Email: the device's mail app records the messages the app composes.
namespace Microsoft.Maui.ApplicationModel.Communication
{
    public class EmailMessage
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public List<string> To { get; set; } = new();

        public List<EmailAttachment> Attachments { get; set; } = new();
    }

    public class EmailAttachment
    {
        public EmailAttachment(string fullPath, string contentType)
        {
            FullPath = fullPath;
            ContentType = contentType;
        }

        public string FullPath { get; }

        public string ContentType { get; }
    }

    /// <summary>
    /// MAUI's IEmail also declares ComposeAsync; this stub interface has only IsComposeSupported,
    /// so composing goes through the static Email class.
    /// </summary>
    public interface IEmail
    {
        bool IsComposeSupported { get; }
    }

    public static class Email
    {
        public static List<EmailMessage> Composed { get; } = new();

        // whether the device has a mail app
        public static bool ComposeSupported { get; set; } = true;

        public static IEmail Default { get; } = new DeviceEmail();

        public static Task ComposeAsync(EmailMessage message)
        {
            if (!ComposeSupported)
                throw new FeatureNotSupportedException("No app on the device can compose an e-mail.");
            Composed.Add(message);
            return Task.CompletedTask;
        }

        public static void Reset()
        {
            Composed.Clear();
            ComposeSupported = true;
        }

        class DeviceEmail : IEmail
        {
            public bool IsComposeSupported => ComposeSupported;
        }
    }
}
