/*
 * Struct holding only int constants, so they are read as plain ints without casts.
 */
namespace Zenvodor.Data.AO
{
    public struct ResourceType
    {
        public const int Item = 1000020;
        public const int Perk = 1000036;
        public const int Nano = 1040005;
        public const int Icon = 1010008;
    }
}
