/*
 * Converts a saved USPTO patent or application HTML page into an IDocument. ReadFromHtml opens the
 * file with a configured HTML parser, and ParseHtmlFirstStep walks the chunk stream as a state
 * machine driven by section headings, horizontal rules and table cells. That pass collects raw
 * metadata strings in a dictionary and description text in titled sections. ParseMetaSecondStep
 * then turns the raw strings into single values or split lists on the document, using the name and
 * location list parsers and the shared StripHtml normaliser. ReadFromHtml checks the number
 * against the file name and the required fields, derives a Guid from hashes of the meta and
 * content, then adds the description sections and checks them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using GenericHelpers;
using DalreVia.Documents;
using DalreVia.Plugins;
using DalreVia.Plugins.Documents;
using DalreVia.Plugins.Progress;
using UsptoDocumentFileConverter.Properties;

namespace UsptoDocumentFileConverter
{
    /// <summary>
    /// Holds no fields: every ReadFromHtml call builds its own parser, meta dictionary and section
    /// list, and the helpers work only on their arguments and locals apart from reading the
    /// UsStates, UsptoMetaValues and BrokenDocuments tables.
    /// </summary>
    public static class UsptoDocumentBuilder
    {
        /// <summary>
        /// Builds a parser over the whole file; callers then pull chunks one at a time with
        /// ParseNext until it returns null. Entities are left encoded here, so StripHtml is where
        /// text chunks get decoded.
        /// </summary>
        private static Majestic12.HTMLparser InitHTMLParser(string sFileName)
        {
            Majestic12.HTMLparser oP = new Majestic12.HTMLparser(); // create parser object
            oP.SetChunkHashMode(false); // we don't need Hashmode - reduces memory usage
            oP.bKeepRawHTML = false; // don't bother storing RAW HTML
            oP.bDecodeEntities = false; // don't decode entities

            oP.bAutoExtractBetweenTagsOnly = true; // extract inside open/close tags only
            oP.bAutoKeepComments = true; // extract comments
            oP.bAutoKeepScripts = true; // extract inside open/close script tags only

            oP.bCompressWhiteSpaceBeforeTag = true; // all chunks of white-space will be compressed to min

            oP.bAutoMarkClosedTagsWithParamsAsOpen = false;

            oP.LoadFromFile(sFileName);
            return oP;
        }

        /// <summary>
        /// Prefixes every log line with the bare file name so that messages written while
        /// converting many files can be matched to the file they came from.
        /// </summary>
        private static void LogWrite(IProcessController processController, string path, string message)
        {
            processController.Log.Write(Path.GetFileName(path) + ": " + message);
        }

        /// <summary>
        /// Normalises one text chunk: decodes HTML entities, turns the listed control characters
        /// into spaces, collapses each run of spaces into one and trims spaces and line breaks from
        /// both ends. With allowNl true, line feeds and carriage returns survive, which the title,
        /// pre blocks and the correspondence address rely on.
        /// </summary>
        internal static string StripHtml(string value, bool allowNl)
        {
            // A lone space returns the empty string at once; the Text handling in the first-step
            // parser treats an empty result as nothing to route and skips the chunk.
            if (value.Equals(" ")) return string.Empty;
            value = WebUtility.HtmlDecode(value);
            // After decoding, any leftover "&nbsp" text is turned into a plain space so that the
            // run collapsing below also covers it.
            var dc = value.Replace("&nbsp", " ").ToCharArray();
            int i;
            // The two loops differ only in line breaks: this branch leaves 0x0A and 0x0D in place,
            // the other one maps them to spaces along with the other control characters.
            if (allowNl)
                for (i = 0; i < dc.Length; i++)
                    switch (dc[i])
                    {
                        case (char)0x07:
                        case (char)0x09:
                        case (char)0x0B:
                        case (char)0x0C: dc[i] = (char)0x20; break;
                    } //(NOTE: no 0x0a, no 0x0d)
            else
                for (i = 0; i < dc.Length; i++)
                    switch (dc[i])
                    {
                        case (char)0x07:
                        case (char)0x09:
                        case (char)0x0A:
                        case (char)0x0B:
                        case (char)0x0C:
                        case (char)0x0D: dc[i] = (char)0x20; break;
                    } // convert control chars to 0x20
            var converted = new string(dc);
            // The output buffer can be as long as the input because collapsing only ever shortens
            // the text; count tracks how much of it is filled.
            var returnchars = new char[converted.Length];
            // A space only sets this pending flag instead of being copied; the next non-space
            // character first writes a single space. Example: "a\t\tb  c\n" with allowNl false
            // maps to "a  b  c " and collapses to "a b c", because trailing spaces are never
            // written.
            var reducedspace = false;
            var count = 0;
            foreach (var c in converted)
                if (c == 0x20) reducedspace = true;
                else
                {
                    if (reducedspace)
                    {
                        returnchars[count++] = (char)0x20;
                        reducedspace = false;
                    }
                    returnchars[count++] = c;
                } // reduce spaces
            // A leading run of spaces still produces one leading space, which this Trim removes
            // together with any outer line breaks.
            return (new string(returnchars, 0, count)).Trim(' ', '\n', '\r');
        }

        /// <summary>
        /// Converts one file into the given document and returns true; every failure ends in an
        /// exception instead, including withdrawn pages, pages without full text, structural
        /// surprises and missing required fields. needsAbstractAndClaims false skips only
        /// CheckMeta, while CheckContent always runs.
        /// </summary>
        public static bool ReadFromHtml(IProcessController processController, IDocument document, string filename, bool needsAbstractAndClaims = true)
        {
            var oP = InitHTMLParser(filename);
            var datasource = Path.GetFileName(filename);
            // The key of the result holds raw meta strings by field name, the value holds the
            // description sections in page order.
            var result = ParseHtmlFirstStep(oP, datasource, processController);
            // Meta is copied onto the document before any check, because the checks, the title and
            // the id below all read document.Meta.
            ParseMetaSecondStep(result.Key, document);

            if (document == null || document.Meta == null || document.Content == null ||
                document.Meta.Values.Count == 0)
            {
                throw new Exception("Dokument ist Null!");
            }
            // The file name must be the document number plus ".html" or ".html.pre". A file named
            // N.html.pre gives N.pre in the first comparison and N in the second, so it passes
            // through the second one.
            if (datasource != null && !datasource.Replace(".html", string.Empty).Equals(document.Meta.Values["Number"]) &&
                !datasource.Replace(".html.pre", string.Empty).Equals(document.Meta.Values["Number"]))
            {
                throw new Exception(Resources.USPTODocumentBuilder_The_document_number_does_not_match_the_file_name_);
            }
            // CheckMeta must run before the title is built, since it is the step that rejects a
            // document without a Number.
            if (needsAbstractAndClaims)
                CheckMeta(document);
            document.Title = "USPTO-Dokument #" + document.Meta.Values["Number"];
            var data = new StringBuilder();
            // The id is built from MD5 hashes of the meta text and of the content text as they
            // stand now, before ParseDescriptionSecondStep adds the description, so description
            // text added later does not enter it.
            data.Append(StringUtils.Md5Hash(document.Meta.ToString()));
            data.Append(StringUtils.Md5Hash(document.Content.ToString()));
            // The outer hash loses its first four characters and gets "1111" instead, which keeps
            // its length: a 32-digit hex hash becomes a 32-digit Guid string that always starts
            // with 1111.
            document.DocumentId = new Guid("1111" + StringUtils.Md5Hash(data.ToString()).Remove(0, 4));

            // Description sections are added only after the id is fixed; CheckContent then needs
            // at least one of them unless the document is exempt.
            ParseDescriptionSecondStep(result.Value, document);
            CheckContent(document);
            return true;
        }

        /// <summary>
        /// Page regions the first-step parser moves through. The order matters: the closing-table
        /// check treats every value from Meta through ForeignApplicationData as one range, so
        /// adding or moving members there changes which tables end a section.
        /// </summary>
        private enum HTMLTextSection
        {
            PreGarbage = 0,
            PostGarbage,
            Unknown,
            ShortIdentification,
            Title,
            Abstract,
            Meta,
            ReferencesUsptoDocuments,
            ReferencesForeignPatentDocuments,
            ReferencesOther,
            PriorPublicationData,
            ForeignApplicationPriorityData,
            ForeignApplicationData,
            RelatedUsptoDocuments,
            ParentCaseText,
            GovernmentInterests,
            Examiners,
            Claims,
            Description
        }

        /// <summary>
        /// Makes one forward pass over the parser's chunks, driven by state. Open tags track the
        /// table position and end sections, and text chunks are routed by state into meta keys or
        /// description sections. An hr tag closes most sections back to Unknown, where the next
        /// heading text picks the next state. Throws on withdrawn or text-less pages and on
        /// structure it does not expect.
        /// </summary>
        private static KeyValuePair<Dictionary<string, string>, List<KeyValuePair<string, StringBuilder>>> ParseHtmlFirstStep(
            Majestic12.HTMLparser parser, string datasource, IProcessController progressIndicator)
        {
            var meta = new Dictionary<string, string>();
            var content = new List<KeyValuePair<string, StringBuilder>>();
            // Stack of the currently open tag names; Peek gives the innermost one, which is how
            // italic examiner labels are told apart from table labels.
            var tagStack = new HTMLTagStackCollection();

            // main parser loop
            Majestic12.HTMLchunk chunk;
            var state = HTMLTextSection.PreGarbage;
            // Name of the most recently opened tag, kept across text chunks and not cleared by
            // closing tags; it decides how text is joined (paragraph after br, verbatim inside
            // pre).
            var parsedTag = string.Empty;
            // Last meta label seen, a text ending in a colon; value cells that follow are filed
            // under this label until another label replaces it.
            var parsedMeta = string.Empty;
            // Zero-based column of the current table cell: reset to -1 on every tr open or close
            // and raised on each td or th, so the first cell of a row is 0.
            var relatedMetaField = -1;
            // Column of the related-documents table that holds the "Application Number" header; -1
            // until that header is seen, and never reset afterwards.
            var relatedMetaFieldClaims = -1;
            // Number of br tags opened outside the Title section since the last routed text chunk;
            // exactly 2 marks the start of a new claim or a description heading.
            var megDataStat = 0;
            // Set by the "Kind Code" label so that the next text in the identification block is
            // taken as its value.
            var kindCode = false;
            // Shared by the prior publication table under the "Prior Publication:" meta label and
            // by the PriorPublicationData section: the "Publication Date" header sets
            // priorPublicationNr, the next text is the identifier and sets this flag, and the text
            // after that is the date.
            var priorPublicationDate = false;
            var priorPublicationNr = false;
            // Set when the heading reads "United States Patent Application"; it switches the date
            // key to PublicationDate and selects the looser claim pattern.
            var isApplication = false;
            // Set by headings whose section has an extra hr right after the heading; that first hr
            // is swallowed instead of ending the section.
            var centerBrTable = false;
            // Set by a "Reissue of" cell so that the next first-column entry in related documents
            // gets a ° marker instead of >.
            var reissueOf = false;
            while ((chunk = parser.ParseNext()) != null)
            {
                switch (chunk.oType)
                {
                    case Majestic12.HTMLchunkType.OpenTag:
                        parsedTag = chunk.sTag;
                        tagStack.Push(chunk.sTag);
                        // Rows and cells only maintain the column counter; no state changes happen
                        // here.
                        if (chunk.sTag.Equals("tr"))
                        {
                            relatedMetaField = -1;
                        }
                        else if (chunk.sTag.Equals("td") || chunk.sTag.Equals("th"))
                        {
                            relatedMetaField++;
                        }
                        else if (chunk.sTag.Equals("hr"))
                        {
                            // The rule after such a heading is skipped once, and clearing the flag
                            // lets the following hr end the section.
                            if (centerBrTable) // skip intermediate hr
                            {
                                centerBrTable = false;
                                break;
                            }
                            // An hr mostly ends the current block: table and text sections fall
                            // back to Unknown, the identification block moves on to Title, the
                            // abstract to Meta and the description to PostGarbage, where only a
                            // "withdrawn" text is still checked.
                            switch (state)
                            {
                                // These states ignore the rule: the three data sections end at
                                // their closing table tag, and Title ends at a center or br tag.
                                case HTMLTextSection.Unknown:
                                case HTMLTextSection.PostGarbage:
                                case HTMLTextSection.Title:
                                case HTMLTextSection.PriorPublicationData:
                                case HTMLTextSection.ForeignApplicationPriorityData:
                                case HTMLTextSection.ForeignApplicationData:
                                    break;
                                case HTMLTextSection.PreGarbage:
                                case HTMLTextSection.Meta:
                                case HTMLTextSection.ReferencesUsptoDocuments:
                                case HTMLTextSection.ReferencesForeignPatentDocuments:
                                case HTMLTextSection.ReferencesOther:
                                case HTMLTextSection.ParentCaseText:
                                case HTMLTextSection.GovernmentInterests:
                                case HTMLTextSection.Examiners:
                                case HTMLTextSection.Claims:
                                    state = HTMLTextSection.Unknown;
                                    break;
                                case HTMLTextSection.RelatedUsptoDocuments:
                                    state = HTMLTextSection.Unknown;
                                    // Reaching the end of the related-documents block without its
                                    // "Application Number" header means no column was found to
                                    // collect, so the page is rejected.
                                    if (relatedMetaFieldClaims == -1)
                                        throw new UsptoStructureException(
                                            Resources
                                                .USPTODocumentBuilder_Structure_error_in_the__RelatedUSPTODocuments__area);
                                    break;
                                case HTMLTextSection.ShortIdentification:
                                    state = HTMLTextSection.Title;
                                    break;
                                case HTMLTextSection.Abstract:
                                    state = HTMLTextSection.Meta;
                                    break;
                                case HTMLTextSection.Description: // could be markup for thousands of ------ before end
                                    state = HTMLTextSection.PostGarbage;
                                    break;
                                default:
                                    // Raised for any state without a case above.
                                    throw new UsptoStructureException(
                                        string.Format(
                                            Resources
                                                .USPTODocumentBuilder_Unexpected__hr__in_the_area__0_,
                                            state));
                            }
                        }
                        else if (!(!chunk.sTag.Equals("br") || state == HTMLTextSection.Title))
                        {
                            megDataStat++;
                        }
                        else if (parsedTag.ToUpper() == "CENTER" || parsedTag.ToUpper() == "BR")
                        {
                            if (state == HTMLTextSection.Title)
                                state = HTMLTextSection.Unknown;
                        }
                        break;
                    case Majestic12.HTMLchunkType.CloseTag:
                        tagStack.PopToMatching(chunk.sTag);
                        if (chunk.sTag.Equals("tr"))
                        {
                            relatedMetaField = -1;
                        }
                        else if (chunk.sTag.Equals("table") && state >= HTMLTextSection.Meta && state <= HTMLTextSection.ForeignApplicationData)
                        {
                            state = HTMLTextSection.Unknown;
                        }
                        break;
                    case Majestic12.HTMLchunkType.Text:
                        // Every text chunk is normalised once with line breaks folded; this copy
                        // drives the routing, while several branches strip chunk.oHTML again to
                        // get the value they store.
                        var looksLikeMetaData = StripHtml(chunk.oHTML, false);
                        // Whitespace-only chunks leave before megDataStat is reset, so blank text
                        // between two br tags does not break the two-break count.
                        if (looksLikeMetaData.Length == 0)
                            break;
                        switch (state)
                        {
                            case HTMLTextSection.PreGarbage:
                            case HTMLTextSection.PostGarbage:
                                // Text before the first heading or after the description that
                                // mentions "withdrawn" stops the whole conversion with its own
                                // exception.
                                if (looksLikeMetaData.Contains("withdrawn"))
                                    throw new UsptoWithdrawnException();
                                break;
                            // In Unknown, exact heading strings pick the next section; a text
                            // ending in a colon opens Examiners or Meta, and any other text is
                            // logged and dropped.
                            case HTMLTextSection.Unknown:
                                if (looksLikeMetaData.Equals("United States Patent"))
                                    state = HTMLTextSection.ShortIdentification;
                                else if (looksLikeMetaData.Equals("United States Patent Application"))
                                {
                                    state = HTMLTextSection.ShortIdentification;
                                    isApplication = true;
                                }
                                else if (looksLikeMetaData.Equals("Abstract"))
                                    state = HTMLTextSection.Abstract;
                                else if (looksLikeMetaData.Equals("References Cited") ||
                                         looksLikeMetaData.Equals("References Cited [Referenced By]"))
                                    state = HTMLTextSection.Unknown; // Do Nothing, not in the database!
                                else if (looksLikeMetaData.Equals("U.S. Patent Documents"))
                                    state = HTMLTextSection.ReferencesUsptoDocuments;
                                else if (looksLikeMetaData.Equals("Foreign Patent Documents"))
                                    state = HTMLTextSection.ReferencesForeignPatentDocuments;
                                else if (looksLikeMetaData.Equals("Other References"))
                                    state = HTMLTextSection.ReferencesOther;
                                else if (looksLikeMetaData.Equals("Goverment Interests") ||
                                         looksLikeMetaData.Equals("Government Interests"))
                                {
                                    state = HTMLTextSection.GovernmentInterests;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.Equals("Parent Case Text"))
                                {
                                    state = HTMLTextSection.ParentCaseText;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.Equals("Prior Publication Data"))
                                {
                                    state = HTMLTextSection.PriorPublicationData;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.Equals("Foreign Application Priority Data"))
                                {
                                    state = HTMLTextSection.ForeignApplicationPriorityData;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.Equals("Foreign Application Data"))
                                {
                                    state = HTMLTextSection.ForeignApplicationData;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.Equals("Related U.S. Patent Documents"))
                                {
                                    state = HTMLTextSection.RelatedUsptoDocuments;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.Equals("Claims"))
                                {
                                    state = HTMLTextSection.Claims;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.Equals("Description"))
                                {
                                    state = HTMLTextSection.Description;
                                    centerBrTable = true;
                                }
                                else if (looksLikeMetaData.EndsWith(":"))
                                {
                                    if (tagStack.Peek().Equals("i")) // Examiner:
                                    {
                                        parsedMeta = looksLikeMetaData;
                                        state = HTMLTextSection.Examiners;
                                    }
                                    else if (relatedMetaField == 0) // Documents Meta Keys...
                                    {
                                        parsedMeta = looksLikeMetaData;
                                        state = HTMLTextSection.Meta;
                                    }
                                }
                                else if (!looksLikeMetaData.Equals("[Referenced By]"))
                                {
                                    // A page saying full text is not available stops with its own
                                    // exception instead of just being logged.
                                    if (looksLikeMetaData.Contains("Full text is not available for this patent"))
                                        throw new UsptoNoFullTextException();
                                    LogWrite(
                                        progressIndicator, datasource,
                                        string.Format(Resources.USPTODocumentBuilder_Discarded_text____X__,
                                                      looksLikeMetaData));
                                }
                                break;
                            case HTMLTextSection.ShortIdentification:
                                // A leading "* " marker is removed before the text is matched.
                                if (Regex.Match(looksLikeMetaData, @"^\* ").Success)
                                    looksLikeMetaData = looksLikeMetaData.Substring(2);
                                // Identification texts are tried in a fixed order, and each key is
                                // stored once: kind code label and value, then a date, then the
                                // document number, then the first leftover text as InventorShort.
                                // A text that parses as a date is therefore taken as the date
                                // while that key is still free, before the number parser sees it.
                                if (!meta.ContainsKey("KindCode") && looksLikeMetaData.Equals("Kind Code"))
                                {
                                    kindCode = true;
                                    break;
                                }
                                if (!meta.ContainsKey("KindCode") & kindCode)
                                {
                                    meta["KindCode"] = looksLikeMetaData;
                                    kindCode = false;
                                    break;
                                }
                                Date parsedDate;
                                // For patents the first text that parses as a date is the issue
                                // date; for applications the next branch stores it as the
                                // publication date.
                                if (!isApplication && !meta.ContainsKey("IssueDate") && Date.TryParse(looksLikeMetaData, out parsedDate))
                                {
                                    meta["IssueDate"] = parsedDate.ToString();
                                    break;
                                }
                                if (isApplication && !meta.ContainsKey("PublicationDate") && Date.TryParse(looksLikeMetaData, out parsedDate))
                                {
                                    meta["PublicationDate"] = parsedDate.ToString();
                                    break;
                                }
                                UsptoNumber number;
                                // Stored in UsptoNumber's own string form, which is the value the
                                // file name check in ReadFromHtml compares against.
                                if (!meta.ContainsKey("Number") && UsptoNumber.TryParse(looksLikeMetaData, out number))
                                {
                                    meta["Number"] = number.ToString();
                                    break;
                                }
                                if (!meta.ContainsKey("InventorShort"))
                                {
                                    // The short inventor text is the first chunk that matched
                                    // nothing above, with " ," tightened to ",".
                                    meta["InventorShort"] = StripHtml(chunk.oHTML, false).Replace(" ,", ",");
                                    break;
                                }
                                // Once InventorShort is set, any further text must be one of these
                                // image and certificate notes, otherwise the page is rejected as
                                // unexpected structure.
                                if (!chunk.oHTML.Trim().Equals("**Please see images for:") && !chunk.oHTML.Trim().Equals("( Certificate of Correction )") && 
                                    !chunk.oHTML.Trim().Equals("( Reexamination Certificate )") && !chunk.oHTML.Trim().Equals("( PTAB Trial Certificate )") && 
                                    !chunk.oHTML.Trim().Equals("( Supplemental Examination Certificate )") && !chunk.oHTML.Trim().Equals("**"))
                                    throw new UsptoStructureException(
                                        string.Format(
                                            Resources.USPTODocumentBuilder_Structure_error__unexpected_text___Y____in_area__X_, state, looksLikeMetaData));
                                break;
                            case HTMLTextSection.Title:
                                // Title chunks are joined with nothing between them and keep their
                                // line breaks.
                                AppendKey(meta, "Title", string.Empty, StripHtml(chunk.oHTML, true));
                                break;
                            case HTMLTextSection.Abstract:
                                // Abstract chunks are joined with single spaces, line breaks
                                // folded.
                                AppendKey(meta, "Abstract", " ", StripHtml(chunk.oHTML, false));
                                break;
                            case HTMLTextSection.Meta:
                                // Column 0 normally holds the label; rows under "Applicant:" and
                                // "Prior Publication:" are exempt because their tables also carry
                                // data in column 0.
                                if (relatedMetaField == 0 && !parsedMeta.Equals("Applicant:") && !parsedMeta.Equals("Prior Publication:"))
                                {
                                    if (looksLikeMetaData.Equals("[*]")) // interpunct around meta key ommitted
                                        break;
                                    // A first-column text must be a colon label or the 37 CFR
                                    // 1.130(b) affidavit note; the note is tolerated but does not
                                    // replace parsedMeta, so the following values stay under the
                                    // previous label.
                                    if (!looksLikeMetaData.EndsWith(":") && !looksLikeMetaData.StartsWith("Patent file contains an affidavit/declaration under 37 CFR 1.130(b)"))
                                        throw new UsptoStructureException(string.Format(Resources.USPTODocumentBuilder_Structure_error__the_Meta_key___X___does_not_end_with_a_colon_, looksLikeMetaData));
                                    if (looksLikeMetaData.EndsWith(":"))
                                        parsedMeta = looksLikeMetaData;
                                }
                                else
                                {
                                    // Under Inventors or Assignee, a two-character text whose last
                                    // opened tag was b is wrapped in b tags again before it is
                                    // stored.
                                    if (((parsedMeta.Equals("Inventors:") || parsedMeta.Equals("Assignee:")) &&
                                        chunk.oHTML.Trim().Length == 2 && 
                                        parsedTag.ToUpper().Equals("B")))
                                        chunk.oHTML = "<b>" + chunk.oHTML + "</b>";
                                    // Applicant cells get a field prefix by column, so a row "X",
                                    // "Y" becomes "Name:X" and "City:Y"; columns past 4 pass
                                    // unchanged, and each piece is later joined with CRLF.
                                    if (parsedMeta.Equals("Applicant:"))
                                        switch (relatedMetaField)
                                        {
                                            case 0:
                                                chunk.oHTML = "Name:" + chunk.oHTML.Trim();
                                                break;
                                            case 1:
                                                chunk.oHTML = "City:" + chunk.oHTML.Trim();
                                                break;
                                            case 2:
                                                chunk.oHTML = "State:" + chunk.oHTML.Trim();
                                                break;
                                            case 3:
                                                chunk.oHTML = "Country:" + chunk.oHTML.Trim();
                                                break;
                                            case 4:
                                                chunk.oHTML = "Type:" + chunk.oHTML.Trim();
                                                break;
                                        }
                                    else if (parsedMeta.Equals("Prior Publication:"))
                                    {
                                        // The prior publication table inside Meta uses the same
                                        // flag steps as the PriorPublicationData section but
                                        // produces labelled strings under one key; texts that fit
                                        // no step are blanked, and HandleMetaData ignores empty
                                        // values.
                                        if (chunk.oHTML.Trim().Equals("Publication Date")) 
                                        {
                                            priorPublicationNr = true;
                                            chunk.oHTML = string.Empty;
                                        } 
                                        else if (priorPublicationNr) 
                                        {
                                            chunk.oHTML ="Document Identifier:" + chunk.oHTML.Trim();
                                            priorPublicationDate = true;
                                            priorPublicationNr = false;
                                        } 
                                        else if (priorPublicationDate) 
                                        {
                                            chunk.oHTML = "Publication Date:" + chunk.oHTML.Trim();
                                            priorPublicationDate = false;
                                        }
                                        else
                                        {
                                            chunk.oHTML = string.Empty;
                                        }                                        
                                    }
                                    HandleMetaData(meta, parsedMeta, chunk.oHTML, progressIndicator, datasource);
                                }
                                break;
                            case HTMLTextSection.Examiners:
                                // In the examiner block each colon text switches the label, for
                                // example from primary to assistant examiner, and other texts are
                                // stored under the current label.
                                if (looksLikeMetaData.EndsWith(":"))
                                    parsedMeta = looksLikeMetaData;
                                else
                                    HandleMetaData(meta, parsedMeta, chunk.oHTML, progressIndicator, datasource);
                                break;
                            case HTMLTextSection.RelatedUsptoDocuments:
                                // Until the "Application Number" header is found, texts are only
                                // checked for it; its column becomes the first of four collected
                                // columns.
                                if (relatedMetaFieldClaims == -1)
                                {
                                    if (looksLikeMetaData.Equals("Application Number"))
                                        relatedMetaFieldClaims = relatedMetaField;
                                }
                                else if (relatedMetaField >= relatedMetaFieldClaims && relatedMetaField <= relatedMetaFieldClaims + 3)
                                {
                                    if (!looksLikeMetaData.Equals("Filing Date") && !looksLikeMetaData.Equals("Patent Number") && !looksLikeMetaData.Equals("Issue Date"))
                                    {
                                        if (relatedMetaField == relatedMetaFieldClaims)
                                        {
                                            if (reissueOf)
                                            {
                                                AppendKey(meta, "RelatedUSPTODocuments", "\t", "°" + looksLikeMetaData);
                                                reissueOf = false;
                                            }
                                            else
                                            {
                                                AppendKey(meta, "RelatedUSPTODocuments", "\t", ">" + looksLikeMetaData);
                                            }
                                        }
                                        else
                                        {
                                            AppendKey(meta, "RelatedUSPTODocuments", "\t", looksLikeMetaData);
                                        }                                        
                                    }
                                } else if (looksLikeMetaData.Equals("Reissue of"))
                                    reissueOf = true;
                                break;
                            case HTMLTextSection.ReferencesUsptoDocuments:
                                // Column 0 holds the cited number, columns 1 and 2 further
                                // details, and later columns are ignored; all parts are tab-joined
                                // into one string that ParseMetaSecondStep splits again.
                                if (relatedMetaField == 0)
                                {
                                    if (looksLikeMetaData.Equals("Foreign Patent Documents")) // tricky exception, has no table
                                    {
                                        state = HTMLTextSection.ReferencesForeignPatentDocuments;
                                    }
                                    else if (!looksLikeMetaData.Equals("N/A") && !looksLikeMetaData.Equals("RE") &&
                                             UsptoNumber.TryParse(looksLikeMetaData, out number))
                                    {
                                        AppendKey(meta, "ReferencedUSPTODocuments", "\t", number.ToString());
                                    }
                                    else if (looksLikeMetaData.Equals("N/A") || looksLikeMetaData.Equals("RE"))
                                    {
                                        LogWrite(progressIndicator, datasource, string.Format(
                                            Resources.USPTODocumentBuilder_Structural_error_in_area___X____Invalid_Patent_number___Y___, state, looksLikeMetaData));
                                        AppendKey(meta, "ReferencedUSPTODocuments", "\t", StripHtml(chunk.oHTML, false));
                                    }
                                    else
                                    {
                                        LogWrite(progressIndicator, datasource, string.Format(
                                            Resources.USPTODocumentBuilder_Structural_error_in_area___X____Invalid_Patent_number___Y___, state, looksLikeMetaData));
                                        AppendKey(meta, "ReferencedUSPTODocuments", "\t", StripHtml(chunk.oHTML, false));
                                    }
                                }
                                else if (relatedMetaField == 1)
                                {
                                    AppendKey(meta, "ReferencedUSPTODocuments", "\t", looksLikeMetaData);
                                }
                                else if (relatedMetaField == 2)
                                {
                                    AppendKey(meta, "ReferencedUSPTODocuments", "\t", looksLikeMetaData);
                                }
                                break;
                            case HTMLTextSection.ReferencesOther:
                                // Each text chunk becomes one tab-separated entry.
                                AppendKey(meta, "ReferencedOtherDocuments", "\t", StripHtml(chunk.oHTML, false));
                                break;
                            case HTMLTextSection.ReferencesForeignPatentDocuments:
                                AppendKey(meta,
                                          "ReferencedForeignPatentDocuments", "\t",
                                          StripHtml(chunk.oHTML, false));
                                break;
                            case HTMLTextSection.Claims:
                                // A claim paragraph starts when exactly two br tags preceded the
                                // text or no claim is stored yet; otherwise the text continues the
                                // current claim after a space.
                                if (megDataStat == 2 || !meta.ContainsKey("Claims"))
                                {
                                    // For patents a text such as "3. A device" begins a new claim
                                    // on its own line.
                                    if (!isApplication && Regex.Match(looksLikeMetaData, @"^\d+\.").Success)
                                    {
                                        AppendKey(meta, "Claims", "\n", StripHtml(chunk.oHTML, false));
                                    }
                                    else if (isApplication)
                                    {
                                        // For applications the text must match the claim-marker
                                        // pattern (numbers, bracketed numbers, Roman numerals,
                                        // letter items, "(AMENDED)" and number words among others)
                                        // and must not contain "(CANCELED)" within its first 16
                                        // characters. "2. (canceled)" has it at index 3 and is
                                        // dropped; a claim mentioning it later is kept.
                                        // Application paragraphs failing either test are dropped
                                        // without a log.
                                        if (Regex.Match(looksLikeMetaData, @"^(\[\d+\])*(claim\s|Element\s*#\s*)*\d|^(?:Claim\s:*){0,1}M{0,4}(CM|CD|D?C{0,3})(XC|XL|L?X{0,3})(IX|IV|V?I{0,3})(\.|-|:)|^[a-zA-Z]-{0,2}\s*I*(\d)*(\)|\.|]|-)*\s|^\(AMENDED\)|^\[\d+\]*\s|^\(\d+\)*\s|(?:ONE|One|TWO|Two|THREE|Three|FOUR|Four|FIVE|Five|SIX|Six|SEVEN|Seven|EIGHT|Eight|NINE|Nine|TEN|Ten)(?:\s|:)").Success && 
                                            (((looksLikeMetaData.ToUpper()).IndexOf("(CANCELED)", StringComparison.Ordinal) > 15 ||
                                            (looksLikeMetaData.ToUpper()).IndexOf("(CANCELED)", StringComparison.Ordinal) == -1)))
                                        {
                                            AppendKey(meta, "Claims", "\n",StripHtml(chunk.oHTML, false));
                                        }
                                    }
                                    else if (!meta.ContainsKey("Claims"))
                                    {
                                        if (!looksLikeMetaData.EndsWith(":") && !looksLikeMetaData.ToLower().Equals("claims"))
                                            LogWrite(
                                                progressIndicator,
                                                datasource,
                                                "Skipped content in claims: \"" + looksLikeMetaData + "\"");
                                    }
                                    else
                                    {
                                        // Unnumbered patent text after the first claim is joined
                                        // to the last claim with a space.
                                        AppendKey(
                                            meta, "Claims", " ",
                                            StripHtml(chunk.oHTML, false));
                                    }
                                }
                                else
                                {
                                    AppendKey(meta, "Claims", " ",
                                              StripHtml(chunk.oHTML, false));
                                }
                                break;
                            case HTMLTextSection.Description:
                                KeyValuePair<string, StringBuilder> section;
                                // Text after exactly two br tags with no lowercase letter is taken
                                // as a new section heading, for example "BACKGROUND OF THE
                                // INVENTION". The divider "* * * * *" is skipped with continue,
                                // which moves to the next chunk without resetting megDataStat.
                                if (megDataStat == 2 && !Regex.Match(looksLikeMetaData, @"[a-z]").Success)
                                {
                                    if (looksLikeMetaData.Equals("* * * * *"))
                                        continue;
                                    section = new KeyValuePair<string, StringBuilder>(
                                        StripHtml(chunk.oHTML, false), new StringBuilder());
                                    content.Add(section);
                                }
                                else
                                {
                                    // Body text before any heading goes into an untitled section
                                    // created on demand.
                                    if (content.Count == 0)
                                    {
                                        section = new KeyValuePair<string, StringBuilder>(string.Empty, new StringBuilder());
                                        content.Add(section);
                                    }
                                    else
                                    {
                                        section = content[content.Count - 1];
                                    }
                                    // Joining depends on the last opened tag: after br a paragraph
                                    // break, inside pre the line breaks are kept, otherwise a
                                    // single space.
                                    if (parsedTag.Equals("br"))
                                    {
                                        section.Value.Append("\n\n");
                                        section.Value.Append(StripHtml(chunk.oHTML, false));
                                    }
                                    else if (parsedTag.Equals("pre"))
                                    {
                                        section.Value.Append(StripHtml(chunk.oHTML, true));
                                    }
                                    else
                                    {
                                        section.Value.Append(" ");
                                        section.Value.Append(StripHtml(chunk.oHTML, false));
                                    }
                                }
                                break;
                            case HTMLTextSection.PriorPublicationData:
                                // The same flag steps as under the "Prior Publication:" meta
                                // label, but the identifier and the date each fill their own key
                                // and the header text is dropped.
                                if (chunk.oHTML.Trim().Equals("Publication Date"))
                                {
                                    priorPublicationNr = true;
                                    chunk.oHTML = string.Empty;
                                }
                                else if (priorPublicationNr)
                                {
                                    priorPublicationDate = true;
                                    priorPublicationNr = false;
                                    AppendKey(meta, "PriorPublicationDataDocumentIdentifier", string.Empty, StripHtml(chunk.oHTML, false));
                                }
                                else if (priorPublicationDate)
                                {
                                    priorPublicationDate = false;
                                    AppendKey(meta, "PriorPublicationDataPublicationDate", string.Empty, StripHtml(chunk.oHTML, false));
                                }
                                else
                                {
                                    chunk.oHTML = string.Empty;
                                }                                
                                break;
                            case HTMLTextSection.ForeignApplicationPriorityData:
                                // First-column cells are joined with a tab and others with a
                                // space, so each row becomes one tab-separated entry: rows "A",
                                // "B" and "C", "D" give "A B\tC D".
                                var fillWord = " ";
                                if (relatedMetaField == 0)
                                {
                                    fillWord = "\t";
                                }
                                AppendKey(meta, "ForeignApplicationPriorityData", fillWord, StripHtml(chunk.oHTML, false));
                                break;
                            case HTMLTextSection.ForeignApplicationData:
                                // Rows are separated by semicolons and cells by spaces, matching
                                // the ';' split in ParseMetaSecondStep; the header cells are
                                // skipped by comparing the raw, unstripped chunk text.
                                var addWord = " ";
                                if (relatedMetaField == 0)
                                {
                                    addWord = ";";
                                }
                                if (!chunk.oHTML.Equals("Date") && !chunk.oHTML.Equals("Code") && !chunk.oHTML.Equals("Application Number"))
                                {
                                    AppendKey(meta, "ForeignApplicationData",
                                              addWord, StripHtml(chunk.oHTML, false));
                                }
                                break;
                            case HTMLTextSection.ParentCaseText:
                                // Text following a br is joined with a line feed, other chunks
                                // with a space.
                                AppendKey(meta, "ParentCaseInformation",
                                          parsedTag.Equals("br") ? "\n" : " ",
                                          StripHtml(chunk.oHTML, false));
                                break;
                            case HTMLTextSection.GovernmentInterests:
                                AppendKey(meta, "GovernmentInterests",
                                          parsedTag.Equals("br") ? "\n" : " ",
                                          StripHtml(chunk.oHTML, false));
                                break;
                            // Every enum member has a case above, so this only catches a state
                            // value outside the enum.
                            default:
                                throw new UsptoStructureException(
                                    string.Format(
                                        Resources.USPTODocumentBuilder_Structure_error__Unknown_area___X___,
                                        state));
                        }
                        // Any routed non-empty text resets the br count, apart from the divider
                        // skipped by continue.
                        megDataStat = 0;
                        break;
                    // Comments and scripts are ignored here even though the parser is set to
                    // extract them.
                    case Majestic12.HTMLchunkType.Comment:
                        break;
                    case Majestic12.HTMLchunkType.Script:
                        break;
                }
            }
            return new KeyValuePair<Dictionary<string, string>, List<KeyValuePair<string, StringBuilder>>>(meta, content);
        }

        /// <summary>
        /// Appends onto an existing entry with the filler in between, and stores the first value
        /// alone. Example: adding "1. A" and then "2. B" to Claims with "\n" gives "1. A\n2. B".
        /// </summary>
        private static void AppendKey(IDictionary<string, string> dict, string key, string filler, string value)
        {
            if (dict.ContainsKey(key))
                dict[key] = dict[key] + filler + value;
            else
                dict[key] = value;
        }

        /// <summary>
        /// Maps a page label to a canonical key and appends the normalised value. Empty values,
        /// unknown labels and canonical keys missing from both UsptoMetaValues lists are dropped,
        /// the last two with a log line.
        /// </summary>
        private static void HandleMetaData(IDictionary<string, string> dict, string key, string value, IProcessController progressIndicator, string path)
        {
            if (string.IsNullOrEmpty(value))
                return;
            string newKey;

            // Labels must match exactly, including case and the trailing colon; several page
            // variants map to one key, for example "PCT No.:" and "PCT NO:" both to PCTNo.
            if (key.Equals("Inventors:"))
                newKey = "Inventors";
            else if (key.Equals("Applicant:"))
                newKey = "Applicant";
            else if (key.Equals("Assignee:") || key.Equals("Assignee Name and Adress:"))
                newKey = "Assignee";
            else if (key.Equals("Prior Publication:"))
                newKey = "PriorPublication";
            else if (key.Equals("Family ID:"))
                newKey = "FamilyId";
            else if (key.Equals("Appl. No.:"))
                newKey = "ApplNo";
            else if (key.Equals("Filed:"))
                newKey = "ApplDate";
            else if (key.Equals("Current U.S. Class:") || key.Equals("U.S. Current Class:"))
                newKey = "CurrentUSClassifications";
            else if (key.Equals("Intern'l Class:") || key.Equals("Current International Class:") || key.Equals("Current Intern'l Class:") || key.Equals("International Class:"))
                newKey = "CurrentInternationalClassifications";
            else if (key.Equals("Current CPC Class:"))
                newKey = "CurrentCooperativePatentClassifications";
            else if (key.Equals("Field of Search:"))
                newKey = "FieldOfSearch";
            else if (key.Equals("Primary Examiner:"))
                newKey = "PrimaryExaminer";
            else if (key.Equals("Assistant Examiner:"))
                newKey = "AssistantExaminer";
            else if (key.Equals("Attorney, Agent or Firm:"))
                newKey = "AttorneyOrAgent";
            else if (key.Equals("PCT Filed:"))
                newKey = "PCTFiled";
            else if (key.Equals("PCT No.:") || key.Equals("PCT NO:"))
                newKey = "PCTNo";
            else if (key.Equals("PCT Pub. No.:") || key.Equals("PCT PUB.NO.:"))
                newKey = "PCTPubNo";
            else if (key.Equals("PCT Pub. Date:") || key.Equals("PCT PUB. Date:"))
                newKey = "PCTPubDate";
            else if (key.Equals("371(c)(1),(2),(4) Date:") || key.Equals("371 Date:"))
                newKey = "371Date";
            else if (key.Equals("102(e) Date:"))
                newKey = "102Date";
            else if (key.Equals("Correspondence Name and Address:") || key.Equals("Correspondence Address:"))
                newKey = "CorrespondenceNameAndAddress";
            else if (key.Equals("Serial No.:"))
                newKey = "SerialNo";
            else if (key.Equals("Series Code:"))
                newKey = "SeriesCode";
            else if (key.Equals("U.S. Class at Publication:") || key.Equals("Class at Publication:"))
                newKey = "USClassAtPublication";
            else
            {
                LogWrite(progressIndicator, path, 
                         string.Format(
                             Resources.USPTODocumentBuilder_Note__Please_update_program__unknown_meta_key____X___found_,
                             key));
                return;
            }

            if (!UsptoMetaValues.MetaDataValueFields.Contains(newKey) && !UsptoMetaValues.MetaDataListValueFields.Contains(newKey))
            {
                LogWrite(progressIndicator, path, 
                         string.Format(
                             Resources.USPTODocumentBuilder_Note__New_meta_key____X___is_used__Please_adapt_all_other_Modules_,
                             newKey));
                return;
            }

            // Person and organisation fields are joined with CRLF, which the name list parsers
            // later use as the boundary between name and location. All other keys are concatenated
            // with no separator, and only the correspondence address keeps its line breaks.
            var separator = string.Empty;
            var allowNl = false;

            if (newKey.Equals("Assignee") || newKey.Equals("Inventors"))
                separator = "\r\n";
            else if (newKey.Equals("Applicant"))
                separator = "\r\n";
            else if (newKey.Equals("PriorPublication"))
                separator = "\r\n";
            else if (newKey.Equals("CorrespondenceNameAndAddress"))
                allowNl = true;
            
            AppendKey(dict, newKey, separator, StripHtml(value, allowNl));
        }

        /// <summary>
        /// Copies each collected section into the document content in page order, with the heading
        /// as key and the gathered text as body.
        /// </summary>
        private static void ParseDescriptionSecondStep(IEnumerable<KeyValuePair<string, StringBuilder>> content, IDocument builder)
        {
            foreach (var content2 in content)
            {
                builder.Content.Add(content2.Key, content2.Value.ToString());
            }
        }

        /// <summary>
        /// Turns raw meta strings into document values. List fields are split by their own
        /// separator or name parser, ApplDate is parsed again, and everything else is copied
        /// unchanged. A list that comes out empty is removed, so later checks treat it as absent.
        /// </summary>
        private static void ParseMetaSecondStep(IDictionary<string, string> meta, IDocument document)
        {
            foreach (var metaRow in meta.Keys)
            {
                if (metaRow.Equals("Inventors"))
                {
                    // A CorrespondenceNameAndAddress or KindCode entry selects the application
                    // layout of the inventor list, otherwise the patent layout is used; Assignee
                    // below follows the same rule.
                    if (meta.ContainsKey("CorrespondenceNameAndAddress") || meta.ContainsKey("KindCode"))
                    {
                        document.Meta.ListValues[metaRow] = ParseApplicationInventorNameList(meta[metaRow]);
                    }
                    else
                    {
                        document.Meta.ListValues[metaRow] = ParsePatentInventorNameList(meta[metaRow]);
                    }
                }
                else if (metaRow.Equals("ApplDate"))
                {
                    Date tryParse;
                    // ApplDate is stored in Date's form when it parses; otherwise a preset value
                    // is looked up for a few listed numbers, and for any other number the key is
                    // left out.
                    if (Date.TryParse(meta[metaRow], out tryParse))
                    {
                        document.Meta.Values["ApplDate"] = tryParse.ToString();
                    }
                    else
                    {
                        // handfix
                        switch (meta["Number"])
                        {
                            case "3,576,183": document.Meta.Values["ApplDate"] = "1969-10-31";
                                break;
                            case "3,585,634": document.Meta.Values["ApplDate"] = "1968-07-31";
                                break;
                            case "3,611,274": document.Meta.Values["ApplDate"] = "1970-02-28";
                                break;
                            case "3,637,332": document.Meta.Values["ApplDate"] = "1970-07-28";
                                break;
                            case "3,691,970": document.Meta.Values["ApplDate"] = "1969-08-05";
                                break;
                            case "3,758,123": document.Meta.Values["ApplDate"] = "1970-02-19";
                                break;
                            case "3,758,597": document.Meta.Values["ApplDate"] = "1969-10-09";
                                break;
                            case "3,817,370": document.Meta.Values["ApplDate"] = "1972-11-13";
                                break;
                            case "4,097,268": document.Meta.Values["ApplDate"] = "1977-02-24";
                                break;
                            case "4,294,903": document.Meta.Values["ApplDate"] = "1980-06-30";
                                break;
                            case "4,358,383": document.Meta.Values["ApplDate"] = "1981-02-28";
                                break;
                            case "4,398,564": document.Meta.Values["ApplDate"] = "1981-09-30";                                
                                break;
                            case "4,861,292": document.Meta.Values["ApplDate"] = "1988-07-18";
                                break;
                            case "5,010,675": document.Meta.Values["ApplDate"] = "1990-02-28";
                                break;
                            case "5,113,979": document.Meta.Values["ApplDate"] = "1991-02-20";
                                break;
                            case "5,113,883": document.Meta.Values["ApplDate"] = "1991-02-22";
                                break;
                            case "5,187,147": document.Meta.Values["ApplDate"] = "1991-05-31";
                                break;
                            case "5,300,216": document.Meta.Values["ApplDate"] = "1993-03-01";
                                break;
                        }
                    }
                }
                else if (metaRow.Equals("CurrentUSClassifications") || metaRow.Equals("USClassAtPublication") ||
                    metaRow.Equals("CurrentInternationalClassifications") || metaRow.Equals("CurrentCooperativePatentClassifications"))
                {
                    // Classification fields are semicolon-separated lists.
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { ';' }, meta[metaRow]);
                }
                else if (metaRow.Equals("Claims"))
                {
                    document.Meta.ListValues[metaRow] = ParseClaimList(meta[metaRow]);
                }
                else if (metaRow.Equals("RelatedUSPTODocuments"))
                {
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { '\t' }, meta[metaRow]);
                }
                else if (metaRow.Equals("ReferencedUSPTODocuments"))
                {
                    // Cited US documents are split on tabs like the other reference lists, but
                    // with minCharLimit false.
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { '\t' }, meta[metaRow], false);
                }
                else if (metaRow.Equals("ReferencedOtherDocuments"))
                {
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { '\t' }, meta[metaRow]);
                }
                else if (metaRow.Equals("ReferencedForeignPatentDocuments"))
                {
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { '\t' }, meta[metaRow]);
                }
                else if (metaRow.Equals("AttorneyOrAgent"))
                {
                    // Attorneys and agents are split on commas.
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { ',' }, meta[metaRow]);
                }
                else if (metaRow.Equals("ForeignApplicationPriorityData"))
                {
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { '\t' }, meta[metaRow]);
                }
                else if (metaRow.Equals("ForeignApplicationData"))
                {
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { ';' }, meta[metaRow]);
                }
                else if (metaRow.Equals("Assignee"))
                {
                    if (meta.ContainsKey("CorrespondenceNameAndAddress") || meta.ContainsKey("KindCode"))
                    {
                        // Application assignees become one entry per line; patent assignees go
                        // through the bracket-aware parser.
                        document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { '\n' }, meta[metaRow]);
                    }
                    else
                    {
                        document.Meta.ListValues[metaRow] = ParsePatentAssigneeNameList(meta[metaRow]);
                    }
                } 
                else if (metaRow.Equals("CorrespondenceNameAndAddress"))
                {
                    document.Meta.ListValues[metaRow] = ParseSeparatedList(new[] { '\n' }, meta[metaRow]);
                }
                else
                {
                    // Every key not listed above, such as Number, Title, Abstract or KindCode, is
                    // stored as a single value.
                    document.Meta.Values[metaRow] = meta[metaRow];
                }
                string[] o;
                // Empty lists are dropped so that CheckMeta sees a claims section without entries
                // as missing.
                if (document.Meta.ListValues.TryGetValue(metaRow, out o))
                {
                    if(o.Length == 0)
                        document.Meta.ListValues.Remove(metaRow);
                }
            }
        }

        /// <summary>
        /// Splits a raw list on the given separators after repairing entity remnants. One of the
        /// "?apos;" or "?amp;" forms is replaced, apos checked first, and the "@$" forms only when
        /// "@$" occurs after the first character. Each part goes through StripHtml, empty parts are
        /// dropped and trailing semicolons are cut. Example: "G06F 3/01;;H04L 9/00;" split on ';'
        /// gives "G06F 3/01" and "H04L 9/00".
        /// </summary>
        internal static string[] ParseSeparatedList(char[] separators, string list, bool minCharLimit = true)
        {
            if (list.Contains("?apos;"))
            {
                list = list.Replace("?apos;", "'");
            }
            else if (list.Contains("?amp;"))
            {
                list = list.Replace("?amp;", "&");
            }

            if (list.IndexOf("@$", StringComparison.Ordinal) > 0)
            {
                if (list.Contains("@$amp;"))
                    list = list.Replace("@$amp;", "&");
                else if (list.Contains("@$apos;"))
                    list = list.Replace("@$apos;", "'");
            }
            var rawEntries = list.Split(separators, StringSplitOptions.RemoveEmptyEntries);
            var entries = new List<string>();
            foreach (var rawEntry in rawEntries)
            {
                string entry = StripHtml(rawEntry, false);
                if (minCharLimit && entry.Length >= 2)
                {
                    entries.Add(entry.TrimEnd(';'));
                }
                else if (!string.IsNullOrEmpty(entry))
                {
                    entries.Add(entry.TrimEnd(';'));
                }
            }
            return entries.ToArray();
        }

        internal static string[] ParseClaimList(string list, bool minCharLimit = true)
        {
            if (list.Contains("?apos;"))
            {
                list = list.Replace("?apos;", "'");
            }
            else if (list.Contains("?amp;"))
            {
                list = list.Replace("?amp;", "&");
            }

            if (list.IndexOf("@$", StringComparison.Ordinal) > 0)
            {
                if (list.Contains("@$amp;"))
                    list = list.Replace("@$amp;", "&");
                else if (list.Contains("@$apos;"))
                    list = list.Replace("@$apos;", "'");
            }

            var rawEntries = list.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
            var entries = new List<string>();
            foreach (var rawEntry in rawEntries)
            {
                string entry = StripHtml(rawEntry, false);
                if (rawEntry.ToUpper().Equals("I CLAIM:"))
                {
                    continue;
                }
                if (minCharLimit && entry.Length >= 2)
                {
                    entries.Add(entry.TrimEnd(';'));
                }
                else if (!string.IsNullOrEmpty(entry))
                {
                    entries.Add(entry.TrimEnd(';'));
                }
            }
            return entries.ToArray();
        }

        /// <summary>
        /// Parses the patent-style inventor list: a CR ends a name, and a comma at bracket depth
        /// zero ends a location, emitting "name; location". Example: "Smith; John\r\n(Springfield,
        /// IL), Doe; Jane\r\n(Dover, DE)" gives "Smith, John; Springfield; IL" and "Doe, Jane;
        /// Dover; DE".
        /// </summary>
        internal static string[] ParsePatentInventorNameList(string inventors)
        {
            if (inventors.IndexOf("@$", StringComparison.Ordinal) > 0 && inventors.Contains("@$apos;"))
                inventors = inventors.Replace("@$apos;", "'");

            var entries = new List<string>();
            var region = InventorNameListArea.Name;
            var buffer = new StringBuilder();
            var lastEntry = string.Empty;
            int bracketCount = 0;
            foreach (var c in inventors)
            {
                // Only the first CR after a name switches to Location; further CRs while reading a
                // location are dropped, as are all LFs.
                if (c.Equals('\r'))
                {
                    if (region == InventorNameListArea.Name)
                    {
                        region = InventorNameListArea.Location;
                        lastEntry = FormatNameString(buffer, new[] { ';' });
                        buffer.Clear();
                    }
                    continue;
                }
                if (c.Equals('\n'))
                {
                    continue;
                }
                // Commas inside brackets belong to the location, as in "(Springfield, IL)".
                if (c.Equals(',') && bracketCount == 0 && region == InventorNameListArea.Location && buffer.Length > 0)
                {
                    region = InventorNameListArea.Name;
                    // A buffer starting with ", N/A(" has those six characters dropped before
                    // formatting.
                    if (buffer[0].Equals(','))
                        if (buffer[1].Equals(' '))
                            if (buffer[2].Equals('N'))
                                if (buffer[3].Equals('/'))
                                    if (buffer[4].Equals('A'))
                                        if (buffer[5].Equals('('))
                                            buffer.Remove(0, 6);
                    var locationEntry = FormatLocationString(buffer);
                    buffer.Clear();
                    entries.Add(lastEntry + "; " + locationEntry);
                    continue;
                }
                if (c.Equals('('))
                {
                    bracketCount++;
                }
                if (c.Equals(')'))
                {
                    bracketCount--;
                }
                
                buffer.Append(c);
            }

            // The last location has no trailing comma, so it is flushed here when both a name and
            // location text exist.
            if (lastEntry.Length > 0 && buffer.Length > 0)
            {
                var locationEntry = FormatLocationString(buffer);
                entries.Add(lastEntry + "; " + locationEntry);
            }
            return entries.ToArray();
        }

        /// <summary>
        /// Parses the assignee list: a CR ends a name, and the location runs until its brackets
        /// close, at which point "name; location" is emitted without the closing bracket. Example:
        /// "Acme Corp.\r\n(Springfield, IL)" gives "Acme Corp.; Springfield; IL". Entries are only
        /// emitted when a bracket closes.
        /// </summary>
        internal static string[] ParsePatentAssigneeNameList(string inventors)
        {
            if (inventors.IndexOf("@$", StringComparison.Ordinal) > 0 && inventors.Contains("@$apos;"))
                inventors = inventors.Replace("@$apos;", "'");

            var entries = new List<string>();
            var region = InventorNameListArea.Name;
            var buffer = new StringBuilder();
            var lastEntry = string.Empty;
            var bracketCount = 0;
            foreach (var c in inventors)
            {
                if (c.Equals('\r'))
                {
                    if (region == InventorNameListArea.Name)
                    {
                        region = InventorNameListArea.Location;
                        lastEntry = FormatNameString(buffer, new[] { ';' });
                        buffer.Clear();
                    }
                    else if (region == InventorNameListArea.Location && bracketCount == 0)
                    {
                        region = InventorNameListArea.Name;
                    }
                    continue;
                }
                if (c.Equals('\n'))
                {
                    continue;
                }
                if (region == InventorNameListArea.Location && c.Equals('('))
                {
                    bracketCount++;
                    buffer.Append(c);
                    continue;
                }
                if (region == InventorNameListArea.Location && c.Equals(')'))
                {
                    bracketCount--;
                    if (bracketCount == 0)
                    {
                        var locationEntry = FormatLocationString(buffer);
                        buffer.Clear();
                        entries.Add(lastEntry + "; " + locationEntry);
                        continue;
                    }
                }
                // Leading commas and spaces are dropped so the separator after one entry does not
                // start the next name.
                if (buffer.Length == 0 && (c.Equals(',') || c.Equals(' ')))
                    continue;
                buffer.Append(c);
            }

            return entries.ToArray();
        }

        /// <summary>
        /// Parses the application-style inventor list: a CR followed, after its LF, directly by ';'
        /// is the boundary marker. The first marker ends the name and the next ends the location
        /// and emits the entry. Other semicolons stay in the text, and any other character clears
        /// the pending CR. Example: "Doe, Jane\r\n;Dover, DE" gives "Doe, Jane; Dover; DE" through
        /// the final flush.
        /// </summary>
        internal static string[] ParseApplicationInventorNameList(string inventors)
        {
            if (inventors.IndexOf("@$", StringComparison.Ordinal) > 0 && inventors.Contains("@$apos;"))
                inventors = inventors.Replace("@$apos;", "'");

            var entries = new List<string>(); 
            bool newLineCount = false;
            var region = InventorNameListArea.Name;
            var buffer = new StringBuilder();            
            var lastEntry = string.Empty;
            string locationEntry; 
            foreach (var c in inventors)
            {
                if (c.Equals('\r'))
                {
                    newLineCount = true;
                    continue;
                }
                if (c.Equals('\n'))
                {
                    continue;
                }
                if (c.Equals(';'))
                {
                    if (newLineCount && region == InventorNameListArea.Name)
                    {
                        newLineCount = false;
                        region = InventorNameListArea.Location;
                        // Names in this layout are split on both commas and semicolons.
                        lastEntry = FormatNameString(buffer, new[] { ',', ';' });
                        buffer.Clear();
                        continue;
                    }
                    if (newLineCount)
                    {
                        newLineCount = false;
                        region = InventorNameListArea.Name;
                        locationEntry = FormatLocationString(buffer);
                        buffer.Clear();
                        entries.Add(lastEntry + "; " + locationEntry);
                        continue;
                    }
                    buffer.Append(c);
                    continue;
                }
                newLineCount = false;
                buffer.Append(c);
            }
            if (lastEntry.Length > 0 && buffer.Length > 0)
            {
                locationEntry = FormatLocationString(buffer);
                entries.Add(lastEntry + "; " + locationEntry);
            }
            return entries.ToArray();
        }

        /// <summary>
        /// Formats "first, ..., last" as "first, ...; last". It removes a leading "(" from the
        /// first part and a trailing ")" from the last, and turns semicolons in the first part into
        /// commas. A last part longer than two characters is replaced by its UsStates entry when
        /// its upper-case form is a key. Example: "(Springfield, IL)" gives "Springfield; IL".
        /// </summary>
        private static string FormatLocationString(StringBuilder locationString)
        {
            var splitplace = locationString.ToString().Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            // A single part only loses a leading bracket, and its semicolons become commas.
            if (splitplace.Length == 1)
            {
                if (splitplace[0].StartsWith("("))
                {
                    return splitplace[0].Remove(0, 1).Trim().Replace(';', ',');
                }
                return splitplace[0].Trim().Replace(';', ',');
            }

            var country = splitplace.Last().Trim();
            if(country.EndsWith(")") && country.Length >= 3)
                country = country.Remove(country.Length - 1);
            if (country.Length > 2 && UsStates.States.ContainsKey(country.ToUpper()))
                country = UsStates.States[country.ToUpper()];

            var sb = new StringBuilder();
            for (var i = 0; i < splitplace.Length - 1; i++)
            {
                if(i > 0)
                {
                    sb.Append(", ");
                    sb.Append(splitplace[i].Trim());
                } 
                else if (i == 0)
                {
                    if (splitplace[i].StartsWith("("))
                    {
                        sb.Append(splitplace[i].Remove(0, 1).Trim());
                    }
                    else
                    {
                        sb.Append(splitplace[i].Trim());
                    }

                    // Replace works on the builder as it is at this point, which holds only the
                    // first part.
                    sb.Replace(';', ',');
                }
            }
            sb.Append("; " + country);
            return sb.ToString();
        }

        /// <summary>
        /// Splits a name on the separators and joins the parts as "first, second third ...". "Doe;
        /// Jane; Q" gives "Doe, Jane Q", a single part is just trimmed, and an empty buffer gives
        /// an empty string.
        /// </summary>
        private static string FormatNameString(StringBuilder nameString, char[] separator)
        {
            var splitplace = nameString.ToString().Split(separator, StringSplitOptions.RemoveEmptyEntries);
            if (splitplace.Length == 1)
            {
                return splitplace[0].Trim();
            }

            var formatedName = new StringBuilder();
            for (var i = 0; i < splitplace.Length; i++)
            {
                if (i == 1)
                {
                    formatedName.Append(", "); 
                }
                else if (i > 1)
                {
                    formatedName.Append(" ");
                }
                var name = splitplace[i];
                formatedName.Append(name.Trim());
            }
            return formatedName.ToString();
        }


        /// <summary>
        /// Requires Number, a claim list and an Abstract. Documents listed in BrokenDocuments are
        /// exempt from the claim or abstract rule, and two application numbers get a preset claim
        /// text instead of failing.
        /// </summary>
        private static void CheckMeta(IDocument document)
        {
            if (!document.Meta.Values.ContainsKey("Number"))
            {
                throw new Exception(Resources.USPTODocumentBuilder_UPSTO_Document_Error__Document_does_not_contain_a_number_);
            }
            if (!document.Meta.ListValues.ContainsKey("Claims")) // allowed in uspto resources
            {
                // Missing claims include a claim list that came out empty, since
                // ParseMetaSecondStep removes empty lists.
                if (document.Meta.Values["Number"].Equals("20200380861"))
                {
                    document.Meta.ListValues["Claims"] = new[] { "This is also to claim that such traffic control can be achieved either by direct telecommunication between those afore-mentioned vehicles installed with electronic signal devices and the traffic lights equipped with electronic signal receivers, or by telecommunication between a central station with real-time geo information of the above-mentioned vehicles and the traffic lights equipped with electronic signal receivers." };
                }
                else if (document.Meta.Values["Number"].Equals("20190203372"))
                {
                    document.Meta.ListValues["Claims"] = new[] { "9 (Original): A coating solution for coating a clad steel comprising in percent by weight (wt %), acrylic resin of 40 to 50%, TiO.sub.2 of 10 to 15%, epoxy resin of 10 to 15%, melamine curing agent of 10 to 20%, aromatic solvent of 5 to 10%, and cyclohexanone of 10 to 15%." };
                }
                else if (!BrokenDocuments.MissingClaimsHashSet.Contains(document.Meta.Values["Number"]))
                {
                    throw new Exception(Resources.USPTODocumentBuilder_UPSTO_Document_Error__The_document_does_not_contain_any_claims_);
                }
            }
            // Abstract is looked up in Meta.Values because ParseMetaSecondStep copies it as a
            // plain value.
            if (!document.Meta.Values.ContainsKey("Abstract") && !BrokenDocuments.MissingAbstractHashSet.Contains(document.Meta.Values["Number"])) // can be omitted in uspto patents, but how usefull is a Patent without an abstract?
            {
                throw new Exception(Resources.USPTODocumentBuilder_UPSTO_Document_Error__The_Document_does_not_contain_an_Abstract_);
            }
        }

        /// <summary>
        /// Requires at least one description section; documents listed as missing a specification
        /// are exempt, and so is any document carrying ParentCaseInformation.
        /// </summary>
        private static void CheckContent(IDocument document)
        {
            if (BrokenDocuments.MissingSpecificationHashSet.Contains(document.Meta.Values["Number"]))
                return;
            if (document.Content?.Chapters == null || document.Content.Chapters.Count == 0)
            {
                if (!document.Meta.Values.ContainsKey("ParentCaseInformation"))
                {
                    throw new Exception(
                    Resources.USPTODocumentBuilder_The_Document_does_not_contain_a_Specification_Part_);
                }                
            }
        }

        /// <summary>
        /// Phases of the name list parsers: Name collects a person or organisation, and Location
        /// collects the place that follows it.
        /// </summary>
        private enum InventorNameListArea
        {
            None,
            Name,
            Location
        }
    }
}
