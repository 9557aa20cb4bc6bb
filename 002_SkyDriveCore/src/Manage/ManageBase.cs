/*
 * Empty base type that UserManage derives from; it adds no members.
 */
using SkyDriveCore.AppFarm;

namespace SkyDriveCore.Manage
{
    public class ManageBase
    {
    }
}
