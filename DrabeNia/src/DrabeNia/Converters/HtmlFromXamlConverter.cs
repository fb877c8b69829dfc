/*
 * ConvertXamlToHtml parses the XAML with XElement.Parse and hands the root to WriteElement.
 * WriteElement recurses depth-first, appending everything to one shared StringBuilder. Each
 * element's local name is looked up in Tags to choose an HTML tag, and its attributes in Styles to
 * build an inline style, with StyleValue adapting each value. All text and attribute values are
 * HTML-encoded as they are written. Malformed XAML makes XElement.Parse throw before any output is
 * built.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace DrabeNia.Converters
{
    /// <summary>
    /// Turns flow document XAML (as TextRange saves it) into HTML for an e-mail body: paragraphs,
    /// runs, spans, bold, italic, underline, line breaks, hyperlinks, lists and tables, with their
    /// font, colour and alignment written as inline styles. Elements it does not know give their
    /// content only.
    /// </summary>
    public static class HtmlFromXamlConverter
    {
        /// <summary>
        /// Keys are local names, so the XAML namespace does not matter. A name not found here
        /// yields a null tag, which is what makes an element write only its content.
        /// </summary>
        private static readonly Dictionary<string, string> Tags = new Dictionary<string, string>
        {
            { "FlowDocument", "div" }, { "Section", "div" }, { "Paragraph", "p" }, { "Run", "span" }, { "Span", "span" },
            { "Bold", "b" }, { "Italic", "i" }, { "Underline", "u" }, { "LineBreak", "br" }, { "Hyperlink", "a" },
            { "List", "ul" }, { "ListItem", "li" }, { "Table", "table" }, { "TableRowGroup", "tbody" },
            { "TableRow", "tr" }, { "TableCell", "td" },
        };

        /// <summary>
        /// Only these attributes reach the style, and any others, such as Margin, are dropped.
        /// </summary>
        private static readonly Dictionary<string, string> Styles = new Dictionary<string, string>
        {
            { "FontFamily", "font-family" }, { "FontSize", "font-size" }, { "FontWeight", "font-weight" },
            { "FontStyle", "font-style" }, { "Foreground", "color" }, { "Background", "background-color" },
            { "TextAlignment", "text-align" }, { "TextDecorations", "text-decoration" },
        };

        /// <summary>
        /// Converts the XAML; with asFullDocument the result is wrapped in html and body elements.
        /// </summary>
        public static string ConvertXamlToHtml(string xamlString, bool asFullDocument)
        {
            var html = new StringBuilder();
            WriteElement(XElement.Parse(xamlString), html);

            // The StringBuilder goes into the interpolation through its ToString.
            return asFullDocument ? $"<html><body>{html}</body></html>" : html.ToString();
        }

        private static void WriteElement(XElement element, StringBuilder html)
        {
            string tag;
            Tags.TryGetValue(element.Name.LocalName, out tag);

            // A LineBreak is written self-closed, so its attributes and any children are never
            // visited.
            if (tag == "br")
            {
                html.Append("<br />");
                return;
            }

            if (tag != null)
            {
                // The cast gives null when MarkerStyle is absent, so a List is a ul unless the
                // value is exactly Decimal.
                if (tag == "ul" && (string)element.Attribute("MarkerStyle") == "Decimal")
                {
                    tag = "ol";
                }

                html.Append('<').Append(tag);
                var href = (string)element.Attribute("NavigateUri");
                // An href is written for a hyperlink only when NavigateUri is present. The value
                // is encoded so that a quote cannot end the attribute.
                if (tag == "a" && href != null)
                {
                    html.Append(" href=\"").Append(WebUtility.HtmlEncode(href)).Append('"');
                }

                // Attributes keep their document order. For example, FontSize="14" then
                // Foreground="#FF112233" give font-size:14px;color:#112233.
                var style = string.Join(";", element.Attributes()
                    .Where(a => Styles.ContainsKey(a.Name.LocalName))
                    .Select(a => $"{Styles[a.Name.LocalName]}:{StyleValue(a.Name.LocalName, a.Value)}"));
                if (style.Length > 0)
                {
                    // The style is encoded as a whole, so a quoted font name becomes &quot; inside
                    // the attribute.
                    html.Append(" style=\"").Append(WebUtility.HtmlEncode(style)).Append('"');
                }

                html.Append('>');
            }

            foreach (var node in element.Nodes())
            {
                // Text and child elements are written in document order, so mixed content such as
                // a Run inside a Paragraph's text keeps its place.
                if (node is XText text)
                {
                    html.Append(WebUtility.HtmlEncode(text.Value));
                }
                else if (node is XElement child && !child.Name.LocalName.Contains("."))
                {
                    // Property elements such as Table.Columns hold no text.
                    WriteElement(child, html);
                }
            }

            if (tag != null)
            {
                // Because tag was reassigned for decimal lists, an ol closes as ol, and the
                // recursion keeps the closing tags nested.
                html.Append("</").Append(tag).Append('>');
            }
        }

        private static string StyleValue(string property, string value)
        {
            switch (property)
            {
                case "FontSize":
                    // The bare number is taken as CSS pixels, so 14 becomes 14px.
                    return value + "px";
                case "TextAlignment":
                    // Left, Right, Center and Justify become their lowercase CSS names, for
                    // example Center becomes center.
                    return value == "Justify" ? "justify" : value.ToLowerInvariant();
                case "TextDecorations":
                    // For example, Underline becomes underline.
                    return value.ToLowerInvariant();
                // For example, #FF102030 drops its alpha pair to become #102030, while named
                // colours and values of any other length pass through unchanged.
                case "Foreground":
                case "Background":
                    // XAML writes colours as #AARRGGBB; HTML takes #RRGGBB.
                    return value.Length == 9 && value[0] == '#' ? "#" + value.Substring(3) : value;
                default:
                    // FontFamily, FontWeight and FontStyle pass through unchanged, for example
                    // Bold gives font-weight:Bold.
                    return value;
            }
        }
    }
}
