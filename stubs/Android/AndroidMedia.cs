// Stands in for Android.Media and Android.Net of Xamarin.Android: the device's default sounds; the speaker records what the app played.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string value;

        internal Uri(string value)
        {
            this.value = value;
        }

        public override string ToString() => value;
    }
}

namespace Android.Media
{
    public enum RingtoneType
    {
        Notification = 2
    }

    public class RingtoneManager : Java.Lang.Object
    {
        // the setting that holds the sound the user chose for the type
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) =>
            new Android.Net.Uri("content://settings/system/" + type.ToString().ToLowerInvariant() + "_sound");

        /// <summary>
        /// Never null here; Android gives null when the sound cannot be opened.
        /// </summary>
        public static Ringtone GetRingtone(Android.Content.Context context, Android.Net.Uri uri) => new Ringtone(uri);
    }

    public class Ringtone : Java.Lang.Object
    {
        readonly Android.Net.Uri uri;

        internal Ringtone(Android.Net.Uri uri)
        {
            this.uri = uri;
        }

        // the sounds the device played, in order
        public static List<string> Played { get; } = new List<string>();

        public void Play()
        {
            lock (Played)
            {
                Played.Add(uri.ToString());
            }
        }
    }
}
