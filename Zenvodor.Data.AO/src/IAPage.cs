/*
 * Values are implicit, 0 to 6, so reordering the members changes them.
 */
namespace Zenvodor.Data.AO
{
    public enum IAPage
    {
        None,
        Bank,
        Inventory,
        Weapons,
        Cloth,
        Implants,
        Social
    }
}
