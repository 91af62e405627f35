/*
 * Lists four attribute format kinds, numbered 0 to 3 in declared order.
 */
namespace Zenvodor.Data.AO
{
    public enum AttributeFormat
    {
        Normal,
        Time,
        Range,
        Percent
    }
}
