/*
 * Holds a crew member's role set and whether they're knocked out.
 */
namespace TankBattles.Shared.Combat
{
    public sealed class CrewMember
    {
        public CrewRoles Roles;
        public bool KnockedOut;
    }
}
