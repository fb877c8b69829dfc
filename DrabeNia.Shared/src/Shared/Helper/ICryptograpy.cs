/*
 * Declares encrypting a named element of an XmlDocument and decrypting a document.
 */
using System.Xml;

namespace DrabeNia.Shared.Helper
{
    public interface ICryptograpy
    {
        void Decrypt(XmlDocument Doc);
        void Encrypt(XmlDocument Doc, string ElementName);
    }
}
