namespace Dranefen.Imaging
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Serialization;
    using Dranefen.General;

    /// <summary>
    /// This class inherits from ImageEditor
    /// </summary>
    public sealed class ExifEditor : ImageEditor
    {
        #region Constants

        private readonly int EXIF_UNSIGNED_INT_MAX = int.MaxValue;
        private readonly long EXIF_SIGNED_INT_MAX = 4294967296;

        private readonly ushort EXIF_UNSIGNED_CHAR_MAX = 32767;
        private readonly int EXIF_SIGNED_CHAR_MAX = 65536;
        private readonly int EXIF_BYTE_MAX = 256;
        private readonly byte EXIF_UNSIGNED_BYTE_MAX = 127;
        public const string TextFormat = "Tag 0x{0}";
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifEditor" /> class. ExifEditorusing the specified <paramref name="filename" />.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="validateImageData">if set to <c>true</c> [validate image data].</param>
        public ExifEditor(string filename, bool validateImageData, bool readOnly)
            : base(filename, validateImageData, readOnly)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifEditor" /> class. ExifEditorusing the specified <paramref name="filename" />.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="validateImageData">if set to <c>true</c> [validate image data].</param>
        public ExifEditor(string filename, bool validateImageData)
            : base(filename, validateImageData)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifEditor" /> class. ExifEditorusing the specified <paramref name="filename" />.
        /// </summary>
        /// <param name="filename">The filename.</param>
        public ExifEditor(string filename)
            : base(filename)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifEditor" /> class. ExifEditorusing an existing <paramref name="bitmap" />.
        /// </summary>
        /// <param name="bitmap">The bitmap.</param>
        public ExifEditor(Bitmap bitmap)
            : base(bitmap)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifEditor" /> class.
        /// </summary>
        /// <param name="stream">Target stream</param>
        public ExifEditor(Stream stream)
            : base(stream)
        {
        }
        #endregion

        #region Static members test

        private static XmlDocument tags = ReadReferencesFile();
        internal static string exifIdErrorMessage = UMEXIF.exifIdErrorMessage;
        private static List<ExifTag> m_AvailableTags = null;
        #endregion

        #region Internal Byte Conversion Helpers
        /// <summary>
        /// Packs a rational as two 4-byte little-endian words, numerator in bytes 0-3 and
        /// denominator in bytes 4-7. When signed, a negative part is moved into the unsigned 32-bit
        /// range by adding 2^32 first, so -1 becomes 4294967295 and is written as FF FF FF FF. Only
        /// the low 32 bits of each long are kept, so larger magnitudes are truncated.
        /// </summary>
        private byte[] Convert(long numerator, long denominator, bool signed)
        {

            byte[] data = new byte[8];

            long num = 0;

            long dem = 0;
            if (signed)
            {
                if (numerator < 0)
                {
                    // A negative numerator gets 2^32 added so its low four bytes match the 32-bit
                    // two's-complement form; for example -5 becomes 4294967291.
                    num = numerator + EXIF_SIGNED_INT_MAX;
                }
                else
                {
                    num = numerator;
                }
                if (denominator < 0)
                {
                    dem = denominator + EXIF_SIGNED_INT_MAX;
                }
                else
                {
                    dem = denominator;
                }
            }
            else
            {
                // In the unsigned case the values are used as given, so a negative input still
                // comes out in two's-complement bytes because of the masking below.
                num = numerator;
                dem = denominator;
            }

            // Least significant byte first, which is the byte order the readers in this class
            // expect when they rebuild the value.
            data[0] = (byte)(num & 0xFF);
            data[1] = (byte)((num >> 8) & 0xFF);
            data[2] = (byte)((num >> 16) & 0xFF);
            data[3] = (byte)((num >> 24) & 0xFF);
            data[4] = (byte)(dem & 0xFF);
            data[5] = (byte)((dem >> 8) & 0xFF);
            data[6] = (byte)((dem >> 16) & 0xFF);
            data[7] = (byte)((dem >> 24) & 0xFF);

            return data;
        }

        private byte[] Convert(byte value)
        {

            byte[] data = new byte[1];
            data[0] = value;
            return data;
        }

        /// <summary>
        /// Returns one byte holding the two's-complement form of the signed value; for example -1
        /// plus 256 gives 255.
        /// </summary>
        private byte[] Convert(sbyte value)
        {

            byte[] data = new byte[1];

            if (value < 0)
            {
                data[0] = (byte)(value + EXIF_BYTE_MAX);
            }
            else
            {
                data[0] = (byte)value;
            }
            return data;
        }

        /// <summary>
        /// Returns two little-endian bytes. A negative value has 65536 added first, so -2 becomes
        /// 65534 and is written as FE FF.
        /// </summary>
        private byte[] Convert(short value)
        {

            byte[] data = new byte[2];
            ushort temp = 0;
            if (value < 0)
            {
                temp = (ushort)(value + EXIF_SIGNED_CHAR_MAX);
            }
            else
            {
                temp = (ushort)value;
            }
            data[0] = (byte)(temp & 0xFF);
            data[1] = (byte)((temp >> 8) & 0xff);

            return data;
        }

        private byte[] Convert(ushort value)
        {

            byte[] data = new byte[2];
            data[0] = (byte)(value & 0xFF);
            data[1] = (byte)((value >> 8) & 0xff);

            return data;
        }

        /// <summary>
        /// Returns four little-endian bytes. A negative value has 2^32 added in a long before the
        /// narrowing, so -1 becomes 4294967295 and is written as FF FF FF FF.
        /// </summary>
        private byte[] Convert(int value)
        {

            byte[] data = new byte[4];
            uint temp = 0;
            if (value < 0)
            {
                temp = (uint)(value + EXIF_SIGNED_INT_MAX);
            }
            else
            {
                temp = (uint)value;
            }
            data[0] = (byte)(temp & 0xFF);
            data[1] = (byte)((temp >> 8) & 0xff);
            data[2] = (byte)((temp >> 16) & 0xff);
            data[3] = (byte)((temp >> 24) & 0xff);

            return data;
        }

        private byte[] Convert(uint value)
        {

            byte[] data = new byte[4];
            data[0] = (byte)(value & 0xFF);
            data[1] = (byte)((value >> 8) & 0xff);
            data[2] = (byte)((value >> 16) & 0xff);
            data[3] = (byte)((value >> 24) & 0xff);

            return data;
        }

        /// <summary>
        /// An empty or null string gives null, not an empty array, so the property written from it
        /// has a length of zero.
        /// </summary>
        private byte[] Convert(string stringValue, EncodingType encodeUsing)
        {

            if (string.IsNullOrEmpty(stringValue))
            {
                return null;
            }

            switch (encodeUsing)
            {
                case EncodingType.ASCII:
                    return ASCIIEncoding.ASCII.GetBytes(stringValue);

                case EncodingType.UTF8:
                    return UTF8Encoding.UTF8.GetBytes(stringValue);

                case EncodingType.Unicode:
                    return Encoding.Unicode.GetBytes(stringValue);

                default:
                    return Encoding.Default.GetBytes(stringValue);
            }
        }

        /// <summary>
        /// Treats a value read as an unsigned 32-bit number as signed: anything above int.MaxValue
        /// has 2^32 taken off, so 4294967295 gives -1. Values up to int.MaxValue are returned
        /// unchanged.
        /// </summary>
        private double Convert(double uint32)
        {
            double numerator = uint32;

            if (numerator > EXIF_UNSIGNED_INT_MAX)
            {
                return numerator - EXIF_SIGNED_INT_MAX;
            }
            else
            {
                return uint32;
            }
        }

        /// <summary>
        /// Same reinterpretation for 32-bit integers: 4294967294 gives -2, and values up to
        /// 2147483647 pass through.
        /// </summary>
        private int ToSignedInt32(uint signedInt32)
        {
            uint num = signedInt32;
            if (num > EXIF_UNSIGNED_INT_MAX)
            {
                return (int)(num - EXIF_SIGNED_INT_MAX);
            }
            else
            {
                return (int)signedInt32;
            }
        }

        /// <summary>
        /// Reinterprets a 16-bit value as signed: anything above 32767 has 65536 taken off, so
        /// 65535 gives -1.
        /// </summary>
        private short ToSignedInt16(ushort unsignedChar)
        {

            ushort num = unsignedChar;
            if (num > EXIF_UNSIGNED_CHAR_MAX)
            {
                return (short)(num - EXIF_SIGNED_CHAR_MAX);
            }
            else
            {
                return (short)unsignedChar;
            }
        }

        /// <summary>
        /// Reinterprets a byte as signed: anything above 127 has 256 taken off, so 200 gives -56.
        /// </summary>
        private sbyte ToSignedByte(byte unsignedByte)
        {

            byte num = unsignedByte;
            if (num > EXIF_UNSIGNED_BYTE_MAX)
            {
                return (sbyte)(num - EXIF_BYTE_MAX);
            }
            else
            {
                return (sbyte)unsignedByte;
            }
        }

        /// <summary>
        /// Returns the position of the first property with this ID, or -1 when the bitmap has none.
        /// The PropertyItems getter is read on every pass.
        /// </summary>
        private int GetTagIndex(EXIFIDCodes exifIdCode)
        {

            for (int i = 0; i < this.m_Bitmap.PropertyItems.Length; i++)
            {
                if (this.m_Bitmap.PropertyItems[i].Id == (int)exifIdCode)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Matches the enum name of each ID on the bitmap against the given text, so only tags that
        /// are present on the image can be found. It returns -1 when there is no match. IDs that
        /// are not in the enum format as numbers and never match a name.
        /// </summary>
        private int GetCodeFromName(string friendlyName)
        {

            for (int i = 0; i < this.m_Bitmap.PropertyItems.Length; i++)
            {
                string name = System.Enum.Format(typeof(EXIFIDCodes), this.m_Bitmap.PropertyItems[i].Id, "G");

                if (name == friendlyName)
                {

                    return this.m_Bitmap.PropertyItems[i].Id;
                }
            }
            return -1;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Get the Property item by an Id
        /// </summary>
        /// <param name="id">Id to get</param>
        /// <returns>Exif Property</returns>
        public PropertyItem GetPropertyByID(int id)
        {
            return ExifEditor.GetPropertyByID(this.m_Bitmap, id);
        }

        /// <summary>
        /// Get the Property item by an Id
        /// </summary>
        /// <param name="id">Id to get</param>
        /// <returns>Exif Property</returns>
        public PropertyItem GetPropertyByID(EXIFIDCodes id)
        {
            return ExifEditor.GetPropertyByID(this.m_Bitmap, id);
        }

        /// <summary>
        /// Get the values associated with tag ID
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <returns>Id</returns>
        public int GetProperyIDbyName(string propertyName)
        {

            // Every failure returns -1: no bitmap, no matching tag, or an exception while looking
            // it up.
            int id = -1;

            if (m_Bitmap != null)
            {
                try
                {
                    id = this.GetCodeFromName(propertyName);
                    if (id != -1)
                    {
                        return id;
                    }
                    else
                    {
                        return -1;
                    }
                }
                catch
                {
                    return -1;
                }
            }

            return -1;
        }

        /// <summary>
        /// Sets an Exif field to the default value described by its tag metadata
        /// </summary>
        /// <param name="tagMeta">Tag metadata holding the ID, type, encoding and default value</param>
        public void SetProperty(ExifTag tagMeta)
        {
            // Builds the stored bytes from the tag's Default text according to its Type, then
            // writes the property. Undefined and unlisted types are written with an empty value.
            // Parse errors from a bad Default are not caught here.
            byte[] value = new byte[0];

            switch (tagMeta.Type)
            {
                // A byte is written as two bytes through a short, so the stored length is 2 and
                // not 1.
                case EXIFPropertyTypes.ExifTypeUnsignedByte: value = BitConverter.GetBytes((short)byte.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeString:

                    // Strings never use Default. Date and time tags get the current time, and
                    // every other string tag is written empty.
                    string stringValue = string.Empty;

                    if (IsDateTimeTag((EXIFIDCodes)tagMeta.ID))
                    {
                        stringValue = FormatDateTimeForExif(DateTime.Now);
                    }

                    // An EncodeAs value that is not listed keeps the empty array from above.
                    switch (tagMeta.EncodeAs)
                    {
                        case EncodingType.Default: value = Encoding.Default.GetBytes(stringValue); break;
                        case EncodingType.ASCII: value = Encoding.ASCII.GetBytes(stringValue); break;
                        case EncodingType.UTF8: value = Encoding.UTF8.GetBytes(stringValue); break;
                        case EncodingType.Unicode: value = Encoding.Unicode.GetBytes(stringValue); break;

                    }
                    break;
                case EXIFPropertyTypes.ExifTypeUnsignedChar: value = BitConverter.GetBytes(ushort.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeUnsignedInt: value = BitConverter.GetBytes(uint.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeUnsignedRational:
                    // A Default such as "1/3" gives num 1 and den 3. Anything that is not exactly
                    // two parts separated by a slash leaves 0/1.
                    int num, den;
                    GetNumandDen(tagMeta, out num, out den);
                    value = Convert(num, den, false);
                    break;

                // A signed byte is widened to a short, so two bytes are stored, as in the unsigned
                // byte case.
                case EXIFPropertyTypes.ExifTypeSignedByte: value = BitConverter.GetBytes((short)sbyte.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeSignedChar: value = BitConverter.GetBytes(short.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeSignedInt: value = BitConverter.GetBytes(int.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeSignedRational:
                    int num1, den1;
                    GetNumandDen(tagMeta, out num1, out den1);
                    value = Convert(num1, den1, true);
                    break;

                case EXIFPropertyTypes.ExifTypeFloat: value = BitConverter.GetBytes(float.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeDouble: value = BitConverter.GetBytes(double.Parse(tagMeta.Default)); break;
                case EXIFPropertyTypes.ExifTypeUndefined: break;
            }

            // The type code passed on is the numeric value of the EXIFPropertyTypes member.
            this.SetProperty((short)tagMeta.Type, tagMeta.ID, value);

        }

        /// <summary>
        /// Gets the num and deninator components of a rational number tag
        /// </summary>
        /// <param name="tagMeta">ExifTag with information</param>
        /// <param name="num">Numerator</param>
        /// <param name="den">Demominator</param>
        private static void GetNumandDen(ExifTag tagMeta, out int num, out int den)
        {
            // The starting values 0 and 1 stay when Default is empty or malformed. A part that
            // fails TryParse is set to 0, so a bad denominator gives 0 and not 1.
            num = 0;
            den = 1;
            if (!string.IsNullOrEmpty(tagMeta.Default))
            {
                string[] retVal = tagMeta.Default.Split(new char[] { '/' });
                if (retVal != null)
                {
                    if (retVal.Length == 2)
                    {
                        int.TryParse(retVal[0], out num);
                        int.TryParse(retVal[1], out den);
                    }
                }
            }
        }

        /// <summary>
        /// Sets a date/time value on the image as an Exif string
        /// </summary>
        /// <param name="id">ID of the exif tag</param>
        /// <param name="time">Date and time to store</param>
        /// <param name="encodeAs">Type of encoding this string should use</param>
        public void SetProperty(int id, DateTime time, EncodingType encodeAs)
        {
            string stringValue = FormatDateTimeForExif(time);
            this.SetProperty(id, stringValue, encodeAs);
        }

        /// <summary>
        /// Uses the Exif date layout "yyyy:MM:dd HH:mm:ss", for example "2010:03:07 14:05:09".
        /// ConvertToDateTime reads it back by fixed character offsets. This layout has no
        /// terminating null byte.
        /// </summary>
        private static string FormatDateTimeForExif(DateTime time)
        {

            string datetimeString = string.Format("{0} {1}",
                        time.ToString("yyyy:MM:dd"),
                        time.ToString("HH:mm:ss"));

            return datetimeString;

        }

        /// <summary>
        /// Sets a value for a property given that property item.
        /// </summary>
        /// <param name="property">this property should have its data and its ID set</param>
        public void SetProperty(PropertyItem property)
        {

            // Goes straight to SetPropertyItem, so the caller has to set Id, Type, Len and Value
            // consistently.
            if (m_Bitmap == null)
            {
                throw new FileLoadException(UMEXIF.noImageLoaded);
            }

            this.m_Bitmap.SetPropertyItem(property);
        }

        /// <summary>
        /// Sets a value for a given property, using its type and ID
        /// </summary>
        /// <param name="type">exif type</param>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(short type, int id, byte[] value)
        {
            if (this.m_Bitmap == null)
            {
                throw new FileLoadException(UMEXIF.noImageLoaded);
            }

            int index = this.GetTagIndex((EXIFIDCodes)id);

            PropertyItem newProperty = null;

            if (index != -1)
            {
                // GetPropertyItem returns a separate object, so changing it has no effect until
                // SetPropertyItem writes it back below.
                newProperty = this.GetPropertyByID((EXIFIDCodes)id);
                newProperty.Type = type;
                newProperty.Id = id;
                newProperty.Len = (value == null) ? 0 : value.Length;
                newProperty.Value = value;
            }
            else
            {
                int len = (value != null) ? value.Length : 0;
                newProperty = CreatePropertyItem(type, id, len, value);
            }

            this.m_Bitmap.SetPropertyItem(newProperty);
        }

        /// <summary>
        /// Sets a value for a given byte property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, byte value)
        {
            // Type 1 is a byte, but the value is widened to a short, so two bytes are stored.
            this.SetProperty((short)EXIFPropertyTypes.ExifTypeUnsignedByte, id, BitConverter.GetBytes((short)value));
        }

        /// <summary>
        /// Sets a value for a given signed byte property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, sbyte value)
        {
            // Type 6 is a signed byte, stored as two bytes through a short.
            this.SetProperty((short)EXIFPropertyTypes.ExifTypeSignedByte, id, BitConverter.GetBytes((short)value));
        }

        /// <summary>
        /// Sets a value for a given short property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, short value)
        {
            // Type 8 is a signed 16-bit value: two little-endian bytes.
            this.SetProperty((short)EXIFPropertyTypes.ExifTypeSignedChar, id, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets a value for a given short property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, ushort value)
        {
            // Type 3 is an unsigned 16-bit value: two little-endian bytes.
            this.SetProperty((short)EXIFPropertyTypes.ExifTypeUnsignedChar, id, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets a value for a given int property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, int value)
        {
            // Type 9 is a signed 32-bit value: four bytes.
            this.SetProperty((short)EXIFPropertyTypes.ExifTypeSignedInt, id, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets a value for a given unsigned property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, uint value)
        {
            // Type 4 is an unsigned 32-bit value: four bytes.
            this.SetProperty((short)EXIFPropertyTypes.ExifTypeUnsignedInt, id, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets a value for a given double property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, double value)
        {
            try
            {
                // Type 12 with the eight bytes of the double. The catch only rethrows.
                this.SetProperty((short)EXIFPropertyTypes.ExifTypeDouble, id, BitConverter.GetBytes(value));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets a value for a given float property, using its type and ID
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, float value)
        {
            // This is also tagged type 12 but writes the four bytes of a float.
            this.SetProperty((short)12, id, BitConverter.GetBytes(value));
        }

        /// <summary>
        /// Sets a value for a given ascii string which is null terminated; UTF8 and Unicode
        /// not supported. For those types you must byte encode your own array.
        /// </summary>
        /// <param name="id">id</param>
        /// <param name="value">value represented in bytes; will not affect length</param>
        public void SetProperty(int id, string value, EncodingType encodeUsing)
        {
            // Type 2 is a string. The bytes carry no terminating null, and an empty or null value
            // is written with length zero.
            byte[] v = this.Convert(value, encodeUsing);
            this.SetProperty((short)EXIFPropertyTypes.ExifTypeString, id, v);
        }

        /// <summary>
        /// Sets a value for a given rational number property using two longs
        /// </summary>
        /// <param name="id">ID of the property to set</param>
        /// <param name="numerator">Numerator of the rational number</param>
        /// <param name="denominator">Denominator of the rational number</param>
        /// <param name="signed">True if signed, false if not</param>
        public void SetProperty(int id, long numerator, long denominator, bool signed)
        {
            // Type 10 is a signed rational and type 5 an unsigned rational. Both take the 8-byte
            // layout from Convert.
            if (signed)
            {
                this.SetProperty((short)EXIFPropertyTypes.ExifTypeSignedRational, id, this.Convert(numerator, denominator, signed));
            }
            else
            {
                this.SetProperty((short)EXIFPropertyTypes.ExifTypeUnsignedRational, id, this.Convert(numerator, denominator, signed));
            }
        }

        /// <summary>
        /// returns all the property items
        /// </summary>
        /// <returns>Array of all PropertyItem objects</returns>
        public PropertyItem[] GetAllProperties()
        {
            if (this.m_Bitmap == null)
            {
                throw new FileLoadException(UMEXIF.noImageLoaded);
            }

            // PropertyItems gives an array of items read from the bitmap. Changing them does not
            // change the image until they are set back.
            return this.m_Bitmap.PropertyItems;
        }

        /// <summary>
        /// Get the property string ("friendly string") for a given ID Code.  This will
        /// extract the string from the Xml edox, including looking for units etc.
        /// If you want formated raw values use <see cref="GetRawPropertyString(EXIFIDCodes)"/> 
        /// </summary>
        /// <param name="id">ExifIdCode to get value for</param>
        /// <returns></returns>
        public string GetPropertyString(EXIFIDCodes id)
        {
            return this.GetPropertyString(id, null, UMEXIF.standardStringFormat, true);
        }

        /// <summary>
        /// Get the property string ("friendly string") for a given ID Code.  This will
        /// extract the string from the Xml edox, including looking for units etc.
        /// If you want formated raw values use <see cref="GetRawPropertyString(EXIFIDCodes)"/> 
        /// </summary>
        /// <param name="id">ExifIdCode to get value for</param>
        /// <param name="section">This is section the id must lie within</param>
        /// <returns>"Friendly" string with actual value</returns>
        public string GetPropertyString(EXIFIDCodes id, string section)
        {
            return this.GetPropertyString(id, section, UMEXIF.standardStringFormat, true);
        }

        /// <summary>
        /// Get a property string for Exif using a supplied format
        /// </summary>
        /// <param name="id">Id code to extract</param>
        /// <param name="section">Optional: section to extract it from</param>
        /// <param name="format">Format to use</param>
        /// <returns>String representing Id code</returns>
        public string GetPropertyString(EXIFIDCodes id, string section, string format)
        {
            return this.GetPropertyString(id, section, format, true);
        }

        /// <summary>
        /// Get a property string for Exif using the standard format
        /// </summary>
        /// <param name="id">Id code to extract</param>
        /// <param name="section">Optional: section to extract it from</param>
        /// <param name="calculateFractions">Rational? If so, convert to byte value not fraction</param>
        /// <returns>String representing Id code</returns>
        public string GetPropertyString(EXIFIDCodes id, string section, bool calculateFractions)
        {
            return this.GetPropertyString(id, section, UMEXIF.standardStringFormat, calculateFractions);
        }

        /// <summary>
        /// Get a property string for Exif o
        /// </summary>
        /// <param name="id">Id code to extract</param>
        /// <param name="calculateFractions">Rational? If so, convert to byte value not fraction</param>
        /// <returns></returns>
        public string GetPropertyString(EXIFIDCodes id, bool calculateFractions)
        {
            return this.GetPropertyString(id, null, UMEXIF.standardStringFormat, calculateFractions);
        }

        /// <summary>
        /// Get a property string for Exif o
        /// </summary>
        /// <param name="id">Id code to extract</param>
        /// <param name="section">Section grouping to look in</param>
        /// <param name="format">Format to use</param>
        /// <param name="calculateFractions">Rational? If so, convert to byte value not fraction</param>
        /// <returns></returns>
        public string GetPropertyString(EXIFIDCodes id, string section, string format, bool calculateFractions)
        {
            // A missing tag gives a null PropertyItem, which the overload below turns into a null
            // result.
            return this.GetPropertyString(this.GetPropertyByID(id), section, format, calculateFractions);
        }

        /// <summary>
        /// Get a string representation for Exif tag id (exifid, a number on wikipedia)
        /// </summary>
        /// <param name="property">Property item to get values for</param>
        /// <param name="section">Section of exif to look for the id from</param>
        /// <returns>Final formatted string</returns>
        public string GetPropertyString(PropertyItem property, string section, string format, bool calculateFractions)
        {
            if (property == null)
            {
                return null;
            }

            string retVal;

            try
            {
                // The metadata is read up front, but only the string case uses it. If the lookup
                // returns null, the EncodeAs read throws and the result is null.
                ExifTag tagMeta = GetTagDetailsByID((EXIFIDCodes)property.Id);
                uint numerator = 0;
                ulong udlong = 0;

                switch ((EXIFPropertyTypes)property.Type)
                {
                    case EXIFPropertyTypes.ExifTypeSignedByte:

                        // Only the first byte is read, so a value written by SetProperty as two
                        // bytes through a short still decodes correctly.
                        sbyte exifValue = ToSignedByte(property.Value[0]);
                        retVal = exifValue.ToString(format);
                        break;

                    case EXIFPropertyTypes.ExifTypeUnsignedByte:

                        retVal = property.Value[0].ToString(format);

                        break;

                    case EXIFPropertyTypes.ExifTypeString:

                        if (property.Value == null || property.Value.Length == 0)
                        {
                            retVal = string.Empty;
                            break;
                        }

                        // Date tags are parsed by fixed offsets and shown in the culture's default
                        // DateTime format. Text that cannot be parsed shows the bad-date message
                        // instead of failing.
                        if (IsDateTimeTag((EXIFIDCodes)property.Id))
                        {

                            try
                            {
                                DateTime dtFormatted = ConvertToDateTime(ASCIIEncoding.ASCII.GetString(property.Value));
                                retVal = dtFormatted.ToString();
                            }
                            catch
                            {
                                retVal = UMEXIF.exifBadDateTime;
                            }
                            break;
                        }

                        EncodingType et = tagMeta.EncodeAs;

                        switch (et)
                        {
                            case EncodingType.ASCII:
                                // Trailing null and space padding is removed from both ends.
                                retVal = ASCIIEncoding.ASCII.GetString(property.Value).Trim(new char[] { (char)0, ' ' });
                                break;

                            case EncodingType.Default:
                                retVal = Encoding.Default.GetString(property.Value).Trim(new char[] { (char)0, ' ' });
                                break;

                            case EncodingType.Unicode:
                                retVal = Encoding.Unicode.GetString(property.Value).Trim(new char[] { (char)0, ' ' });
                                break;

                            case EncodingType.UTF8:
                                retVal = UTF8Encoding.UTF8.GetString(property.Value).Trim(new char[] { (char)0, ' ' });
                                break;

                            default:
                                retVal = Encoding.Default.GetString(property.Value).Trim(new char[] { (char)0, ' ' });
                                break;

                        }

                        break;

                    case EXIFPropertyTypes.ExifTypeUnsignedChar:

                    case EXIFPropertyTypes.ExifTypeSignedChar:
                        // Two little-endian bytes; for example 0x34 0x12 gives 0x1234 = 4660.
                        numerator |= property.Value[0];
                        numerator |= ((uint)(property.Value[1]) << 8);
                        // Type 8 is the signed 16-bit form and is shown as a number. Only the
                        // unsigned form is looked up in the reference table.
                        if (property.Type == (int)EXIFPropertyTypes.ExifTypeSignedChar)
                        {
                            retVal = this.ToSignedInt16((ushort)numerator).ToString(format);
                            break;
                        }
                        else
                        {
                            // Unsigned 16-bit values such as enumerated settings are mapped to
                            // their name in the reference table. When there is no entry, the plain
                            // number is shown.
                            string result = GetSingleTagValue((EXIFIDCodes)property.Id, section, numerator.ToString());
                            if (result == null)
                            {
                                retVal = numerator.ToString();
                            }
                            else
                            {
                                retVal = result;
                            }

                            break;
                        }

                    case EXIFPropertyTypes.ExifTypeUnsignedInt:

                    case EXIFPropertyTypes.ExifTypeSignedInt:

                        // Four little-endian bytes make the 32-bit value. Type 9 is then read as
                        // signed.
                        numerator |= property.Value[0];
                        numerator |= ((uint)(property.Value[1]) << 8);
                        numerator |= ((uint)(property.Value[2]) << 16);
                        numerator |= ((uint)(property.Value[3]) << 24);
                        if (property.Type == (int)EXIFPropertyTypes.ExifTypeSignedInt)
                        {
                            retVal = this.ToSignedInt32(numerator).ToString(format);
                            break;
                        }
                        else
                        {
                            retVal = numerator.ToString(format);
                            break;
                        }

                    case EXIFPropertyTypes.ExifTypeUnsignedRational:

                    case EXIFPropertyTypes.ExifTypeSignedRational:
                        {
                            long num = 0;
                            long den = 0;

                            {
                                // Each byte is shifted as an int before the uint cast, so byte 3
                                // values of 0x80 and above still produce the full unsigned 32-bit
                                // word without sign extension. For example, FF FF FF FF gives
                                // 4294967295.
                                num |= property.Value[0];
                                num |= (uint)(property.Value[1] << 8);
                                num |= (uint)(property.Value[2] << 16);
                                num |= (uint)(property.Value[3] << 24);
                                den |= property.Value[4];
                                den |= (uint)(property.Value[5] << 8);
                                den |= (uint)(property.Value[6] << 16);
                                den |= (uint)(property.Value[7] << 24);
                            }

                            // For signed rationals, each word above int.MaxValue becomes negative;
                            // for example 4294967295/2 gives -1/2.
                            if (property.Type == (int)EXIFPropertyTypes.ExifTypeSignedRational)
                            {
                                num = (long)Convert((double)num);
                                den = (long)Convert((double)den);
                            }

                            // A decimal result is produced through float, so large numerators lose
                            // precision. A zero denominator gives Infinity or NaN instead of the
                            // zero message.
                            if (calculateFractions)
                            {
                                float fraction = (float)num / (float)den;

                                retVal = fraction.ToString(format);

                                break;
                            }
                            // Without fraction calculation, a zero denominator gives a fixed
                            // message, a denominator of 1 gives just the numerator, and anything
                            // else goes through the rational format string.
                            switch (den)
                            {
                                case 0: retVal = UMEXIF.exifRationalZero; break;
                                case 1: retVal = num.ToString(); break;

                                default:

                                    retVal = string.Format(UMEXIF.exifRationalFormat,
                                        num.ToString(),
                                        den.ToString());

                                    break;
                            }
                        }
                        break;

                    case EXIFPropertyTypes.ExifTypeUndefined:
                        {
                            EXIFIDCodes code = (EXIFIDCodes)property.Id;
                            // ComponentsConfiguration holds four bytes, each naming one channel.
                            // Bytes outside 1 to 6 add nothing, so an all-zero value gives null.
                            if (code == EXIFIDCodes.ComponentsConfiguration)
                            {

                                string comp = null;
                                for (int j = 0; j < 4; j++)
                                {
                                    switch (property.Value[j])
                                    {

                                        case 1: comp += "Y"; break;
                                        case 2: comp += "Cb"; break;
                                        case 3: comp += "Cr"; break;
                                        case 4: comp += "Red"; break;
                                        case 5: comp += "Green"; break;
                                        case 6: comp += "Blue"; break;
                                    }
                                }
                                retVal = comp;
                                break;
                            }
                            else
                            {
                                // Other undefined data is shown as ASCII text over Len bytes.
                                retVal = ASCIIEncoding.ASCII.GetString(property.Value, 0, property.Len);
                                break;
                            }
                        }
                    case EXIFPropertyTypes.ExifTypeFloat:

                        numerator |= property.Value[0];
                        numerator |= ((uint)(property.Value[1]) << 8);
                        numerator |= ((uint)(property.Value[2]) << 16);
                        numerator |= ((uint)(property.Value[3]) << 24);
                        // The four bytes are read as an unsigned integer and reinterpreted as
                        // IEEE float bits.
                        retVal = BitConverter.ToSingle(BitConverter.GetBytes(numerator), 0).ToString(format);

                        break;

                    case EXIFPropertyTypes.ExifTypeDouble:

                        udlong |= property.Value[0];
                        udlong |= ((ulong)(property.Value[1]) << 8);
                        udlong |= ((ulong)(property.Value[2]) << 16);
                        udlong |= ((ulong)(property.Value[3]) << 24);
                        udlong |= ((ulong)(property.Value[4]) << 32);
                        udlong |= ((ulong)(property.Value[5]) << 40);
                        udlong |= ((ulong)(property.Value[6]) << 48);
                        udlong |= ((ulong)(property.Value[7]) << 56);

                        // The eight bytes are likewise read as an unsigned integer and
                        // reinterpreted as double bits.
                        retVal = BitConverter.Int64BitsToDouble((long)udlong).ToString(format);

                        break;

                    default:

                        retVal = null;

                        break;
                }
            }
            catch
            {
                retVal = null;
            }

            return retVal;
        }

        /// <summary>
        /// Takes the raw data and formats using standard format
        /// </summary>
        /// <param name="id">Exif id to use</param>
        /// <returns>String of raw data</returns>
        public string GetRawPropertyString(EXIFIDCodes id)
        {
            return this.GetRawPropertyString(this.GetPropertyByID(id), null, false);
        }

        /// <summary>
        /// Takes the raw data and formats using standard format
        /// </summary>
        /// <param name="id">Exif id to use</param>
        /// <returns>String of raw data</returns>
        public string GetRawPropertyString(EXIFIDCodes id, string format, bool calculateFractions)
        {
            return this.GetRawPropertyString(this.GetPropertyByID(id), format, calculateFractions);
        }

        /// <summary>
        /// Takes the raw data and formats using standard format
        /// </summary>
        /// <param name="property">Property item to use</param>
        /// <returns>String of raw data</returns>
        public string GetRawPropertyString(PropertyItem property, bool calculateFractions)
        {
            return this.GetRawPropertyString(property, null, calculateFractions);
        }

        /// <summary>
        /// Takes the raw data and formats using format supplied
        /// </summary>
        /// <returns>String of raw data</returns>
        public string GetRawPropertyString(PropertyItem property, string format, bool calculateFractions)
        {
            if (property == null)
            {
                return null;
            }

            ExifTag tagMeta = GetTagDetailsByID((EXIFIDCodes)property.Id);
            EXIFPropertyTypes exifType = (EXIFPropertyTypes)property.Type;

            uint numerator = 0;
            ulong udlong = 0;

            switch (exifType)
            {
                case EXIFPropertyTypes.ExifTypeSignedByte:

                    sbyte exifValue = ToSignedByte(property.Value[0]);
                    return exifValue.ToString(format);

                case EXIFPropertyTypes.ExifTypeUnsignedByte:

                    return property.Value[0].ToString(format);

                case EXIFPropertyTypes.ExifTypeString:
                    {
                        // The date check comes before the empty check, so an empty date value
                        // gives an empty string, while a null date value throws.
                        if (IsDateTimeTag((EXIFIDCodes)property.Id))
                        {
                            return ASCIIEncoding.ASCII.GetString(property.Value);
                        }

                        if (property.Value == null || property.Value.Length == 0)
                        {
                            return string.Empty;
                        }

                        EncodingType et = tagMeta.EncodeAs;

                        switch (et)
                        {
                            case EncodingType.ASCII:
                                return ASCIIEncoding.ASCII.GetString(property.Value).Trim(new char[] { (char)0, ' ' });

                            case EncodingType.Default:
                                return Encoding.Default.GetString(property.Value).Trim(new char[] { (char)0, ' ' });

                            case EncodingType.Unicode:
                                return Encoding.Unicode.GetString(property.Value).Trim(new char[] { (char)0, ' ' });

                            case EncodingType.UTF8:
                                return UTF8Encoding.UTF8.GetString(property.Value).Trim(new char[] { (char)0, ' ' });

                            default:
                                return Encoding.Default.GetString(property.Value).Trim(new char[] { (char)0, ' ' });
                        }
                    }
                case EXIFPropertyTypes.ExifTypeUnsignedChar:
                case EXIFPropertyTypes.ExifTypeSignedChar:

                    numerator |= property.Value[0];
                    numerator |= ((uint)(property.Value[1]) << 8);
                    if (property.Type == (int)EXIFPropertyTypes.ExifTypeSignedChar)
                    {
                        return this.ToSignedInt16((ushort)numerator).ToString(format);
                    }
                    else
                    {
                        return numerator.ToString(format);
                    }

                case EXIFPropertyTypes.ExifTypeUnsignedInt:
                case EXIFPropertyTypes.ExifTypeSignedInt:

                    numerator |= property.Value[0];
                    numerator |= ((uint)(property.Value[1]) << 8);
                    numerator |= ((uint)(property.Value[2]) << 16);
                    numerator |= ((uint)(property.Value[3]) << 24);
                    if (property.Type == (int)EXIFPropertyTypes.ExifTypeSignedInt)
                    {
                        return this.ToSignedInt32(numerator).ToString(format);
                    }
                    else
                    {
                        return numerator.ToString(format);
                    }

                case EXIFPropertyTypes.ExifTypeUnsignedRational:
                case EXIFPropertyTypes.ExifTypeSignedRational:
                    {
                        long num = 0;
                        long den = 0;
                        // Unsigned little-endian numerator in bytes 0-3 and denominator in bytes
                        // 4-7, the same layout that Convert writes.
                        num |= property.Value[0];
                        num |= (uint)(property.Value[1] << 8);
                        num |= (uint)(property.Value[2] << 16);
                        num |= (uint)(property.Value[3] << 24);
                        den |= property.Value[4];
                        den |= (uint)(property.Value[5] << 8);
                        den |= (uint)(property.Value[6] << 16);
                        den |= (uint)(property.Value[7] << 24);

                        if (property.Type == (int)EXIFPropertyTypes.ExifTypeSignedRational)
                        {
                            num = (long)Convert((double)num);
                            den = (long)Convert((double)den);
                        }

                        if (calculateFractions)
                        {
                            // Through float. A zero denominator gives Infinity or NaN here and not
                            // the zero message.
                            float fraction = (float)num / (float)den;

                            return fraction.ToString(format);
                        }
                        switch (den)
                        {
                            case 0: return UMEXIF.exifRationalZero;
                            case 1: return num.ToString();

                            default:
                                return string.Format(UMEXIF.exifRationalFormat,
                                    num.ToString(),
                                    den.ToString());
                        }
                    }

                case EXIFPropertyTypes.ExifTypeFloat:

                    numerator |= property.Value[0];
                    numerator |= ((uint)(property.Value[1]) << 8);
                    numerator |= ((uint)(property.Value[2]) << 16);
                    numerator |= ((uint)(property.Value[3]) << 24);
                    float floatVal = BitConverter.ToSingle(BitConverter.GetBytes(numerator), 0);
                    return floatVal.ToString(format);

                case EXIFPropertyTypes.ExifTypeDouble:

                    udlong |= property.Value[0];
                    udlong |= ((ulong)(property.Value[1]) << 8);
                    udlong |= ((ulong)(property.Value[2]) << 16);
                    udlong |= ((ulong)(property.Value[3]) << 24);
                    udlong |= ((ulong)(property.Value[4]) << 32);
                    udlong |= ((ulong)(property.Value[5]) << 40);
                    udlong |= ((ulong)(property.Value[6]) << 48);
                    udlong |= ((ulong)(property.Value[7]) << 56);

                    return BitConverter.Int64BitsToDouble((long)udlong).ToString(format);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the rational value from an EXIF property
        /// </summary>
        /// <param name="exifProperty">the exif property</param>
        /// <returns>Rational number</returns>
        public RationalNumber GetRationalValue(PropertyItem exifProperty)
        {
            EXIFPropertyTypes exifType = (EXIFPropertyTypes)exifProperty.Type;

            if (exifType != EXIFPropertyTypes.ExifTypeUnsignedRational &&
                exifType != EXIFPropertyTypes.ExifTypeSignedRational)
            {
                throw new ArgumentException(UMEXIF.exifErrorInvalidTagType, UMEXIF.exifPropertyIdParameter);
            }

            long num = 0;
            long den = 0;

            num |= exifProperty.Value[0];
            num |= (uint)(exifProperty.Value[1] << 8);
            num |= (uint)(exifProperty.Value[2] << 16);
            num |= (uint)(exifProperty.Value[3] << 24);
            den |= exifProperty.Value[4];
            den |= (uint)(exifProperty.Value[5] << 8);
            den |= (uint)(exifProperty.Value[6] << 16);
            den |= (uint)(exifProperty.Value[7] << 24);

            if (exifType == EXIFPropertyTypes.ExifTypeSignedRational)
            {
                num = (long)Convert((double)num);
                den = (long)Convert((double)den);
            }

            return RationalNumber.CreateValues(num, den);
        }

        /// <summary>
        /// Gets the details of the property from the reference.xml stored as a resource in the Exif
        /// editor dll
        /// </summary>
        /// <param name="id">Exif id to find</param>
        /// <returns>Exif tag object</returns>
        public ExifTag GetTagDetailsByID(int id)
        {
            return GetTagDetails((EXIFIDCodes)id);
        }

        /// <summary>
        /// Gets the details of the property from the reference.xml stored as a resource in the Exif
        /// editor dll
        /// </summary>
        /// <param name="id">Exif id to find</param>
        /// <returns>Exif tag object</returns>
        public ExifTag GetTagDetailsByID(EXIFIDCodes id)
        {
            ExifTag meta = GetTagDetails(id);

            if (meta == null || meta == ExifTag.Empty)
            {
                var property = this.GetPropertyByID(id);
                if (property != null)
                {
                    meta = ExifTag.CreateTagFromProperty(property);
                }
            }
            else
            {
                if (meta.Type == EXIFPropertyTypes.ExifTypeUnknown)
                {
                    var property = this.GetPropertyByID(id);
                    if (property != null)
                    {
                        ExifTag.CompleteTagFromProperty(ref meta, property);
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return meta;
        }

        /// <summary>
        /// Remove an item by ID from the Image.
        /// </summary>
        /// <param name="id">ID of the tag</param>
        public void RemoveProperty(int id)
        {
            // There is no check for a null bitmap here.
            this.m_Bitmap.RemovePropertyItem(id);
        }

        /// <summary>
        /// Remove an item by ID from the Image.
        /// </summary>
        /// <param name="id">ID of the tag</param>
        public void RemoveProperty(EXIFIDCodes id)
        {
            this.RemoveProperty((int)id);
        }
        #endregion

        #region Static Methods

        /// <summary>
        /// Get the Property item by an Id
        /// </summary>
        /// <param name="bitmap">Target bitmap</param>
        /// <param name="id">Id to get</param>
        /// <returns>Exif Property</returns>
        public static PropertyItem GetPropertyByID(Bitmap bitmap, EXIFIDCodes id)
        {
            return ExifEditor.GetPropertyByID(bitmap, (int)id);
        }

        /// <summary>
        /// Get the Property item by an Id
        /// This is a static function
        /// </summary>
        /// <param name="bitmap">Target bitmap</param>
        /// <param name="id">Id to get</param>
        /// <returns>Exif Property</returns>
        public static PropertyItem GetPropertyByID(Bitmap bitmap, int id)
        {
            PropertyItem retVal;

            if (bitmap != null)
            {
                try
                {
                    retVal = bitmap.GetPropertyItem(id);
                }
                catch
                {
                    retVal = null;
                }
            }
            else
            {
                return null;
            }

            return retVal;
        }

        /// <summary>
        /// Finds out if the exif ID tag is meteadata associated with the date
        /// time of sensor etc.
        /// </summary>
        /// <param name="id">Exif ID</param>
        /// <returns>True/false</returns>
        public static bool IsDateTimeTag(EXIFIDCodes id)
        {
            // The tag counts as a date only when its table node has the date attribute equal to
            // the expected true text. Tags that are not in the table are not dates.
            XmlNode node = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindByIDFormat, ((int)id).ToString()));
            if (node != null)
            {
                XmlAttribute attr = node.Attributes[UMEXIF.xmlDocIsDateTimeAttribute];

                if (attr == null || attr.Value != UMEXIF.exifIsBooleanTrue)
                {
                    return false;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Gets the tag's friendly name from the tag ID
        /// </summary>
        /// <param name="id">ExifIDCode</param>
        /// <returns>Friendly name</returns>
        public static string GetTagTitle(EXIFIDCodes id)
        {
            XmlNode node = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindByIDFormat, ((int)id).ToString()));
            if (node != null)
            {
                XmlNode friendlyName = node.Attributes[UMEXIF.xmlDocTitleAttribute];
                if (friendlyName != null)
                {
                    return friendlyName.Value;
                }
            }
            // When a tag has no title, the error message is returned with the ID in hexadecimal,
            // so the result is never null.
            return string.Format(exifIdErrorMessage, ((int)id).ToString(UMEXIF.standardStringFormatHex));
        }

        /// <summary>
        /// Gets a collection of assigned tag values
        /// </summary>
        /// <param name="id">Exif ID code</param>
        /// <returns>Collection of code, value mappings, where Code is the key.</returns>
        public static Hashtable GetTagValues(EXIFIDCodes id)
        {
            return GetTagValues(id, null);
        }

        /// <summary>
        /// Gets a collection of assigned tag values
        /// </summary>
        /// <param name="id">Exif ID code</param>
        /// <param name="section">Section in which to find the Id</param>
        /// <returns>Collection of code, value mappings, where Code is the key.</returns>
        public static Hashtable GetTagValues(EXIFIDCodes id, string section)
        {
            try
            {
                Hashtable settings = new Hashtable();

                XmlNodeList nodeList;

                if (!string.IsNullOrEmpty(section))
                {
                    nodeList = tags.SelectNodes(string.Format(UMEXIF.xPathFindSection, ((int)id).ToString(), section));
                }
                else
                {
                    nodeList = tags.SelectNodes(string.Format(UMEXIF.xPathFindById, ((int)id).ToString()));
                }

                if (nodeList == null || nodeList.Count == 0)
                {

                    return null;
                }

                foreach (XmlNode node in nodeList)
                {
                    settings.Add(node.Attributes[UMEXIF.xmlDocTypeAttribute].Value,
                                    node.InnerText);

                }

                return settings;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Gets a single tag value
        /// </summary>
        /// <param name="id">Exif code</param>
        /// <param name="raw">Raw value</param>
        /// <returns>Formatted string</returns>
        public static string GetSingleTagValue(EXIFIDCodes id, string raw)
        {
            return GetSingleTagValue(id, null, raw);
        }

        /// <summary>
        /// Gets a single tag value
        /// </summary>
        /// <param name="id">Exif code</param>
        /// <param name="raw">Raw value</param>
        /// <returns>Formatted string</returns>
        public static string GetSingleTagValue(EXIFIDCodes id, string section, string raw)
        {
            XmlNode bitnode;
            // get the setting node associated with the code
            if (!string.IsNullOrEmpty(section))
            {
                bitnode = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindSection, ((int)id).ToString(), section));
            }
            else
            {
                bitnode = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindById, ((int)id).ToString()));
            }

            if (bitnode == null)
            {
                return null;
            }

            // check the attributes of the node, if any are out of place, check
            XmlAttribute bitAttr = bitnode.Attributes[UMEXIF.xmlDocBitMaskAttribute];
            XmlAttribute bitsTokeep = bitnode.Attributes[UMEXIF.xmlDocBitNumberAttribute];
            if (bitAttr != null && bitsTokeep != null)
            {
                // this is a bit mask; we have to parse. Les get the correct data.
                int offset = int.Parse(bitAttr.Value);
                int bits = int.Parse(bitsTokeep.Value);
                // For example, offset 4 with 3 bits gives a mask of 0x70, so raw 0x5A gives (0x5A
                // & 0x70) >> 4 = 5. The raw text has to parse as an int or this throws.
                int mask32 = ((1 << bits) - 1) << offset;
                int maskedOutput = (mask32 & int.Parse(raw)) >> offset;
                raw = maskedOutput.ToString();
            }

            XmlNode node;
            if (!string.IsNullOrEmpty(section))
            {
                // The second lookup uses the masked value when masking applied, and otherwise the
                // raw text as given.
                node = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindSectionValue, ((int)id).ToString(), section, raw));
            }
            else
            {
                node = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindByIdValue, ((int)id).ToString(), raw));
            }

            if (node != null)
            {

                return node.InnerText;
            }

            return null;
        }

        /// <summary>
        /// Gets a description of the IDCode
        /// </summary>
        /// <param name="id">ExifIdCode to use</param>
        /// <returns>Description</returns>
        public static string GetTagDescription(EXIFIDCodes id)
        {
            XmlNode node = tags.SelectSingleNode(string.Format(UMEXIF.xPathDescFind, ((int)id).ToString()));
            if (node != null)
            {
                return node.InnerText;
            }
            return null;
        }

        /// <summary>
        /// Gets the units assocated with a tag
        /// </summary>
        /// <param name="id">ExifIdCode to use</param>
        /// <returns>Units</returns>
        public string GetTagUnits(EXIFIDCodes id)
        {
            XmlNode node = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindByIDFormat, ((int)id).ToString()));
            if (node != null)
            {
                XmlAttribute unitsNode = node.Attributes[UMEXIF.xmlDocUnitsAttribute];
                if (unitsNode != null)
                {
                    return unitsNode.Value;
                }
                return null;
            }
            return null;
        }

        /// <summary>
        /// The reference table is loaded once, in the static initializer. A malformed file makes
        /// the type fail to initialize, so every static member fails after that.
        /// </summary>
        private static XmlDocument ReadReferencesFile()
        {
            XmlDocument document;
            string baseString = ExifResources.GetReferenceFile();
            document = new System.Xml.XmlDocument();
            document.LoadXml(baseString);
            return document;
        }

        /// <summary>
        /// Gets the exif tag details by the ID using reference.xml .. 
        /// don't use unless you really have to, GetTagDetailsByID is preferred.
        /// </summary>
        /// <param name="id">ID of exif to search for</param>
        /// <returns>Meta data / CLR type class</returns>
        public static ExifTag GetTagDetails(EXIFIDCodes id)
        {
            // This reads only the table and never the image. A missing node makes OuterXml throw,
            // which gives null.
            try
            {
                XmlNode node = tags.SelectSingleNode(string.Format(UMEXIF.xPathFindByIDFormat, ((int)id).ToString()));
                XmlSerializer ser = new XmlSerializer(typeof(ExifTag));
                StringReader sr = new StringReader(node.OuterXml);
                ExifTag metaData = (ExifTag)ser.Deserialize(sr);
                sr.Close();
                return metaData;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Returns true if EXIF on image1 and image2 equals, false if not.
        /// </summary>
        /// <param name="image1">First source image</param>
        /// <param name="image2">Second source image</param>
        /// <param name="id">ID to check for</param>
        /// <returns>TRUE if those IDs values match</returns>
        public static bool IsPropertiesEqual(Bitmap image1, Bitmap image2, EXIFIDCodes id)
        {
            return ExifEditor.IsPropertiesEqual(image1, image2, (int)id);
        }

        /// <summary>
        /// Returns true if EXIF on image1 and image2 equals, false if not.
        /// </summary>
        /// <param name="image1">First source image</param>
        /// <param name="image2">Second source image</param>
        /// <param name="id">ID to check for</param>
        /// <returns>TRUE if those IDs values match</returns>
        public static bool IsPropertiesEqual(Bitmap image1, Bitmap image2, int id)
        {
            PropertyItem PropItem1 = ExifEditor.GetPropertyByID(image1, id);
            PropertyItem PropItem2 = ExifEditor.GetPropertyByID(image2, id);

            if (PropItem1 != null)
            {
                if (PropItem2 != null)
                {
                    if (PropItem1.Id != PropItem2.Id)
                    {
                        return false;
                    }
                    if (PropItem1.Type != PropItem2.Type)
                    {
                        return false;
                    }
                    if (PropItem1.Len != PropItem2.Len)
                    {
                        return false;
                    }
                    // The loop runs over the length of the first value array, so equal Len values
                    // are relied on to keep the index inside the second array.
                    for (int i = 0; i < PropItem1.Value.Length; i++)
                    {
                        if (PropItem1.Value[i] != PropItem2.Value[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            if (PropItem1 == null && PropItem2 == null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clone a property item
        /// </summary>
        /// <param name="itemToClone">PropertyItem to copy</param>
        /// <returns>Copy</returns>
        public static PropertyItem ClonePropertyItem(PropertyItem itemToClone)
        {
            return CreatePropertyItem(itemToClone.Type, itemToClone.Id, itemToClone.Len, itemToClone.Value);
        }

        /// <summary>
        /// Creates a new PropertyItem from a pre-existing one.
        /// </summary>
        /// <param name="id">ID of the new PropertyItem</param>
        /// <param name="len">Length of the data</param>
        /// <param name="type">Type of the new PropertyItem</param>
        /// <param name="value">Value represented in bytes</param>
        /// <returns>New Property Item</returns>
        public static PropertyItem CreatePropertyItem(short type, int id, int len, byte[] value)
        {
            PropertyItem firstPropertyItem;
            Image firstPhoto = ExifResources.GetTemplateImage();

            // Get a PropertyItem from the photo (I don't know how else to create a new PropertyItem).
            firstPropertyItem = firstPhoto.PropertyItems[0];

            firstPropertyItem.Type = type;
            firstPropertyItem.Len = len;

            firstPropertyItem.Id = id;

            if (value != null)
            {
                firstPropertyItem.Value = new byte[value.Length];
                value.CopyTo(firstPropertyItem.Value, 0);
            }
            else
            {
                firstPropertyItem.Value = null;
            }

            return firstPropertyItem;
        }

        /// <summary>
        /// Copies just the EXIF from one image to the next
        /// </summary>
        /// <param name="sourceBitmap">Source bitmap to copy from</param>
        /// <param name="targetBitmap">Target bitmap to copy to</param>
        public static void CloneExif(Bitmap sourceBitmap, Bitmap targetBitmap)
        {

            // Copy all items
            foreach (PropertyItem exifItem in sourceBitmap.PropertyItems)
            {
                targetBitmap.SetPropertyItem(exifItem);
            }
        }

        /// <summary>
        /// Takes a string representation and turns into a date time
        /// </summary>
        /// <param name="exifDateTime">string to parse</param>
        /// <returns>Date Time Structure</returns>
        public static DateTime ConvertToDateTime(string exifDateTime)
        {
            // Reads fixed positions of the "yyyy:MM:dd HH:mm:ss" layout, so the separators are not
            // checked. Text shorter than 19 characters, or fields out of range, throw.
            int year = int.Parse(exifDateTime.Substring(0, 4));
            int month = int.Parse(exifDateTime.Substring(5, 2));
            int day = int.Parse(exifDateTime.Substring(8, 2));
            int hour = int.Parse(exifDateTime.Substring(11, 2));
            int min = int.Parse(exifDateTime.Substring(14, 2));
            int sec = int.Parse(exifDateTime.Substring(17, 2));

            return new DateTime(year, month, day, hour, min, sec);
        }

        /// <summary>
        /// Returns all the available Exif tags
        /// </summary>
        public static List<ExifTag> AvailableTags
        {
            get
            {
                // Built lazily on first use and then shared. Nothing guards this, so two first
                // calls on different threads can both build the list.
                if (m_AvailableTags == null)
                {
                    m_AvailableTags = new List<ExifTag>();

                    XmlSerializer ser = new XmlSerializer(typeof(ExifTag));

                    XmlNodeList finds = tags.SelectNodes(UMEXIF.xPathAll);

                    if (finds != null)
                    {
                        foreach (XmlNode node in finds)
                        {
                            StringReader sr = new StringReader(node.OuterXml);
                            ExifTag metaData = (ExifTag)ser.Deserialize(sr);
                            sr.Close();
                            m_AvailableTags.Add(metaData);
                        }
                    }
                }

                return m_AvailableTags;
            }
        }

        /// <summary>
        /// Returns a bitmap that is nothing but a 1x1 image that just holds
        /// only the EXIF tags from the original image. It is highly efficient.
        /// The idea is that when the image being manipulated is back to its most essential
        /// form, the EXIF data can be inserted back onto it.
        /// </summary>
        /// <param name="image">source image which contains exif data</param>
        /// <returns>An EXIF container</returns>
        public static Bitmap CreateExifContainer(Bitmap image)
        {
            Bitmap exifContainer = new Bitmap(1, 1, PixelFormat.Format32bppArgb);

            ExifEditor nakedEditor = new ExifEditor(exifContainer);

            if (image.PropertyItems != null)
            {
                if (image.PropertyItems.Length > 0)
                {
                    for (int i = 0; i < image.PropertyItems.Length; i++)
                    {
                        // Goes through SetProperty, so each value is copied into a new item and
                        // Len is recalculated from the value's length.
                        nakedEditor.SetProperty(
                        image.PropertyItems[i].Type,
                        image.PropertyItems[i].Id,
                        image.PropertyItems[i].Value);
                    }
                }
            }

            nakedEditor.Dispose();

            return exifContainer;

        }

        /// <summary>
        /// Merges a image with an image that has only has tags in it
        /// </summary>
        /// <param name="targetImage">The image to merge into</param>
        /// <param name="exifContainer">The container to merge from</param>
        public static void MergeExifWithImage(Bitmap targetImage, Bitmap exifContainer)
        {

            // strip the EXIF tag from the target
            ExifEditor targetEditor = new ExifEditor(targetImage);
            // PropertyIdList is an array taken once, so removing items inside the loop does not
            // disturb the loop.
            foreach (int id in targetEditor.Bitmap.PropertyIdList)
            {
                targetEditor.RemoveProperty(id);
            }

            foreach (PropertyItem pi in exifContainer.PropertyItems)
            {
                targetEditor.SetProperty(pi.Type, pi.Id, pi.Value);
            }

            // The editor wraps the caller's bitmap. Disposing the editor must leave targetImage
            // usable for the caller.
            targetEditor.Dispose();
            targetEditor = null;

        }
        #endregion
    }
}
