/*
 * Two enums: one chooses a match method, the other holds combinable regular-expression option
 * flags.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace BasicFilters
{
    public enum MatchMethod
    {
        NoFilter,
        SimpleMatch,
        RegEx
    }

    /// <summary>
    /// The values are separate bits, so they combine; 3 sets both options.
    /// </summary>
    [Flags]
    public enum RegularExpressionOptions
    {
        IgnoreCase = 1,
        Invert = 2
    }
}
