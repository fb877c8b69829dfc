/*
 * Base for the XML store classes, with one helper that sets a named element's value or adds that
 * element.
 */
using FakturaMVVM.Properties;
using System.Linq;
using System.Xml.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public abstract class BaseXML
    {
        protected void UpdateElement(XElement element, string name, object value)
        {
            // Null becomes empty text because SetElementValue with null removes the element
            // instead of clearing it.
            if (element.Descendants(name).Any())
                element.SetElementValue(name, value == null ? string.Empty : value);
            else
                element.Add(new XElement(name, value == null ? string.Empty : value));
        }
    }
}
