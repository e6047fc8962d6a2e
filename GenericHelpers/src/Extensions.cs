using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace GenericHelpers
{
    public static class Extensions
    {
        private static readonly Regex HorizontalWhitespace = new Regex("[ \t]+");

        /// <summary>
        /// Collapses every run of spaces and tabs into one space; line breaks stay untouched.
        /// </summary>
        public static string RemoveDuplicateWhitespace(this string text, bool collapse)
        {
            if (text == null || !collapse)
            {
                return text;
            }
            return HorizontalWhitespace.Replace(text, " ");
        }

        public static void Move<T>(this List<T> list, int from, int to)
        {
            var item = list[from];
            list.RemoveAt(from);
            list.Insert(to, item);
        }

        public static string PrettyFormat(this Stopwatch stopwatch)
        {
            return stopwatch.Elapsed.ToString();
        }

        public static string Md5(this string text)
        {
            return text == null ? null : StringUtils.Md5Hash(text);
        }

        /// <summary>
        /// Holds no text and decodes nothing: always null.
        /// </summary>
        public static string Xr(this string text, int key)
        {
            return null;
        }

        /// <summary>
        /// Applies the action to every child control, children of children included.
        /// </summary>
        public static void ForAllControls(this Control control, Action<Control> action)
        {
            foreach (Control child in control.Controls)
            {
                action(child);
                child.ForAllControls(action);
            }
        }
    }
}
