/*
 * The three kinds of consumable an IConsumable reports: cassette, sheet or roll.
 */
namespace DYMO.CALROREX.Runtime
{
    public enum EConsumableType
    {
        DZ_Cassette,

        Sheet,

        Roll,
    }
}
