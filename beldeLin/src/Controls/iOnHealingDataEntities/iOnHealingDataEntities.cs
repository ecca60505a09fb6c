/*
 * Permission payload types: PermissionsResponse wraps AResponse, which holds AccessPermissions, a
 * list of named permissions. Each of the two wrappers exposes one stored value under two property
 * names, so a payload using either name fills the same slot.
 */
using System.Collections.Generic;

namespace beldeLin.Controls.iOnHealingDataEntities
{
    public class AccessPermission
    {
        public AccessPermission() {
        }

        public string PermissionName { get; set; }
    }

    public class AccessPermissions
    {

        /// <summary>
        /// Whichever alias is assigned last replaces the list; both getters return the same
        /// instance.
        /// </summary>
        private List<AccessPermission> _Permission { get; set; }
        public List<AccessPermission> Permission
        {
            get { return _Permission; }
            set { _Permission = value; }
        }
        public List<AccessPermission> AccessPermission
        {
            get { return _Permission; }
            set { _Permission = value; }
        }
    }

    public class AResponse
    {
        private AccessPermissions _Permissions;
        public AccessPermissions Permissions
        {
            get { return _Permissions; }
            set { _Permissions = value; }
        }
        public AccessPermissions AccessPermissions
        {
            get { return _Permissions; }
            set { _Permissions = value; }
        }
    }

    public class PermissionsResponse
    {
        public AResponse Response { get; set; }
    }
}
