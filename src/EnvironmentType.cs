/*
 * Enumerates four environments; their underlying values run 0 to 3 in order.
 */
namespace AlvoNix
{
    public enum EnvironmentType
    {
        Dev,

        UAT,

        Prod,

        RenbeRixDev
    }
}
