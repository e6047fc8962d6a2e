/*
 * Provides string helpers for a Windows Forms program: an MD5 hex digest, path shortening for
 * display by measured text or by the Win32 PathCompactPathEx call, removal of angle-bracket tags,
 * debug-line text, and mapping of numeric document names to file paths.
 * GetDocumentTypeFromFileName classifies a number by size, and DocumentNumberToPath uses that type
 * to pick one of two folder schemes under a store root. The string overload of
 * DocumentNumberToPath parses the number, then delegates. Shared state is only a fixed culture and
 * two folder-name constants, so calls need no order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using GenericHelpers.Properties;

namespace GenericHelpers
{
    using System.Globalization;

    public static class StringUtils
    {
        public enum DocumentType { None, PatentDocument, ApplicationDocument }

        /// <summary>
        /// A fixed culture, so the N0 patent file name uses comma group separators whatever the
        /// thread culture is.
        /// </summary>
        static CultureInfo cultureInfoUs = new CultureInfo("en-US");

        /// <summary>
        /// Top folders under the store: application documents go under the first, patent documents
        /// under the second.
        /// </summary>
        const string UsptoAppft = "USPTO-APPFT";
        const string UsptoPatft = "USPTO-PATFT";

        /// <summary>
        /// Windows-only shell call that writes into pszOut a form of szPath fitting cchMax
        /// characters, including the terminator, with middle parts replaced by an ellipsis.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        static extern bool PathCompactPathEx([Out] StringBuilder pszOut, string szPath, int cchMax, int dwFlags);

        /// <summary>
        /// Returns lowercase hex, two characters per hash byte, so 32 characters in all.
        /// </summary>
        public static string Md5Hash(string input)
        {
            var md5 = new MD5CryptoServiceProvider();
            // Encoding.Default varies by platform and system, so non-ASCII input can hash
            // differently on different machines.
            var hash = md5.ComputeHash(Encoding.Default.GetBytes(input));
            var sb = new StringBuilder();
            for (var i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString(@"x2"));
            }
            return sb.ToString();
        }

        public static string ShortenPathname(this string pathname, int labelWidth, Font labelFont)
        {
            if (pathname != null)
            {
                // With ModifyString, TextRenderer writes the shortened text back into the string
                // it is given, so a copy is passed to leave the caller's string as it was.
                var calculatedLabelText = string.Copy(pathname);
                TextRenderer.MeasureText(calculatedLabelText, labelFont, new Size(labelWidth - 10, 0), TextFormatFlags.ModifyString | TextFormatFlags.PathEllipsis);
                return calculatedLabelText;
            }
            return string.Empty;
        }

        public static string ShortenPathname2(string path, int length)
        {
            var shortenedPath = new StringBuilder(length + 1);
            PathCompactPathEx(shortenedPath, path, length, 0);

            return shortenedPath.ToString();
        }

        public static string ShortenPathname2(string path, Control control)
        {
            // Each pass compacts the full path again to counter characters, starting at 10. The
            // loop ends after the first pass whose text plus a 10-pixel margin is wider than the
            // control, or once the whole path has been returned uncompacted, and that text is returned.
            var counter = 10;
            var shortenedPath = new StringBuilder();
            Size measured;

            do
            {
                // Grows the buffer before each call so the API has room for counter characters
                // plus the terminator.
                shortenedPath.EnsureCapacity(counter + 1);
                PathCompactPathEx(shortenedPath, path, counter, 0);
                counter++;
                measured = TextRenderer.MeasureText(shortenedPath.ToString(), control.Font, new Size(control.Width - 5, 0));

            } while (measured.Width + 10 <= control.Width && counter <= path.Length + 1);

            return shortenedPath.ToString();
        }

        /// <summary>
        /// Remove HTML tags from string using char array.
        /// </summary>
        public static string StripTags(string input)
        {
            // Output is never longer than input, so an array of input length is enough; a null
            // input throws on Length.
            var array = new char[input.Length];
            var arrayIndex = 0;
            var inside = false;

            // Everything from '<' through the next '>' is dropped, brackets included: "a<b>c"
            // gives "ac". A lone '>' is dropped too, so "a>b" gives "ab", and text after an
            // unclosed '<' is lost.
            for (var i = 0; i < input.Length; i++)
            {
                var @let = input[i];
                if (let.Equals('<'))
                {
                    inside = true;
                    continue;
                }
                if (let.Equals('>'))
                {
                    inside = false;
                    continue;
                }
                if (inside) continue;
                array[arrayIndex] = let;
                arrayIndex++;
            }
            return new string(array, 0, arrayIndex);
        }

        public static string LogLineStart => $"{DateTime.Now:yyyy-MM-dd HH:mm:ss}  ";

        public static void WriteDebugLine(string message, 
            [CallerFilePath] string callerFilePath = "", 
            [CallerMemberName] string callerName = "", 
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var writeTextToDebugWindow = new StringBuilder();
            writeTextToDebugWindow.Append($"{DateTime.Now:yyyy-MM-dd  HH:mm:ss.fffffff} >> ");
            // Keeps only the part after the last directory separator, so the caller's full path
            // shrinks to its file name.
            writeTextToDebugWindow.Append(callerFilePath.Split(Path.DirectorySeparatorChar).Last());
            writeTextToDebugWindow.Append(", ");
            writeTextToDebugWindow.Append(callerName);
            writeTextToDebugWindow.Append("() (");
            writeTextToDebugWindow.Append(Resources.Global_Line);
            writeTextToDebugWindow.Append(" ");
            writeTextToDebugWindow.Append(sourceLineNumber);
            writeTextToDebugWindow.Append(") >> ");
            writeTextToDebugWindow.Append(message);
        }

        public static void WriteDebugLineWThreadIdNoDate(string message,
            [CallerFilePath] string callerFilePath = "",
            [CallerMemberName] string callerName = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var writeTextToDebugWindow = new StringBuilder();
            writeTextToDebugWindow.Append(Thread.CurrentThread.ManagedThreadId);
            writeTextToDebugWindow.Append("  ");
            writeTextToDebugWindow.Append($"{DateTime.Now:HH:mm:ss.fffffff} >> ");
            writeTextToDebugWindow.Append(callerFilePath.Split(Path.DirectorySeparatorChar).Last());
            writeTextToDebugWindow.Append(", ");
            writeTextToDebugWindow.Append(callerName);
            writeTextToDebugWindow.Append("() ");
            writeTextToDebugWindow.Append(Resources.Global_Line);
            writeTextToDebugWindow.Append(" ");
            writeTextToDebugWindow.Append(sourceLineNumber);
            writeTextToDebugWindow.Append(") >> ");
            writeTextToDebugWindow.Append(message);
        }

        public static void WriteDebugLineWThreadId(string message,
            [CallerFilePath] string callerFilePath = "",
            [CallerMemberName] string callerName = "",
            [CallerLineNumber] int sourceLineNumber = 0)
        {
            var writeTextToDebugWindow = new StringBuilder();
            writeTextToDebugWindow.Append(Thread.CurrentThread.ManagedThreadId);
            writeTextToDebugWindow.Append("  ");
            writeTextToDebugWindow.Append($"{DateTime.Now:yyyy-MM-dd  HH:mm:ss.fffffff} >> ");
            writeTextToDebugWindow.Append(callerFilePath.Split(Path.DirectorySeparatorChar).Last());
            writeTextToDebugWindow.Append(", ");
            writeTextToDebugWindow.Append(callerName);
            writeTextToDebugWindow.Append("() (");
            writeTextToDebugWindow.Append(Resources.Global_Line);
            writeTextToDebugWindow.Append(" ");
            writeTextToDebugWindow.Append(sourceLineNumber);
            writeTextToDebugWindow.Append(") >> ");
            writeTextToDebugWindow.Append(message);
        }

        public static DocumentType GetDocumentTypeFromFileName(string fileName)
        {
            // NumberStyles.Integer accepts surrounding whitespace and a sign, so "-5" gives
            // PatentDocument, while text that does not parse gives None. Values above 20010000000
            // are applications: "20050123456" gives ApplicationDocument and "7654321" gives
            // PatentDocument.
            if (!long.TryParse(fileName, NumberStyles.Integer, null, out long numericFileName)) return DocumentType.None;
            return numericFileName > 20010000000 ? DocumentType.ApplicationDocument : DocumentType.PatentDocument;
        }

        public static string DocumentNumberToPath(DocumentType docType, long documentNumber, string patentStore)
        {
            string prefix;
            string infix;
            string filename;

            // Splits by digit position: 20050123456 gives
            // store\USPTO-APPFT\2005\0\123\20050123456.html. Fewer than eight digits makes
            // Substring throw ArgumentOutOfRangeException.
            if (docType == DocumentType.ApplicationDocument)
            {
                prefix = documentNumber.ToString().Substring(0, 4);
                infix = documentNumber.ToString().Substring(4, 1);
                filename = documentNumber.ToString().Substring(5, 3);

                return Path.Combine(patentStore, UsptoAppft, prefix, infix, filename, documentNumber + ".html");
            }
            else
            {
                // Every other type, None included, takes the patent scheme. Up to seven digits,
                // the first digit gets a leading zero: 7654321 gives "07" and "654". Larger
                // numbers use two digits, so 10123456 gives "10" and "123". Fewer than four digits
                // makes Substring throw.
                if (documentNumber <= 9999999)
                {
                    prefix = "0" + documentNumber.ToString().Substring(0, 1);
                    infix = documentNumber.ToString().Substring(1, 3);
                }
                else
                {
                    prefix = documentNumber.ToString().Substring(0, 2);
                    infix = documentNumber.ToString().Substring(2, 3);
                }

                // N0 in en-US gives comma separators and no decimals, so the file for 7654321 is
                // 7,654,321.html.
                filename = documentNumber.ToString("N0", cultureInfoUs);
                
                return Path.Combine(patentStore, UsptoPatft, prefix, infix, filename + ".html");
            }
        }

        public static string DocumentNumberToPath(DocumentType docType, string documentNumber, string patentStore)
        {
            // Parses with the current culture. A string that does not parse raises
            // ArgumentException, with the text placed in the message.
            if (!long.TryParse(documentNumber, out var numericDocumentNumber))
            {
                throw new ArgumentException(string.Format(Resources.StringUtils____could_not_be_converted_into_a_number_, documentNumber));
            }

            return DocumentNumberToPath(docType, numericDocumentNumber, patentStore);
        }
    }
}
