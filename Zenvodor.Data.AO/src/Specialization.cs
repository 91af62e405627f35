/*
 * Four bit flags; First | Third = 5, and all four together make 15.
 */
using System;

namespace Zenvodor.Data.AO
{
    [Flags]
    public enum Specialization
    {
        First = 1,
        Second = 2,
        Third = 4,
        Fourth = 8
    }
}
