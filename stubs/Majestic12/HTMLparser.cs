// Small stand-in for the Majestic12 HTML chunk parser, which no package registry serves.
// Own code written from its only caller (UsptoDocumentBuilder): it holds just the members
// that caller uses and splits an HTML file into a flat stream of chunks (open tag, close tag,
// text, comment, script); it builds no tree, closes no tags by itself and checks no nesting.
using System;
using System.IO;
using System.Net;

namespace Majestic12
{
    public enum HTMLchunkType
    {
        OpenTag,
        CloseTag,
        Text,
        Comment,
        Script
    }

    public class HTMLchunk
    {
        public HTMLchunkType oType;

        /// <summary>
        /// Tag name in lower case for OpenTag and CloseTag, empty otherwise.
        /// </summary>
        public string sTag = string.Empty;

        /// <summary>
        /// Text of a Text, Comment or Script chunk; for tags the raw markup only with bKeepRawHTML.
        /// </summary>
        public string oHTML = string.Empty;
    }

    public class HTMLparser
    {
        public bool bKeepRawHTML;
        public bool bDecodeEntities;
        public bool bAutoExtractBetweenTagsOnly = true;
        public bool bAutoKeepComments = true;
        public bool bAutoKeepScripts = true;
        public bool bCompressWhiteSpaceBeforeTag = true;
        public bool bAutoMarkClosedTagsWithParamsAsOpen;

        private string html = string.Empty;
        private int pos;
        private bool inScript;

        /// <summary>
        /// Chunks are not hashed by this parser, so the mode has no effect.
        /// </summary>
        public void SetChunkHashMode(bool hashMode)
        {
        }

        public bool LoadFromFile(string fileName)
        {
            html = File.ReadAllText(fileName);
            pos = 0;
            inScript = false;
            return true;
        }

        /// <summary>
        /// Returns the next chunk, or null at the end of the input.
        /// </summary>
        public HTMLchunk ParseNext()
        {
            while (pos < html.Length)
            {
                var chunk = inScript ? ReadScript() : html[pos] == '<' && StartsMarkup(pos) ? ReadMarkup() : ReadText();
                if (chunk != null)
                    return chunk;
            }
            return null;
        }

        private bool StartsMarkup(int at)
        {
            if (at + 1 >= html.Length)
                return false;
            var next = html[at + 1];
            if (next == '/')
                return at + 2 < html.Length && char.IsLetter(html[at + 2]);
            return char.IsLetter(next) || next == '!' || next == '?';
        }

        private HTMLchunk ReadText()
        {
            var start = pos;
            pos++;
            while (pos < html.Length && !(html[pos] == '<' && StartsMarkup(pos)))
                pos++;
            var text = html.Substring(start, pos - start);
            if (bCompressWhiteSpaceBeforeTag && text.Trim().Length == 0)
                text = " ";
            else if (bDecodeEntities)
                text = WebUtility.HtmlDecode(text);
            return new HTMLchunk { oType = HTMLchunkType.Text, oHTML = text };
        }

        private HTMLchunk ReadScript()
        {
            inScript = false;
            var end = html.IndexOf("</script", pos, StringComparison.OrdinalIgnoreCase);
            if (end < 0)
                end = html.Length;
            var script = html.Substring(pos, end - pos);
            pos = end;
            if (!bAutoKeepScripts || script.Length == 0)
                return null;
            return new HTMLchunk { oType = HTMLchunkType.Script, oHTML = script };
        }

        private HTMLchunk ReadMarkup()
        {
            var start = pos;
            if (string.CompareOrdinal(html, pos, "<!--", 0, 4) == 0)
            {
                var end = html.IndexOf("-->", pos + 4, StringComparison.Ordinal);
                pos = end < 0 ? html.Length : end + 3;
                var inner = html.Substring(start + 4, (end < 0 ? html.Length : end) - start - 4);
                return bAutoKeepComments ? new HTMLchunk { oType = HTMLchunkType.Comment, oHTML = inner } : null;
            }
            if (html[pos + 1] == '!' || html[pos + 1] == '?')
            {
                var end = html.IndexOf('>', pos);
                pos = end < 0 ? html.Length : end + 1;
                return bAutoKeepComments ? new HTMLchunk { oType = HTMLchunkType.Comment, oHTML = html.Substring(start, pos - start) } : null;
            }

            var closing = html[pos + 1] == '/';
            pos += closing ? 2 : 1;
            var nameStart = pos;
            while (pos < html.Length && !char.IsWhiteSpace(html[pos]) && html[pos] != '>' && html[pos] != '/')
                pos++;
            var name = html.Substring(nameStart, pos - nameStart).ToLowerInvariant();

            // attributes are skipped; a quoted value (after '=') may hold '>'
            var quote = '\0';
            var last = '\0';
            while (pos < html.Length && (quote != '\0' || html[pos] != '>'))
            {
                if (quote != '\0')
                {
                    if (html[pos] == quote)
                        quote = '\0';
                }
                else if ((html[pos] == '"' || html[pos] == '\'') && last == '=')
                {
                    quote = html[pos];
                }
                if (!char.IsWhiteSpace(html[pos]))
                    last = html[pos];
                pos++;
            }
            if (pos < html.Length)
                pos++;

            var chunk = new HTMLchunk
                            {
                                oType = closing ? HTMLchunkType.CloseTag : HTMLchunkType.OpenTag,
                                sTag = name,
                                oHTML = bKeepRawHTML ? html.Substring(start, pos - start) : string.Empty
                            };
            if (!closing && name == "script" && html[pos - 1] == '>' && html[pos - 2] != '/')
                inScript = true;
            return chunk;
        }
    }
}
