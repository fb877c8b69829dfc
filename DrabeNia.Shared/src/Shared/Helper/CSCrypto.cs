using System;
using System.Linq;
using System.Security.Cryptography;
using System.Xml;
using System.Security.Cryptography.Xml;

namespace DrabeNia.Shared.Helper
{
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/w8d40k91.aspx"/>
    /// <seealso cref="http://msdn.microsoft.com/en-us/library/ms229746.aspx#Securing_XML"/>
    public class CSCrypto : ICryptograpy
    {
        /// <summary>
        /// Static, so every CSCrypto shares one algorithm object. Each constructor call replaces
        /// it, and all instances then use the key of the most recently constructed one.
        /// </summary>
        static RijndaelManaged rijandael = new RijndaelManaged();

        /// <summary>
        /// Only the first element with the given tag name is encrypted. It is replaced in place, so
        /// the passed document itself is changed.
        /// </summary>
        public void Encrypt(XmlDocument Doc, string ElementName)
        {
            // Check the arguments.  
            if (Doc == null)
                throw new ArgumentNullException("Doc");
            if (ElementName == null)
                throw new ArgumentNullException("ElementToEncrypt");
            if (rijandael == null)
                throw new ArgumentNullException("Alg");
            ////////////////////////////////////////////////
            // Find the specified element in the XmlDocument
            // object and create a new XmlElement object.
            ////////////////////////////////////////////////

            XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementName)[0] as XmlElement;

            // Throw an XmlException if the element was not found.
            if (elementToEncrypt == null)
            {
                throw new XmlException("The specified element was not found");

            }

            ////////////////////////////////////////////////
            // Create a new instance of the EncryptedXml
            // class and use it to encrypt the XmlElement
            // with the symmetric key.
            ////////////////////////////////////////////////

            EncryptedXml eXml = new EncryptedXml();

            // Passing false encrypts the whole element, tag included. EncryptedXml puts the IV in
            // front of the cipher bytes, so decryption needs only the key.
            rijandael.GenerateIV();
            byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, rijandael, false);

            ////////////////////////////////////////////////
            // Construct an EncryptedData object and populate
            // it with the desired encryption information.
            ////////////////////////////////////////////////


            EncryptedData edElement = new EncryptedData();
            // Marks the payload as a whole element, which matches the false passed to EncryptData
            // and ReplaceElement.
            edElement.Type = EncryptedXml.XmlEncElementUrl;


            // Create an EncryptionMethod element so that the 
            // receiver knows which algorithm to use for decryption.
            // Determines the type of symmetric algorithm to use.

            string encryptionMethod = null;
            if (rijandael != null)
            {
                // KeySize follows the length of the key set in the constructor. For example, a
                // 16-byte stored key gives 128 and the AES-128 URI.
                switch (rijandael.KeySize)
                {
                    case 128:
                        encryptionMethod = EncryptedXml.XmlEncAES128Url;
                        break;
                    case 192:
                        encryptionMethod = EncryptedXml.XmlEncAES192Url;
                        break;
                    case 256:
                        encryptionMethod = EncryptedXml.XmlEncAES256Url;
                        break;
                }
            }
            else
            {
                // Throw an exception if no algorithm is available
                throw new CryptographicException("The specified algorithm is not supported for XML Encryption.");
            }

            edElement.EncryptionMethod = new EncryptionMethod(encryptionMethod);

            // Add the encrypted element data to the EncryptedData object.
            edElement.CipherData.CipherValue = encryptedElement;

            ////////////////////////////////////////////////
            // Replace the element from the original XmlDocument
            // object with the EncryptedData element.
            ////////////////////////////////////////////////
            EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);
        }

        /// <summary>
        /// Only the first EncryptedData element is decrypted, so a document with several needs one
        /// call per element. The shared key must be the one used when encrypting.
        /// </summary>
        public  void Decrypt(XmlDocument Doc)
        {
            // Check the arguments.  
            if (Doc == null)
                throw new ArgumentNullException("Doc");
            if (rijandael == null)
                throw new ArgumentNullException("Alg");
            // Find the EncryptedData element in the XmlDocument.
            XmlElement encryptedElement = Doc.GetElementsByTagName("EncryptedData")[0] as XmlElement;

            // If the EncryptedData element was not found, throw an exception.
            if (encryptedElement == null)
            {
                throw new XmlException("The EncryptedData element was not found.");
            }


            // Create an EncryptedData object and populate it.
            EncryptedData edElement = new EncryptedData();
            edElement.LoadXml(encryptedElement);

            // Create a new EncryptedXml object.
            EncryptedXml exml = new EncryptedXml();


            // Decrypt the element using the symmetric key.
            byte[] rgbOutput = exml.DecryptData(edElement, rijandael);

            // Replace the encryptedData to the plain text.
            exml.ReplaceData(encryptedElement, rgbOutput);

        }


        public CSCrypto(IGlobalSettings globalSettings)
        {
            rijandael = new RijndaelManaged();
            if (globalSettings.Key == null)
            {
                // A key is generated and saved only when none is stored. Later runs reuse the
                // stored key, so files encrypted earlier can still be decrypted.
                rijandael.KeySize = 128; 
                rijandael.GenerateKey();
                globalSettings.Key = rijandael.Key;
                globalSettings.SaveSettings(); 
            }
            else
                rijandael.Key = globalSettings.Key; 
        }
    } 
}
