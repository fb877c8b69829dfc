/*
 * Gives document text looked up by resource name through a single GetString method.
 */
using System.Resources;
using System.Windows.Markup;

namespace FakturaMVVM.Interfaces
{
    public interface IDocumentText
    {
        string GetString(string resourceName);
    }
}
