using System;
using System.IO;
using System.Xml.Serialization;
using System.Net;
using System.Xml;
using System.Security.Cryptography;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides methods for updating version details from the repository.
    /// </summary>
    public static class UpdateInfoManager
    {
        /// <summary>
        /// Initializes the UpdateInfoManager class.
        /// </summary>
        static UpdateInfoManager()
        {
            // Runs once, before first use of this class, and replaces the application-wide
            // callback. It therefore affects every HTTPS request made through ServicePointManager,
            // not only update requests.
            ServicePointManager.ServerCertificateValidationCallback =
                new System.Net.Security.RemoteCertificateValidationCallback(
            OnValidateServerCertificate);
        }

        /// <summary>
        /// Provides callback method for server certificate validation.
        /// </summary>
        /// <param name="sender">Object that sends the request.</param>
        /// <param name="certificate">A certificate.</param>
        /// <param name="chain">A certificate chain.</param>
        /// <param name="sslPolicyErrors">Ssl policy error.</param>
        /// <returns>True if validation completes successfully.</returns>
        private static bool OnValidateServerCertificate(object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when the platform reported no name, chain or availability
            // errors.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Gets product version details from file.
        /// </summary>
        /// <param name="filename">A file name.</param>
        /// <returns>Product version details.</returns>
        public static ProductVersion GetProductVersionDetails(string filename)
        {
            // FileShare.Read lets other readers open the manifest at the same time but blocks
            // writers.
            FileStream stream = 
                new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
            ProductVersion details = GetProductVersionDetails(stream);
            stream.Close();
            return details;
        }

        /// <summary>
        /// Gets product version details from the server.
        /// </summary>
        /// <param name="serverDetails">Update server details.</param>
        /// <param name="productName">Product name.</param>
        /// <param name="version">Version.</param>
        /// <returns>Product version details.</returns>
        public static ProductVersion GetProductVersionDetails(UpdateServerDetails serverDetails,
            string productName, SerializableVersion version)
        {
            string manifest = UpdatesUrlFactory.GetUpdateInfoUrl(productName, version);

            HttpWebRequest request = serverDetails.GetRequest(manifest);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream responseStream = response.GetResponseStream();

            ProductVersion details = GetProductVersionDetails(responseStream);

            responseStream.Close();
            response.Close();

            return details;
        }

        /// <summary>
        /// Gets product version details from a stream.
        /// </summary>
        /// <param name="stream">A stream.</param>
        /// <returns>A product version details.</returns>
        public static ProductVersion GetProductVersionDetails(Stream stream)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(ProductVersion));
            return serializer.Deserialize(stream) as ProductVersion;
        }

        /// <summary>
        /// Gets product details about the latest version available on the update repository.
        /// </summary>
        /// <param name="serverDetails">Update server details.</param>
        /// <param name="productName">Name of the product.</param>
        /// <param name="minimumStage">A minimum release stage.</param>
        /// <returns>Product details, or <c>null</c> of there are no newer versions.</returns>
        public static ProductVersion GetLatestVersionDetails(UpdateServerDetails serverDetails,
            string productName, ReleaseStage minimumStage)
        {
            // Makes two requests: the feed listing for the version number, then the manifest for
            // that version. Null means no feed entry met the minimum stage.
            SerializableVersion latestVersion = GetLatestVersionNumber(serverDetails,
                productName, minimumStage);
            if(latestVersion != null)
            {
                return GetProductVersionDetails(serverDetails, productName, latestVersion);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Gets the latest version number.
        /// </summary>
        /// <param name="serverDetails">Updates server details.</param>
        /// <param name="productName">Product name.</param>
        /// <param name="minimumStage">A minimum release stage.</param>
        /// <returns>A version number, or <c>null</c> if there are no newer versions.</returns>
        public static SerializableVersion GetLatestVersionNumber(UpdateServerDetails serverDetails,
            string productName, ReleaseStage minimumStage)
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;
            Stream stream = null;
            XmlDocument doc = null;
            SerializableVersion latestVersion = null;
            try
            {
                string directory = UpdatesUrlFactory.GetLatestUpdatesInfoUrl(productName);

                request = serverDetails.GetRequest(directory);

                response = (HttpWebResponse)request.GetResponse();
                stream = response.GetResponseStream();

                doc = new XmlDocument();
                // With no resolver, DTDs and external entities referenced by the downloaded feed
                // are not fetched.
                doc.XmlResolver = null;
                doc.Load(stream);
                // Each Update element needs Version and Stage children. Stage must be a
                // ReleaseStage name or number, matched case-sensitively, or parsing throws.
                XmlNodeList nodelist = doc.SelectNodes("/LatestUpdates/Update");
                if (nodelist != null)
                {
                    foreach (XmlElement element in nodelist)
                    {
                        XmlNode node = element.SelectSingleNode("Version");
                        SerializableVersion version = new SerializableVersion(node.InnerText);

                        XmlNode nodeStage = element.SelectSingleNode("Stage");
                        ReleaseStage stage = (ReleaseStage)Enum.Parse(typeof(ReleaseStage),
                            nodeStage.InnerText);

                        // Stages compare in the enum's numeric order. The last qualifying entry in
                        // document order wins, not the highest version, so the result is the
                        // latest only if the feed lists versions in ascending order.
                        if (stage >= minimumStage)
                        {
                            latestVersion = version;
                        }
                    }
                }
            }
            finally
            {
                // Closes the stream before its response; exceptions still propagate to the caller.
                if (stream != null)
                {
                    stream.Close();
                }
                stream = null;
                if (response != null)
                {
                    response.Close();
                }
                response = null;
            }
            return latestVersion;
        }
    }
}
