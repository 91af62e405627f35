/*
 * Sparse values; the member Default is 255, while default(TargetKey) is 0, which has no name.
 */
namespace Zenvodor.Data.AO
{
    public enum TargetKey
    {
        User = 1,
        Wearer = 2,
        Target = 3,
        Fighting_Target = 14,
        Target2 = 18,
        Self = 19,
        Selected_Target = 23,
        User2 = 26,
        User3 = 100,
        Default = 255
    }
}
