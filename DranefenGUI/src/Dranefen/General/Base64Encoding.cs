using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Dranefen.General
{
	/// <summary>
	/// Turns serializable objects (bitmaps, fonts, byte arrays) into Base64 text and back, for
	/// storing them in XML.
	/// </summary>
	public static class Base64Encoding
	{
		/// <summary>
		/// Serializes the object and returns it as Base64 text.
		/// </summary>
		public static string ToBase64<T>(T value)
		{
			using (MemoryStream stream = new MemoryStream()) {
				new BinaryFormatter().Serialize(stream, value);
				return Convert.ToBase64String(stream.ToArray());
			}
		}

		/// <summary>
		/// Reads an object written by <see cref="ToBase64{T}"/>.
		/// </summary>
		public static T FromBase64<T>(string data)
		{
			using (MemoryStream stream = new MemoryStream(Convert.FromBase64String(data))) {
				return (T)new BinaryFormatter().Deserialize(stream);
			}
		}
	}
}
