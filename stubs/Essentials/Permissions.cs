// Stands in for Microsoft.Maui.Essentials' Permissions: what the user answers is set in Statuses (a permission not in it is granted).
namespace Microsoft.Maui.ApplicationModel
{
    /// <summary>
    /// MAUI also has Unknown, Disabled, Restricted and Limited; not here.
    /// </summary>
    public enum PermissionStatus
    {
        Denied = 1,
        Granted = 3
    }

    public static class Permissions
    {
        public static Dictionary<Type, PermissionStatus> Statuses { get; } = new();

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>()
            where TPermission : BasePermission => Task.FromResult(StatusOf<TPermission>());

        public static Task<PermissionStatus> RequestAsync<TPermission>()
            where TPermission : BasePermission => Task.FromResult(StatusOf<TPermission>());

        public static void Reset() => Statuses.Clear();

        static PermissionStatus StatusOf<TPermission>() =>
            Statuses.TryGetValue(typeof(TPermission), out var status) ? status : PermissionStatus.Granted;

        public abstract class BasePermission
        {
        }

        public class CalendarWrite : BasePermission
        {
        }
    }
}
