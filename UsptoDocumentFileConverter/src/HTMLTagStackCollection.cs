/*
 * Tracks open HTML tag names on a stack so a parser can inspect recently opened tags and close
 * them leniently. Every query reads a ToArray copy, which lists entries from the top of the stack
 * downward.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UsptoDocumentFileConverter
{
    class HTMLTagStackCollection : Stack<string>
    {
        /// <summary>
        /// Looks only at the top depth entries; a depth of zero or less always returns false.
        /// </summary>
        public bool PeekAhead(string tag, int depth)
        {
            var content = ToArray();
            for (int j = 0; j < Math.Min(content.Length, depth); j++)
            {
                if (content[j] == tag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Scans from the top and returns the nearest open tag that is not in the inline-element
        /// list, or an empty string when only inline tags, or none, are open.
        /// </summary>
        public string PeekBlockElement()
        {
            var blockTags = ToArray().
                Where(t => !t.Equals("a")).
                Where(t => !t.Equals("abbr")).
                Where(t => !t.Equals("acronym")).
                Where(t => !t.Equals("applet")).
                Where(t => !t.Equals("b")).
                Where(t => !t.Equals("basefont")).
                Where(t => !t.Equals("bdo")).
                Where(t => !t.Equals("big")).
                Where(t => !t.Equals("br")).
                Where(t => !t.Equals("button")).
                Where(t => !t.Equals("cite")).
                Where(t => !t.Equals("code")).
                Where(t => !t.Equals("del")).
                Where(t => !t.Equals("dfn")).
                Where(t => !t.Equals("em")).
                Where(t => !t.Equals("font")).
                Where(t => !t.Equals("i")).
                Where(t => !t.Equals("img")).
                Where(t => !t.Equals("ins")).
                Where(t => !t.Equals("input")).
                Where(t => !t.Equals("iframe")).
                Where(t => !t.Equals("kbd")).
                Where(t => !t.Equals("label")).
                Where(t => !t.Equals("map")).
                Where(t => !t.Equals("object")).
                Where(t => !t.Equals("q")).
                Where(t => !t.Equals("samp")).
                Where(t => !t.Equals("script")).
                Where(t => !t.Equals("select")).
                Where(t => !t.Equals("small")).
                Where(t => !t.Equals("span")).
                Where(t => !t.Equals("strong")).
                Where(t => !t.Equals("sub")).
                Where(t => !t.Equals("sup")).
                Where(t => !t.Equals("textarea")).
                Where(t => !t.Equals("tt")).
                Where(t => !t.Equals("var"));
            foreach (var tag in blockTags)
            {
                return tag;
            }
            return string.Empty;
        }

        /// <summary>
        /// Throws ArgumentOutOfRangeException when depth exceeds Count, because string.Join is
        /// asked for more entries than the copy holds.
        /// </summary>
        public string PeekMany(int depth)
        {
            return string.Join(",", ToArray(), 0, depth);
        }

        public string SafePeek()
        {
            if (Count <= 0)
            {
                return string.Empty;
            }
            return Peek();
        }

        /// <summary>
        /// Sorting a copy of the top depth entries makes the result independent of their stack
        /// order: top-down p then b yields "b,p", the same as b then p.
        /// </summary>
        public string PeekManySorted(int depth)
        {
            string[] content = ToArray();
            Array.Sort(content, 0, depth); //we need to sort to make sure that we are not agnostic around start and end tags
            return string.Join(",", content, 0, depth);
        }

        /// <summary>
        /// Closes a tag leniently. Void tags br, img, hr and base on top are discarded first. The
        /// tag is then popped if it is on top, or, if it lies within the top three, everything
        /// above it is popped along with it; otherwise the stack is left unchanged. For example,
        /// with top-down [br, b, p] closing p, br is dropped, b is not p, and p is found within
        /// three, so b and p are popped. With [i, b, em, p], p sits fourth and nothing is removed.
        /// </summary>
        public void PopToMatching(string tag)
        {
            string item = string.Empty;
            while (Count > 0 && (item = Peek()) != tag)
            {
                if (item == "br" || item == "img" || item == "hr" || item == "base")
                {
                    Pop();
                }
                else
                {
                    break;
                }
            }
            if (Count == 0)
            {
                return;
            }
            if (item == tag)
            {
                Pop();
                return;
            }

            if (PeekAhead(tag, 3))
            {
                while (Count > 0 && Peek() != tag)
                {
                    Pop();
                }
                if (Count > 0)
                {
                    Pop();
                }
            }

        }




    }
}
