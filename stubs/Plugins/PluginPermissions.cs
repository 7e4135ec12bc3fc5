// Stands in for Plugin.Permissions 3.x: checks and requests answer as the phone is set (granted unless told otherwise).
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Camera,
        Location,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Granted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        // Phone side: the user's answer per permission; a permission not listed is Granted.
        public static readonly Dictionary<Permission, PermissionStatus> PhoneAnswers = new Dictionary<Permission, PermissionStatus>();

        public static IPermissions Current { get; } = new Permissions();

        class Permissions : IPermissions
        {
            static PermissionStatus Answer(Permission permission)
            {
                lock (PhoneAnswers)
                {
                    return PhoneAnswers.TryGetValue(permission, out var status) ? status : PermissionStatus.Granted;
                }
            }

            public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
            {
                return Task.FromResult(Answer(permission));
            }

            /// <summary>
            /// No prompt appears here: each answer comes straight from PhoneAnswers, whereas the
            /// real plugin asks the user for any permission not yet granted.
            /// </summary>
            public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
            {
                var results = new Dictionary<Permission, PermissionStatus>();
                foreach (var permission in permissions)
                    results[permission] = Answer(permission);
                return Task.FromResult(results);
            }
        }
    }
}
