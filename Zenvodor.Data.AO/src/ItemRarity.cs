/*
 * Plain enum; Unknown, which is zero, is the default for unset values.
 */
namespace Zenvodor.Data.AO
{
    public enum ItemRarity
    {
        Unknown = 0,
        Trash = 1,
        Normal = 2,
        Exotic = 3,
        Quest = 4,
        Social = 5
    }
}
