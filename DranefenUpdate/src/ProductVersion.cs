using System;
using System.Xml.Serialization;

namespace Dranefen.Update
{
    /// <summary>
    /// Provides detailed information about product and its version (as well as the content).
    /// </summary>
    [Serializable]
    [XmlRoot("ProductVersion")]
    public sealed class ProductVersion
        : IEquatable<ProductVersion>
    {
        /// <summary>
        /// The product name.
        /// </summary>
        [XmlElement("Product")]
        public string ProductName = String.Empty;
        /// <summary>
        /// A link to an Internet site describing the product or vendor.
        /// </summary>
        [XmlElement("HomePage")]
        public string HomePage = String.Empty;
        /// <summary>
        /// A link to an Internet site from which to download the intaller of the product
        /// </summary>
        [XmlElement("DownloadPageUrl")]
        public string DownloadPageUrl = String.Empty;
        /// <summary>
        /// A direct link to installer package from which to download it
        /// </summary>
        [XmlElement("DirectDownloadUrl")]
        public string DirectDownloadUrl = String.Empty;
        /// <summary>
        /// A MD5 hash of a file indicating the integrity of a downloaded installer.
        /// </summary>
        [XmlElement("InstallerMD5Hash")]
        public string InstallerMD5Hash = String.Empty;
        /// <summary>
        /// Arguments to be passed to a downloaded installer
        /// </summary>
        [XmlElement("InstallerArguments")]
        public string InstallerArguments = String.Empty;
        /// <summary>
        /// Current product version.
        /// </summary>
        [XmlElement("Version")]
        public SerializableVersion Version = SerializableVersion.Empty;
        /// <summary>
        /// Minimum version required by this product to work correctly.
        /// </summary>
        [XmlElement("MinimumVersionRequired")]
        public SerializableVersion MinimumVersionRequired = 
            SerializableVersion.Empty;
        /// <summary>
        /// Marks release with the corresponding stage.
        /// </summary>
        [XmlElement("Stage")]
        public ReleaseStage Stage;
        /// <summary>
        /// Other version meta information.
        /// </summary>
        [XmlElement("Meta")]
        public VersionMeta Meta = new VersionMeta();
        /// <summary>
        /// A list of commands to execute before files are processed (copied, deleted, etc.).
        /// </summary>
        [XmlArray("PreprocessCommands")]
        [XmlArrayItem("Command")]
        public ExternalCommand[] PreprocessCommands = new ExternalCommand[0];
        /// <summary>
        /// A list of commands to execute after files are processed (copied, deleted, etc.).
        /// </summary>
        [XmlArray("PostprocessCommands")]
        [XmlArrayItem("Command")]
        public ExternalCommand[] PostprocessCommands = new ExternalCommand[0];
        /// <summary>
        /// A list of files included in the archive (useful for installations).
        /// </summary>
        [XmlElement("Content")]
        public VersionContent Content = new VersionContent();

        /// <summary>
        /// Creates a new instance of the <c>ProductVersion</c> class.
        /// </summary>
        public ProductVersion()
        {
        }

        /// <summary>
        /// Creates a new instance of the <c>ProductVersion</c> class.
        /// </summary>
        /// <param name="product">Product name.</param>
        /// <param name="version">Product version.</param>
        public ProductVersion(string product, SerializableVersion version)
        {
            this.ProductName = product;
            this.Version = version;
        }
        #region IEquatable<ProductVersion> Members
        /// <summary>
        /// Determines whether the specified <c>ProductVersion</c> is equal to the current <c>ProductVersion</c>.
        /// </summary>
        /// <param name="other">The other version to compare with.</param>
        /// <returns>True if versions are equal.</returns>
        public bool Equals(ProductVersion other)
        {
            // Equality looks only at product name (ordinal, case-sensitive) and version; stage,
            // URLs and content are ignored. Neither other nor ProductName may be null.
            return this.ProductName.Equals(other.ProductName) &&
                this.Version.Equals(other.Version);
        }

        #endregion
    }
}
