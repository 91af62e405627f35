/*
 * Values start at 1, so default(NanoSchool), which is zero, has no name.
 */
namespace Zenvodor.Data.AO
{
    public enum NanoSchool
    {
        Combat = 1,
        Medical = 2,
        Protection = 3,
        Psi = 4,
        Space = 5
    }
}
