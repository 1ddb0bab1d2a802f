// Stands in for Xamarin.Android's Java.Lang binding base (no JVM here) and Java.IO.
namespace Java.Lang
{
    public class Object
    {
    }
}

// Stands in for Java.IO: present only so the app's `using Java.IO;` compiles; the app uses nothing from it.
namespace Java.IO
{
    public interface ISerializable
    {
    }
}
