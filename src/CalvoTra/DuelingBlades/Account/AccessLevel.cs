/*
 * Account access levels, from no access through player to admin.
 */
namespace CalvoTra.DuelingBlades.Account
{
    public enum AccessLevel
    {
        NO_ACCESS,
        PLAYER,
        ADMIN
    }
}
