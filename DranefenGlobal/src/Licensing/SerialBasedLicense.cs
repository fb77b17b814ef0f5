/*
 * A licence tied to a product, a client and a hardware description, held in public fields so
 * XmlSerializer can write it. The constructor derives SerialKey as an MD5 over a static secret,
 * the client and the product name. It derives ActivationKey as an MD5 over the client, that serial
 * and the hardware. Validate recomputes both and compares them, checks the product name and the
 * hardware, and outside runtime mode posts the serialized licence with a session token to a
 * licensing service. Every failure is reported by throwing.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using Dranefen.General;
using Dranefen.General.Web;

namespace Dranefen.Global.Licensing
{
    [Serializable]
    public class SerialBasedLicense : License
    {
        public ProductData Product;
        /// <summary>
        /// Static credentials are kept as SecureString and turned into plain strings only at the
        /// moment a hash or token is computed.
        /// </summary>
        private static SecureString m_Secret = Cryptography.StringToSecureString("<LICENSE_SECRET>");
        /// <summary>
        /// Built once when the type is initialized, from the services base URL plus a fixed token
        /// query value.
        /// </summary>
        private static string m_LicensingURL = string.Format("{0}servicecenter_licensing.php?token={1}", MainApplication.ServicesBaseUrl, "<LICENSING_TOKEN>");
        public ClientData Client;

        private static SecureString m_Username = Cryptography.StringToSecureString("<SERVICE_USERNAME>");
        private static SecureString m_Password = Cryptography.StringToSecureString("<SERVICE_PASSWORD>");
        private static SecureString m_LicenseValidationPass = Cryptography.StringToSecureString("<LICENSE_VALIDATION_PASSWORD>");
        public HardwareLockData Hardware;
        public string ActivationKey;
        public string SerialKey;

        /// <summary>
        /// Returned by the provider outside runtime use. Creating it runs the same key derivation
        /// as any other licence.
        /// </summary>
        internal static readonly SerialBasedLicense DesignModeLicense = new SerialBasedLicense(new ProductData("sdditagy889", "788kdr33455566"),
            new ClientData("designer", "designer", "designer"), new HardwareLockData());
        
        /// <summary>
        /// Creates an empty instance, filled by XmlSerializer.
        /// </summary>
        public SerialBasedLicense()
        {
        }

        /// <summary>
        /// Fields are assigned first because CreateSerialKey reads Client and Product, and the
        /// activation key needs the finished serial.
        /// </summary>
        public SerialBasedLicense(ProductData product, ClientData client, HardwareLockData hardware)
        {
            Product = product;
            Client = client;
            Hardware = hardware;
            SerialKey = CreateSerialKey();
            ActivationKey = CreateActivationKey(client, hardware, SerialKey);
            // This callback is process-wide. After the first licence is constructed, every HTTPS
            // request in the application accepts a certificate only when no SSL policy errors are
            // reported.
            ServicePointManager.ServerCertificateValidationCallback = ValidateServerCertificate;
        }

        [XmlIgnore]
        public bool Valid
        {
            // Runs only the offline checks (runtime = true). Callers get either true or an
            // exception, never false.
            get 
            {
                return Validate(Product, true);
            }
        }

        [XmlIgnore]
        public override string LicenseKey
        {
            get { return ActivationKey; }
        }

        private void OnLicenseRejected(object sender, WebDataPoster.ExceptionEventArgs e)
        {
            throw new LicenseNotValidatedException();
        }

        internal bool ValidateSerial(string serial)
        {
            // The key is recomputed from the current Client and Product, so changing either after
            // construction makes the stored serial fail. string.Equals is ordinal and
            // case-sensitive.
            return CreateSerialKey().Equals(serial);
        }

        internal string CreateSerialKey()
        {
            string v;
            // Client is formatted through its ToString, so the serial depends on how ClientData
            // renders itself, not only on its fields.
            v = Cryptography.GetMD5HashFromString(string.Format("{0}{1}{2}", Cryptography.SecureStringToString(m_Secret), Client, Product.Name));
            return v;
        }

        internal string CreateActivationKey(ClientData client, HardwareLockData hardware, string serialKey)
        {
            string text0 = "{0}{1}{2}";
            ClientData text1 = client;
            string text2 = serialKey;
            HardwareLockData text3 = hardware;
            // Client and hardware also enter as their ToString text. The same client and serial on
            // hardware that formats differently therefore yields a different activation key.
            return Cryptography.GetMD5HashFromString(string.Format(text0, text1, text2, text3));
        }

        internal Stream ExportAsXML()
        {
            MemoryStream stream = new MemoryStream();

            XmlSerializer serializer = new XmlSerializer(typeof(SerialBasedLicense));
            serializer.Serialize(stream, this);
            // The stream is rewound so the caller reads from the start. The caller owns the
            // MemoryStream and closes it.
            stream.Position = 0;
            
            return stream;
        }

        /// <summary>
        /// Validates the license. When validation failed, an exception is thrown.
        /// </summary>
        internal bool Validate(ProductData product)
        {
            return Validate(product, false);
        }

        /// <summary>
        /// Checks run in this order: serial, product name, hardware, activation key, then the
        /// online check. The first failure throws its own exception type. The product argument is
        /// compared by Name only.
        /// </summary>
        internal bool Validate(ProductData product, bool runtime)
        {
            if (!ValidateSerial(SerialKey))
            {
                throw new InvalidSerialException(SerialKey);
            }

            if (product.Name != Product.Name)
            {
                throw new InvalidProductExeption(Product.Name);
            }

            Hardware.Validate();

            if (ActivationKey != CreateActivationKey(Client, Hardware, SerialKey))
            {
                throw new InvalidActivationKeyException(ActivationKey);
            }

            if (!runtime)
            {
                ValidateOnline();
            }

            return true;
        }

        private static bool ValidateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            // A server certificate is accepted only when the platform reports no SSL policy
            // errors.
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Posts Application, Version, a random 16-character SessionID, a Token hashed from the
        /// validation password plus that session ID, and the licence as XML. The outer catch turns
        /// any exception raised in this block into LicenseNotValidatedException, so rejection and
        /// network failure look the same to callers.
        /// </summary>
        private void ValidateOnline()
        {
            try
            {
                WebDataPoster poster = new WebDataPoster(m_LicensingURL, 60000);
                poster.AddParameter("Application", Product.Name);
                poster.AddParameter("Version", Product.Version);
                string sessionID = ValueGenerator.GenerateRandomString(16);
                poster.AddParameter("SessionID", sessionID);
                poster.AddParameter("Token", SessionToken(sessionID, Cryptography.SecureStringToString(m_LicenseValidationPass)));
                Stream serializedLicense = ExportAsXML();
                serializedLicense.Position = 0;
                StreamReader sr = new StreamReader(serializedLicense);
                string license = sr.ReadToEnd();
                poster.AddParameter("license", license);
                sr.Close();
                poster.Error += new EventHandler<WebDataPoster.ExceptionEventArgs>(OnLicenseRejected);
                poster.GotResponse += delegate(object sender, WebDataPoster.ResponseEventArgs e)
                    {
                        try
                        {
                            XmlSerializer xmlSerial = new XmlSerializer(typeof(LicenseResponse));
                            TextReader tr = new StringReader(e.Response);
                            // DTD processing is prohibited and no resolver is set, so the reader
                            // refuses DTDs and resolves no external resources in the response.
                            LicenseResponse licenseResponse = xmlSerial.Deserialize(XmlReader.Create(tr, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null })) as LicenseResponse;
                            if (licenseResponse == null)
                            {
                                throw new LicenseNotValidatedException();
                            }
                            if (licenseResponse != null && !licenseResponse.Valid)
                            {
                                // The catch below wraps this rejection into
                                // LicenseNotValidatedException as well, so the server's exception
                                // text does not leave the handler.
                                throw new LicenseRejectedException(licenseResponse.Exception);
                            }
                            tr.Close();
                        }
                        catch
                        {
                            throw new LicenseNotValidatedException();
                        }
                    };
                poster.Send();
            }
            catch (Exception)
            {
                throw new LicenseNotValidatedException();
            }
        }
        /// <summary>
        /// The password comes first, then the session key. For example, password "p" with session
        /// "abc" hashes the string "pabc".
        /// </summary>
        private static string SessionToken(string sessionKey, string password)
        {
            string temp = string.Format("{0}{1}", password, sessionKey);

            return CreateMD5Token(temp);
        }

        private static string CreateMD5Token(string data)
        {
            MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
            // ASCII encoding turns any non-ASCII character into '?'. MD5 yields 16 bytes, each
            // written as two lowercase hex digits, giving a 32-character token.
            byte[] asciiBytes = ASCIIEncoding.ASCII.GetBytes(data);
            asciiBytes = provider.ComputeHash(asciiBytes);
            string hashedValue = string.Empty;
            for (int i = 0; i < asciiBytes.Length; i++)
            {
                hashedValue += asciiBytes[i].ToString("x2");
            }

            return hashedValue;
        }

        /// <summary>
        /// Disposes the client and hardware data and clears the activation key. Product and
        /// SerialKey stay set.
        /// </summary>
        public override void Dispose()
        {
            Client.Dispose();
            Hardware.Dispose();
            ActivationKey = null;
        }
    }
}
