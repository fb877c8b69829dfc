using DrabeNia.Configuration.Abstract;
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace DrabeNia.Configuration.Helper
{
    /// <summary>
    /// Encrypts and decrypts XML elements with AES, using a key kept in global settings.
    /// </summary>
    public  class CSCrypto : ICryptograpy
    {
        // This method encrypts an XML element.
        public  void Encrypt(XmlDocument Doc, string ElementName)
        {
            // Check the arguments.  
            if (Doc == null)
                throw new ArgumentNullException("Doc");
            if (ElementName == null)
                throw new ArgumentNullException("ElementToEncrypt");
            if (rijandael == null)
                throw new ArgumentNullException("Alg");

            // Only the first element with this tag name is encrypted.
            XmlElement elementToEncrypt = Doc.GetElementsByTagName(ElementName)[0] as XmlElement;

            // Throw an XmlException if the element was not found.
            if (elementToEncrypt == null)
            {
                throw new XmlException("The specified element was not found");

            }

            EncryptedXml eXml = new EncryptedXml();

            // false encrypts the whole element, tag included, not just its content.
            byte[] encryptedElement = eXml.EncryptData(elementToEncrypt, rijandael, false);

            // Create an EncryptedData object and populate it.
            EncryptedData edElement = new EncryptedData();
            edElement.Type = EncryptedXml.XmlEncElementUrl;

            // Create an EncryptionMethod element so that the 
            // receiver knows which algorithm to use for decryption.

            // Determine what encryption algorithm is being used.
            string encryptionMethod = null;
            if (rijandael != null)
            {
                // A key size other than 128, 192 or 256 leaves the method null.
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
                // Throw an exception if the transform is not in the previous categories
                throw new CryptographicException("The specified algorithm is not supported for XML Encryption.");
            }

            edElement.EncryptionMethod = new EncryptionMethod(encryptionMethod);

            // Add the encrypted element data to the 
            // EncryptedData object.
            edElement.CipherData.CipherValue = encryptedElement;


            //////////////////////////////////////////////////
            // Replace the element from the original XmlDocument
            // object with the EncryptedData element.
            ////////////////////////////////////////////////
            EncryptedXml.ReplaceElement(elementToEncrypt, edElement, false);

        }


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


            EncryptedXml exml = new EncryptedXml();


            // EncryptData stores the IV in front of the cipher text, and DecryptData reads it from
            // there, so only the key has to be kept.
            byte[] rgbOutput = exml.DecryptData(edElement, rijandael);

            // Only the first EncryptedData element is replaced with the plaintext XML.
            exml.ReplaceData(encryptedElement, rgbOutput);


        }


        /// <summary>
        /// Static, so every new instance replaces the key that all instances use.
        /// </summary>
        static RijndaelManaged rijandael = new RijndaelManaged();

        public CSCrypto(IGlobalSettings globalSettings)
        {
            rijandael = new RijndaelManaged();
            // On first run a 128-bit key is generated and saved. If the global settings file is
            // lost, data encrypted with that key cannot be decrypted.
            if (globalSettings.Key == null)
            {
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
