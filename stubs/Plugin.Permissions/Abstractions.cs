// Stands in for Plugin.Permissions.Abstractions. The app names the namespace only in a using line (MainActivity), so it must exist;
// its Permission enum is left out, as it would make MainActivity's Permission[] (Android.Content.PM.Permission) ambiguous.
namespace Plugin.Permissions.Abstractions
{
    public interface IPermissions
    {
    }
}
