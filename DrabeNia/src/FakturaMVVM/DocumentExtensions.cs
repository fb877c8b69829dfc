/*
 * Converts between the LINQ to XML XDocument and the DOM XmlDocument in both directions by
 * streaming one through a reader into the other, without serializing to text.
 */
using System.Xml.Linq;
using System.Xml;

namespace FakturaMVVM
{
    public static class DocumentExtensions
    {
        public static XmlDocument ToXmlDocument(this XDocument xDocument)
        {
            var xmlDocument = new XmlDocument();
            using (var xmlReader = xDocument.CreateReader())
            {
                xmlDocument.Load(xmlReader);
                return xmlDocument;
            }
        }

        public static XDocument ToXDocument(this XmlDocument xmlDocument)
        {
            using (var nodeReader = new XmlNodeReader(xmlDocument))
            {
                // MoveToContent skips the declaration, comments and whitespace before the root, so
                // the resulting XDocument starts at the root element.
                nodeReader.MoveToContent();
                return XDocument.Load(nodeReader);
            }
        }
    }
}
