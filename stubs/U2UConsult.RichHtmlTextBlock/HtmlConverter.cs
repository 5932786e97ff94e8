// Stand-in for the HTML rich text box of the U2UConsult.RichHtmlTextBlock library, written for
// this project: turns the HTML the services send into FlowDocument blocks. Paragraphs (p, div),
// line breaks, bold, italic, headings h1-h6, links (http, https, mailto; opened in the browser),
// lists (ul, ol, li) and entities are kept; other tags are dropped, and comments, scripts and
// styles are dropped with their content. Whitespace collapses as in a browser.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Documents;

namespace U2UConsult.RichHtmlTextBlock.HTMLParser
{
    /// <summary>
    /// Strips comments and script, style and head elements with their content, then reads the rest
    /// as a flat run of tag and text tokens. Formatting lives in fields that each text run reads as
    /// it is added: bold and italic nesting depths, the heading scale, the current link and a stack
    /// of open lists. Block tags only end the current paragraph, and the next run opens a new one
    /// in the innermost list item or at the document root.
    /// </summary>
    internal sealed class HtmlConverter
    {
        private static readonly Regex Ignored = new Regex(@"<!--.*?-->|<(script|style|head)\b[^>]*>.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex Token = new Regex(@"<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|[^<]+|<", RegexOptions.Singleline);
        private static readonly Regex Href = new Regex(@"\bhref\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        private static readonly Regex Space = new Regex(@"\s+");
        private static readonly double[] HeadingScale = { 2.0, 1.5, 1.17, 1.0, 0.83, 0.67 };

        private readonly BlockCollection root;
        private readonly double fontSize;
        private readonly Stack<List> lists = new Stack<List>();
        private Paragraph paragraph;
        private int bold;
        private int italic;
        private double heading;
        private Uri link;

        private HtmlConverter(BlockCollection root, double fontSize)
        {
            this.root = root;
            this.fontSize = fontSize;
        }

        public static void Fill(FlowDocument document, string html, double fontSize)
        {
            document.Blocks.Clear();
            HtmlConverter converter = new HtmlConverter(document.Blocks, fontSize);
            foreach (Match token in Token.Matches(Ignored.Replace(html ?? string.Empty, string.Empty)))
            {
                if (token.Groups[2].Success)
                {
                    converter.Tag(token.Groups[2].Value.ToLowerInvariant(), token.Groups[1].Length > 0, token.Groups[3].Value);
                }
                else
                {
                    converter.Text(token.Value);
                }
            }
        }

        private void Tag(string name, bool closing, string attributes)
        {
            int step = closing ? -1 : 1;
            switch (name)
            {
                case "br":
                    Add(new LineBreak());
                    break;
                case "p":
                case "div":
                case "li":
                    paragraph = null;
                    if (name == "li" && !closing && lists.Count > 0)
                    {
                        lists.Peek().ListItems.Add(new ListItem());
                    }
                    break;
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                case "h6":
                    paragraph = null;
                    heading = closing ? 0 : HeadingScale[name[1] - '1'];
                    break;
                case "b":
                case "strong":
                    bold = Math.Max(0, bold + step);
                    break;
                case "i":
                case "em":
                    italic = Math.Max(0, italic + step);
                    break;
                case "a":
                    link = closing ? null : LinkOf(attributes);
                    break;
                case "ul":
                case "ol":
                    paragraph = null;
                    if (!closing)
                    {
                        List list = new List { MarkerStyle = name == "ol" ? TextMarkerStyle.Decimal : TextMarkerStyle.Disc };
                        Blocks().Add(list);
                        lists.Push(list);
                    }
                    else if (lists.Count > 0)
                    {
                        lists.Pop();
                    }
                    break;
            }
        }

        private void Text(string raw)
        {
            string text = WebUtility.HtmlDecode(Space.Replace(raw, " "));
            if (paragraph == null)
            {
                text = text.TrimStart();
            }
            if (text.Length == 0)
            {
                return;
            }
            Run run = new Run(text);
            if (bold > 0 || heading > 0)
            {
                run.FontWeight = FontWeights.Bold;
            }
            if (italic > 0)
            {
                run.FontStyle = FontStyles.Italic;
            }
            if (link == null)
            {
                Add(run);
                return;
            }
            Hyperlink hyperlink = new Hyperlink(run) { NavigateUri = link };
            hyperlink.RequestNavigate += (s, e) =>
            {
                Process.Start(e.Uri.AbsoluteUri);
                e.Handled = true;
            };
            Add(hyperlink);
        }

        private void Add(Inline inline)
        {
            if (paragraph == null)
            {
                paragraph = new Paragraph();
                if (heading > 0)
                {
                    paragraph.FontSize = fontSize * heading;
                }
                Blocks().Add(paragraph);
            }
            paragraph.Inlines.Add(inline);
        }

        private BlockCollection Blocks()
        {
            if (lists.Count == 0)
            {
                return root;
            }
            List list = lists.Peek();
            if (list.ListItems.Count == 0)
            {
                list.ListItems.Add(new ListItem());
            }
            return list.ListItems.LastListItem.Blocks;
        }

        private static Uri LinkOf(string attributes)
        {
            Match match = Href.Match(attributes);
            string value = WebUtility.HtmlDecode(match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value).Trim();
            Uri uri;
            if (match.Success && Uri.TryCreate(value, UriKind.Absolute, out uri)
                && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps || uri.Scheme == Uri.UriSchemeMailto))
            {
                return uri;
            }
            return null;
        }
    }
}
