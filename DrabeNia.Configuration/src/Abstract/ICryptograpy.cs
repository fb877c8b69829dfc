/*
 * Defines a contract that encrypts and decrypts an XmlDocument in place, because both methods
 * return void.
 */
using System.Xml;

namespace DrabeNia.Configuration.Abstract
{
    public interface ICryptograpy
    {
        /// <summary>
        /// Decrypt takes no element name, while Encrypt is told which element to process.
        /// </summary>
        void Decrypt(XmlDocument Doc);
        void Encrypt(XmlDocument Doc, string ElementName);
    }
}
