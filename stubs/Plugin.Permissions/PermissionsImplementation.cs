// Stand-in for Plugin.Permissions 3.x (namespace Plugin.Permissions): the device's permissions, kept in memory; a host sets what they are and what the user answers when asked.
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public class PermissionsImplementation : IPermissions
    {
        private readonly object _lock = new object();
        private readonly Dictionary<Permission, PermissionStatus> _statuses = new Dictionary<Permission, PermissionStatus>();
        private readonly Dictionary<Permission, PermissionStatus> _answers = new Dictionary<Permission, PermissionStatus>();

        /// <summary>
        /// Sets where the permission stands, as the device's settings would; until set, it is
        /// granted.
        /// </summary>
        public void SetStatus(Permission permission, PermissionStatus status)
        {
            lock (_lock)
            {
                _statuses[permission] = status;
            }
        }

        /// <summary>
        /// Sets what the user answers the next times the permission is asked for; until set, the
        /// user grants it.
        /// </summary>
        public void SetRequestAnswer(Permission permission, PermissionStatus answer)
        {
            lock (_lock)
            {
                _answers[permission] = answer;
            }
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission) =>
            Task.FromResult(StatusOf(permission));

        /// <summary>
        /// A permission already granted is not asked for again; any other takes the user's answer,
        /// which then stands.
        /// </summary>
        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var results = new Dictionary<Permission, PermissionStatus>();
            lock (_lock)
            {
                foreach (Permission permission in permissions)
                {
                    PermissionStatus status = StatusOf(permission);
                    if (status != PermissionStatus.Granted)
                    {
                        status = _answers.TryGetValue(permission, out PermissionStatus answer) ? answer : PermissionStatus.Granted;
                        _statuses[permission] = status;
                    }

                    results[permission] = status;
                }
            }

            return Task.FromResult(results);
        }

        private PermissionStatus StatusOf(Permission permission)
        {
            lock (_lock)
            {
                return _statuses.TryGetValue(permission, out PermissionStatus status) ? status : PermissionStatus.Granted;
            }
        }
    }
}
