/*
 * Defines the serializable records for a product license, a controller that stores, loads, removes
 * and validates an encrypted license file for each product, and the exceptions that report license
 * failures. LicensingController builds the file path from the target product's name. On save it
 * encrypts an XML export of a SerialBasedLicense, and on load it decrypts and deserializes the
 * file, using one static key for both. Validate goes through LicenseManager, which uses the
 * SerialBasedLicenseProvider named in the class attribute. The other exceptions derive from
 * InvalidLicenseException and return fixed messages; some also keep the rejected value in a
 * property.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Net.Sockets;
using System.Security;
using System.Xml.Serialization;
using Microsoft.Win32;
using Dranefen.General;

namespace Dranefen.Global.Licensing
{
	/// <summary>
	/// SaveLicense assigns one of these to a license's Product before the XML export; the
	/// parameterless constructor lets XmlSerializer rebuild it.
	/// </summary>
	[Serializable()]
	public class ProductData
	{
		public string Name;
		public string Version;
		public ProductData()
		{
		}
		public ProductData(string name, string version)
		{
			this.Name = name;
			this.Version = version;
		}
	}
   [Serializable()]
   public class ClientData : IDisposable
   {
      public string FirstName;
      public string LastName;
      public string Email;
      public ClientData()
      {
      }
      public ClientData(string firstName, string lastName, string email)
      {
         this.FirstName = firstName;
         this.LastName = lastName;
         this.Email = email;
      }
      /// <summary>
      /// Produces "FirstName LastName (Email)"; a null field comes out as empty text.
      /// </summary>
      public override string ToString()
      {
         return string.Format("{0} {1} ({2})", this.FirstName, this.LastName, this.Email);
      }
      /// <summary>
      /// Only drops the references to the three strings.
      /// </summary>
      public void Dispose()
      {
         this.FirstName = null;
         this.LastName = null;
         this.Email = null;
      }
   }
   [Serializable()]
   public class HardwareLockData : IDisposable
   {
      public string ComputerName;
      /// <summary>
      /// A new instance records the current machine, so Validate passes on the same computer until
      /// ComputerName is replaced by another value.
      /// </summary>
      public HardwareLockData()
      {
         this.ComputerName = Environment.MachineName;
      }
      public override string ToString()
      {
         return string.Format("Computer: {0}", this.ComputerName);
      }
      public void Validate()
      {
         // The string operator compares ordinally and case-sensitively, so names that differ only
         // in letter case count as different computers.
         if (this.ComputerName != Environment.MachineName)
         {
            throw new InvalidComputerNameException();
         }
      }
      public void Dispose()
      {
         this.ComputerName = null;
      }
   }
	[LicenseProvider(typeof(SerialBasedLicenseProvider))]
	public class LicensingController
	{
		/// <summary>
		/// SaveLicense and LoadLicense share this one key, so a file encrypted with it can only be
		/// read back with the same key.
		/// </summary>
		private static readonly SecureString LicenseFileKey = Cryptography.StringToSecureString("LICENSE_FILE_KEY_PLACEHOLDER");
		private string licenseFile;
		private SerialBasedLicense license;
		private ProductData targetProduct;
		public LicensingController(ProductData targetProduct)
		{
			this.SetTargetProduct(targetProduct);
		}
		public SerialBasedLicense License
		{
			get
			{
				return this.license;
			}
		}
		private void SetLicense(SerialBasedLicense value)
		{
			this.license = value;
		}
		public ProductData TargetProduct
		{
			get
			{
				return this.targetProduct;
			}
		}
		private void SetTargetProduct(ProductData value)
		{
			this.targetProduct = value;
		}
		public string LicenseFile
		{
			get
			{
				if (string.IsNullOrEmpty(this.licenseFile))
				{
					// Built once and then cached; a product named "Viewer" gives
					// CustomLocalAppData\viewer.lic. TargetProduct and its Name must be set, or
					// this throws NullReferenceException.
					this.licenseFile = string.Format("{0}\\{1}.lic", Globals.CustomLocalAppData, this.TargetProduct.Name.ToLower());
				}
				return this.licenseFile;
			}
		}
		internal void SaveLicense(SerialBasedLicense serialLicense, string serial)
		{
			// The file is written and the in-memory licence replaced only when the serial is valid.
			// Otherwise the serial is reported through InvalidSerialException.
			if (serialLicense.ValidateSerial(serial))
			{
				// The product is applied before the export, so the stream that gets encrypted
				// carries it.
				serialLicense.Product = this.TargetProduct;
				Stream stream = serialLicense.ExportAsXML();
				Cryptography.EncryptStream(stream, this.LicenseFile, LicensingController.LicenseFileKey);
				stream.Dispose();
				this.SetLicense(serialLicense);
				return;
			}
			throw new InvalidSerialException(serial);
		}
		/// <summary>
		/// Returns null when no file exists. Otherwise it decrypts the file with the shared key,
		/// deserializes a SerialBasedLicense, and returns it after Validate(product, true) has run
		/// against the given product rather than TargetProduct. The result is not stored in
		/// License.
		/// </summary>
		internal SerialBasedLicense LoadLicense(ProductData product)
		{
			if (System.IO.File.Exists(this.LicenseFile))
			{
				Stream stream = Cryptography.DecryptFile(this.LicenseFile, LicensingController.LicenseFileKey);
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerialBasedLicense));
				SerialBasedLicense loadedLicense = xmlSerializer.Deserialize(stream) as SerialBasedLicense;
				loadedLicense.Validate(product, true);
				return loadedLicense;
			}
			return null;
		}
		/// <summary>
		/// The file is deleted before the in-memory license is disposed and cleared, so after this
		/// call completes LoadLicense returns null.
		/// </summary>
		internal void RemoveLicense()
		{
			if (System.IO.File.Exists(this.LicenseFile))
			{
				File.Delete(this.LicenseFile);
			}
			if (this.License != null)
			{
				this.License.Dispose();
			}
			this.SetLicense(null);
		}
		/// <summary>
		/// LicenseManager finds SerialBasedLicenseProvider through the class attribute and throws
		/// LicenseException when no valid license is granted; because of the as cast, a license of
		/// any other type leaves License null.
		/// </summary>
		public void Validate()
		{
			this.SetLicense(LicenseManager.Validate(typeof(LicensingController), this) as SerialBasedLicense);
		}
	}
	/// <summary>
	/// Base of the licensing exceptions here, so catching it covers each case below; every subclass
	/// replaces Message with its own fixed text.
	/// </summary>
	public class InvalidLicenseException : Exception
	{
		public override string Message
		{
			get
			{
				return "License is invalid.";
			}
		}
	}
	public class InvalidProductExeption : InvalidLicenseException
	{
		private string expectedProduct;
		public InvalidProductExeption(string expectedProduct)
		{
			this.SetExpectedProduct(expectedProduct);
		}
		public string ExcpetedProduct
		{
			get
			{
				return this.expectedProduct;
			}
		}
		private void SetExpectedProduct(string value)
		{
			this.expectedProduct = value;
		}
		public override string Message
		{
			get
			{
				return "License cannot be used with can not be used with {0}.";
			}
		}
	}
	public partial class InvalidSerialException : InvalidLicenseException
	{
		private string serial;
		/// <summary>
		/// Thrown by SaveLicense; Serial keeps the rejected text so callers can read it back.
		/// </summary>
		public InvalidSerialException(string serial)
		{
			this.SetSerial(serial);
		}
		public string Serial
		{
			get
			{
				return this.serial;
			}
		}
		private void SetSerial(string value)
		{
			this.serial = value;
		}
		public override string Message
		{
			get
			{
				return "Serial number is invalid.";
			}
		}
	}
	public class LicenseNotValidatedException : InvalidLicenseException
	{
		public override string Message
		{
			get
			{
				return "License has not been validated.";
			}
		}
	}
	public class LicenseRejectedException : InvalidLicenseException
	{
		private string reason;
		/// <summary>
		/// Reason holds the explanation passed in by the caller, while Message stays fixed.
		/// </summary>
		public LicenseRejectedException(string reason)
		{
			this.SetReason(reason);
		}
		public string Reason
		{
			get
			{
				return this.reason;
			}
		}
		private void SetReason(string value)
		{
			this.reason = value;
		}
		public override string Message
		{
			get
			{
				return "License was rejected by the activation server.";
			}
		}
	}
	public class LicenseExpiredException : InvalidLicenseException
	{
		private DateTime expiredOn;
		public DateTime ExpiredOn
		{
			get
			{
				return this.expiredOn;
			}
		}
		private void SetExpiredOn(DateTime value)
		{
			this.expiredOn = value;
		}
		public override string Message
		{
			get
			{
				return "License is expired.";
			}
		}
	}
	public class InvalidActivationKeyException : InvalidLicenseException
	{
		private string activationKey;
		public InvalidActivationKeyException(string activationKey)
		{
			this.SetActivationKey(activationKey);
		}
		public string ActivationKey
		{
			get
			{
				return this.activationKey;
			}
		}
		private void SetActivationKey(string value)
		{
			this.activationKey = value;
		}
		public override string Message
		{
			get
			{
				return "Activation key is not valid.";
			}
		}
	}
	/// <summary>
	/// Thrown by HardwareLockData.Validate when the stored name differs from
	/// Environment.MachineName.
	/// </summary>
	public class InvalidComputerNameException : InvalidLicenseException
	{
		public override string Message
		{
			get
			{
				return "The name of this computer does not comply with locked computer name.";
			}
		}
	}
}
