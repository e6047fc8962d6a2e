using System;
using System.Collections.Generic;

namespace GenericHelpers
{
    /// <summary>
    /// Compares the texts of two objects with runs of digits taken as numbers, so "9" sorts before
    /// "10".
    /// </summary>
    public class NaturalSortComparer<T> : IComparer<T>
    {
        public int Compare(T x, T y)
        {
            var a = x == null ? string.Empty : x.ToString();
            var b = y == null ? string.Empty : y.ToString();
            int i = 0, j = 0;
            while (i < a.Length && j < b.Length)
            {
                if (char.IsDigit(a[i]) && char.IsDigit(b[j]))
                {
                    int si = i, sj = j;
                    while (i < a.Length && char.IsDigit(a[i])) i++;
                    while (j < b.Length && char.IsDigit(b[j])) j++;
                    var na = a.Substring(si, i - si).TrimStart('0');
                    var nb = b.Substring(sj, j - sj).TrimStart('0');
                    // After leading zeros are trimmed, a longer digit run is the larger number.
                    // Equal-length runs compare digit by digit, so "007" and "7" tie.
                    if (na.Length != nb.Length) return na.Length.CompareTo(nb.Length);
                    var c = string.CompareOrdinal(na, nb);
                    if (c != 0) return c;
                }
                else
                {
                    var c = string.Compare(a[i].ToString(), b[j].ToString(), StringComparison.CurrentCulture);
                    if (c != 0) return c;
                    i++;
                    j++;
                }
            }
            // Once either text runs out, the one with characters left sorts after, so "a" precedes
            // "ab".
            return (a.Length - i).CompareTo(b.Length - j);
        }
    }
}
