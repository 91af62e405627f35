/*
 * Plain enum of four values; None, which is zero, is the default.
 */
namespace Zenvodor.Data.AO
{
    public enum Gender
    {
        None = 0,
        Uni = 1,
        Male = 2,
        Female = 3
    }
}
