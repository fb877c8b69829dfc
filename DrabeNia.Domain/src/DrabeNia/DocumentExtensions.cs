/*
 * Converts between the LINQ to XML XDocument and the DOM XmlDocument in both directions by
 * streaming one model's nodes through a reader into the other.
 */
using System.Xml;
using System.Xml.Linq;

namespace DrabeNia
{
    public static class DocumentExtensions
	{
		public static XmlDocument ToXmlDocument(this XDocument xDocument)
		{
			var xmlDocument = new XmlDocument();
			using (var xmlReader = xDocument.CreateReader())
			{
				xmlDocument.Load(xmlReader);
			}
			return xmlDocument;
		}

		public static XDocument ToXDocument(this XmlDocument xmlDocument)
		{
			using (var nodeReader = new XmlNodeReader(xmlDocument))
			{
				// Moves the reader to the root element, so loading starts there and nodes before
				// the root are not read.
				nodeReader.MoveToContent();
				return XDocument.Load(nodeReader);
			}
		}
	}
}
