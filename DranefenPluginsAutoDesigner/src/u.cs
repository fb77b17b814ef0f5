/*
 * Resolves integer ids to strings at run time by reading encoded records from an embedded manifest
 * resource, and the resource wrapper classes and the background item below get their resource and
 * XML names through it. LookupString first checks a StringTable cache. On a miss it opens the
 * resource through ResourceReader if needed and derives a session key from the static
 * constructor's seedAdjust and Checksum.cr. It then seeks to a position computed from the id,
 * decodes the record with Cipher.af and Decompress, and caches the result. All shared static state
 * is read and written under a lock on the table, which the static constructor creates before any
 * lookup can run.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

/// <summary>
/// All decoding state is static, and LookupString touches it only inside lock(table), so one lookup
/// at a time advances the reader and state.
/// </summary>
internal static class StringResolver
{
    /// <summary>
    /// Cache of resolved strings by id; only records whose noIntern bit is clear are added, so the
    /// others are decoded again on every call.
    /// </summary>
    private static StringTable table;

    /// <summary>
    /// Null until the first cache miss, and set back to null once the cache count reaches a fixed
    /// threshold, so a later miss reopens the resource.
    /// </summary>
    private static ResourceReader reader;

    /// <summary>
    /// Set when the header's first length is nonzero; the same key bytes are then used for every
    /// record instead of a per-record key.
    /// </summary>
    private static byte[] sharedKey;

    /// <summary>
    /// Per-record key length from the header, used only when there is no shared key; -1 means every
    /// record stores its own length.
    /// </summary>
    private static short keyLength;

    /// <summary>
    /// Built from the caller checks and header reads; its value picks a fixed early return, the
    /// token mixing, the ASCII path and whether the result is replaced by a formatted number.
    /// </summary>
    private static int state;

    /// <summary>
    /// Public key token of the executing assembly, or null when it has none; mixed into decrypted
    /// bytes depending on state.
    /// </summary>
    private static byte[] publicKeyToken;

    /// <summary>
    /// Session key computed when the resource is opened, reused by later lookups and used to unmask
    /// per-record keys.
    /// </summary>
    private static int cachedKey;

    /// <summary>
    /// Filled by the static constructor and folded into the session key exactly once, then reset to
    /// zero.
    /// </summary>
    private static int seedAdjust;

    /// <summary>
    /// Records the kind of caller that triggered type initialization; tested once when the resource
    /// is opened.
    /// </summary>
    private static CallerFlags callerFlags;

    /// <summary>
    /// Creates the cache and then classifies the frame that triggered type initialization into one
    /// of four caller kinds. Each kind sets a different CallerFlags bit and XORs a different value
    /// into adjust, so the final seedAdjust, and with it the session key, depends on which kind of
    /// caller came first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static StringResolver()
    {
        int seed = 1830083998;
        int mask = 1754562383 ^ seed;
        // The capacity comes from constants; the StringTable constructor doubles it and rounds up
        // to a power of two.
        table = new StringTable(1922400634 - seed ^ mask);
        int skip = 1;
        // StackTrace(1, false) drops this frame and skips file information; skip then drops to 0
        // so GetFrame(0) gives the nearest remaining frame, the caller.
        StackTrace trace = new StackTrace(skip, false);
        skip--;
        StackFrame frame = trace.GetFrame(skip);
        int adjust = -~-~~-(-~-~~(2027276002 + seed + mask)) ^ ~-(-~~-~-~((-1613588108 ^ seed) - mask));
        MethodBase method = frame == null ? null : frame.GetMethod();
        if (frame != null)
        {
            adjust ^= -~~-(-~-~-~~(seed + 2075247925 ^ mask));
        }
        Type callerType = (object)method == null ? null : method.DeclaringType;
        // A declaring type of RuntimeMethodHandle marks a call made through reflection; a null
        // type means no frame or method was available.
        if ((object)callerType == (object)typeof(RuntimeMethodHandle))
        {
            callerFlags |= CallerFlags.ReflectionCall;
            adjust ^= 1737768436 - seed + mask + skip;
        }
        else if ((object)callerType == null)
        {
            adjust ^= ~-(-~~-~-~(seed ^ -1754591224 ^ mask));
            callerFlags |= CallerFlags.UnknownCaller;
        }
        else if ((object)callerType.Assembly != (object)typeof(StringResolver).Assembly)
        {
            adjust ^= -1832997450 - seed + mask;
            callerFlags |= CallerFlags.ForeignAssembly;
        }
        else
        {
            adjust ^= ~-~-(-~-~~-~((seed ^ 1754569077) - mask)) - skip;
            callerFlags |= CallerFlags.OwnAssembly;
        }
        // seedAdjust starts at zero, so on the only run of this constructor the += acts as an
        // assignment.
        seedAdjust += adjust;
    }

    /// <summary>
    /// Decodes an LZ-style stream. Every eighth item is preceded by a control byte whose bits,
    /// lowest first, mark each item: a clear bit copies one literal byte; a set bit reads a
    /// two-byte back-reference. Upper six bits of the first byte plus 3 give the count (3 to 66),
    /// and the low ten bits of the pair give the distance (0 to 1023). Example: bytes 0x08 0x05
    /// give count (8&gt;&gt;2)+3 = 5 and distance 0x805 &amp; 1023 = 5, copying the five bytes that
    /// start five places back.
    /// </summary>
    private static void Decompress(byte[] input, int offset, byte[] output)
    {
        int outPos = 0;
        int control = 0;
        // Starting at 128 makes the first shift reach 256, so a control byte is read before the
        // first item; later it cycles 1, 2, ... 128 and then reloads.
        int bit = 128;
        int length = output.Length;
        while (outPos < length)
        {
            if ((bit <<= 1) == 256)
            {
                bit = 1;
                control = input[offset++];
            }
            if ((control & bit) != 0)
            {
                int count = (input[offset] >> 2) + 3;
                int distance = (input[offset] << 8 | input[offset + 1]) & 1023;
                offset += 2;
                int from = outPos - distance;
                // A distance reaching before the start of the output ends decoding early, leaving
                // the remaining output bytes zero.
                if (from < 0)
                {
                    return;
                }
                // Copies one byte at a time, so a distance shorter than the count repeats recent
                // output, e.g. distance 1 with count 4 writes the last byte four more times; the
                // length test stops copying at the end of the buffer.
                while (--count >= 0 && outPos < length)
                {
                    output[outPos++] = output[from++];
                }
            }
            else
            {
                output[outPos++] = input[offset++];
            }
        }
    }

    /// <summary>
    /// Returns the string for id, from the cache when present. The loop follows redirect records: a
    /// record whose flags equal a marker holds four bytes that yield a new id, and the loop runs
    /// again for that id, checking the cache first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static string LookupString(int id)
    {
        int seed = -2065647408;
        int mix = 1236401729 ^ seed;
        string result;
        lock (table)
        {
            int sessionKey;
            int flags;
            byte[] cipherKey;
            while (true)
            {
                result = table.Find(id);
                if (result != null)
                {
                    return result;
                }
                // Runs on the first miss, or the first miss after the reader was released, to open
                // the resource and compute the session key.
                if (reader == null)
                {
                    Assembly executing = Assembly.GetExecutingAssembly();
                    state = state | 1380618723 - seed - mix;
                    // Each int supplies two UTF-16 characters, low half first, except the fourth
                    // where the high half comes first.
                    StringBuilder name = new StringBuilder();
                    int part = 1773198912 ^ seed ^ mix;
                    name.Append((char)part).Append((char)(part >> 16));
                    part = 1916018532 - seed - mix;
                    name.Append((char)part).Append((char)(part >> 16));
                    part = seed ^ 1773723208 ^ mix;
                    name.Append((char)part).Append((char)(part >> 16));
                    part = -678260154 - seed + mix;
                    name.Append((char)(part >> 16)).Append((char)part);
                    part = 1752739267 + seed ^ mix;
                    name.Append((char)part).Append((char)(part >> 16));
                    part = -677801405 - seed + mix;
                    name.Append((char)part).Append((char)(part >> 16));
                    Stream resource = executing.GetManifestResourceStream(name.ToString());
                    int skip = 1;
                    // Repeats the caller inspection done in the static constructor, but here the
                    // outcome only changes state.
                    StackTrace trace = new StackTrace(skip, false);
                    state ^= seed ^ 1236395783 ^ mix | skip;
                    skip--;
                    StackFrame frame = trace.GetFrame(skip);
                    MethodBase method = frame == null ? null : frame.GetMethod();
                    state ^= skip + (-1215335745 - seed + mix);
                    Type callerType = (object)method == null ? null : method.DeclaringType;
                    if (frame == null)
                    {
                        state ^= seed ^ 1236444914 ^ mix;
                    }
                    bool suspicious = (object)callerType == (object)typeof(RuntimeMethodHandle);
                    state ^= seed + 1215336033 - mix;
                    if (!suspicious)
                    {
                        suspicious = (object)callerType == null;
                        if (suspicious)
                        {
                            state ^= -1215116590 - seed + mix;
                        }
                    }
                    // trace was just constructed and is never null here, so this branch runs
                    // exactly when the caller is reflective or unknown.
                    if (suspicious == (trace != null))
                    {
                        state = 32 ^ state;
                    }
                    state ^= seed + 1215342375 - mix | skip + 1;
                    reader = new ResourceReader(resource);
                    // The header's first Int16 is masked; a nonzero value is the length of a
                    // shared key read next, while zero means a second masked Int16 gives
                    // keyLength.
                    short sharedLength = (short)(reader.ReadInt16() ^ (short)~-(-~~-~-~(-1215346140 - seed + mix)));
                    if (sharedLength == 0)
                    {
                        keyLength = (short)(reader.ReadInt16() ^ (short)~-(-~~-~-(-~~(-1236398003 ^ seed ^ mix))));
                    }
                    else
                    {
                        sharedKey = reader.ReadBytes(sharedLength);
                    }
                    AssemblyName assemblyName;
                    // If GetName throws, the name is rebuilt by parsing the assembly's FullName.
                    try
                    {
                        assemblyName = executing.GetName();
                    }
                    catch
                    {
                        assemblyName = new AssemblyName(executing.FullName);
                    }
                    publicKeyToken = assemblyName.GetPublicKeyToken();
                    // An empty token is turned into null so the later presence test treats
                    // unsigned assemblies the same either way.
                    if (publicKeyToken != null && publicKeyToken.Length == 0)
                    {
                        publicKeyToken = null;
                    }
                    // seedAdjust is consumed here and cleared, so the static constructor's
                    // contribution enters the session key only once.
                    sessionKey = seedAdjust;
                    seedAdjust = 0;
                    // Only the low 32 bits of the checksum are folded in.
                    long checksum = Checksum.cr();
                    sessionKey ^= (int)(uint)checksum;
                    sessionKey ^= -1724880353 + seed - mix;
                    sessionKey ^= ~-(-~~-~-~(-1728859516 ^ seed ^ mix));
                    cachedKey = sessionKey;
                    state = state & -946900559 - seed + mix ^ (1236395205 ^ seed ^ mix);
                    // When none of the tested callerFlags bits are set, state is replaced by a
                    // fixed value rather than combined.
                    if (((int)callerFlags & -~-~~-(-~~(-1215335888 - seed | mix))) == 0)
                    {
                        state = seed + 1215379835 - mix;
                    }
                }
                else
                {
                    sessionKey = cachedKey;
                }
                // For one state value a fixed three-character string is returned without reading a
                // record, and it is not cached.
                if (state == (1379051003 - seed ^ mix))
                {
                    char[] chars = new char[3];
                    chars[0] = (char)(-1379008265 + seed + mix);
                    chars[1] = '0';
                    chars[2] = (char)(1379008409 - seed ^ mix);
                    return new string(chars);
                }
                // The record position depends on the session key as well as the id, so a different
                // session key sends the read to a different offset.
                int position = id ^ seed + -1329635899 - mix ^ sessionKey;
                position ^= 821589116 ^ seed ^ mix;
                reader.GetStream().Position = position;
                if (sharedKey != null)
                {
                    cipherKey = sharedKey;
                }
                else
                {
                    short length;
                    if (keyLength == -1)
                    {
                        // A per-record key length is masked with the position, so equal lengths
                        // are stored as different bytes in different records.
                        length = (short)(reader.ReadInt16() ^ 1379041000 - seed - mix ^ position);
                    }
                    else
                    {
                        length = keyLength;
                    }
                    if (length == 0)
                    {
                        // A zero length passes a null key to Cipher.af.
                        cipherKey = null;
                    }
                    else
                    {
                        cipherKey = reader.ReadBytes(length);
                        for (int i = 0; i != cipherKey.Length; i++)
                        {
                            // Each key byte is XORed with one byte of cachedKey, cycling lowest
                            // byte first: (3 & i) << 3 gives shifts 0, 8, 16, 24, and index 4
                            // starts again at 0.
                            cipherKey[i] ^= (byte)(cachedKey >> ((3 & i) << 3));
                        }
                    }
                }
                // The unmasked value carries the payload length in its low bits plus three option
                // bits, or equals the redirect marker.
                flags = reader.ReadInt32() ^ position ^ -~~-~-(-~-~~(948563226 + seed + mix)) ^ sessionKey;
                if (flags != (-1236401729 ^ seed ^ mix))
                {
                    break;
                }
                // The four bytes form a value with byte 2 in bits 0-7, byte 0 in 8-15, byte 3 in
                // 16-23 and byte 1 in 24-31; {0x11,0x22,0x33,0x44} gives 0x22441133 before it is
                // XORed with the negated derived value.
                byte[] redirect = reader.ReadBytes(4);
                id = 752059844 - seed + mix ^ sessionKey;
                id = (redirect[2] | redirect[3] << 16 | redirect[0] << 8 | redirect[1] << 24) ^ -id;
            }
            // Three single bits of flags choose caching, byte-per-character decoding and
            // decompression; the next mask leaves only the payload byte count.
            bool noIntern = (flags & -768475295 - seed - mix) != 0;
            bool ascii = (flags & (162659905 ^ seed ^ mix)) != 0;
            bool compressed = (flags & seed + -842137441 + mix) != 0;
            flags &= seed + -1110572898 + mix;
            // ReadBytes stops quietly at end of stream, so data can be shorter than the requested
            // count.
            byte[] data = Cipher.af(cipherKey, reader.ReadBytes(flags));
            // Mixing runs when token presence and the state test disagree; each byte is XORed with
            // token byte i mod 8 rotated left by 3, e.g. token byte 0x81 becomes 0x0C.
            if ((publicKeyToken != null) != (state != (1378518759 - seed ^ mix)))
            {
                for (int i = 0; i < flags; i++)
                {
                    byte tokenByte = publicKeyToken[7 & i];
                    tokenByte = (byte)(tokenByte << 3 | tokenByte >> 5);
                    data[i] = (byte)(data[i] ^ tokenByte);
                }
            }
            int mode = state - 12;
            int textLength;
            byte[] plain;
            if (!compressed)
            {
                textLength = flags;
                plain = data;
            }
            else
            {
                // A compressed payload starts with a four-byte plain length, with byte 2 in bits
                // 0-7, byte 0 in 16-23, byte 3 in 8-15 and byte 1 in 24-31; {0x00,0x00,0x10,0x00}
                // means 16 bytes, and the packed data follows at offset 4.
                textLength = data[2] | data[0] << 16 | data[3] << 8 | data[1] << 24;
                plain = new byte[textLength];
                Decompress(data, 4, plain);
            }
            // The ASCII path widens each byte to one char; otherwise the bytes are read as UTF-16
            // little-endian, two bytes per char, so 0x41 0x00 gives 'A'.
            if (ascii && mode == (seed ^ 1233745883) - mix)
            {
                char[] chars = new char[textLength];
                for (int i = 0; i < textLength; i++)
                {
                    chars[i] = (char)plain[i];
                }
                result = new string(chars);
            }
            else
            {
                result = Encoding.Unicode.GetString(plain, 0, plain.Length);
            }
            // mode is adjusted again; when it misses the expected value the decoded text is
            // replaced by a number formatted with a one-character format string built from a
            // constant.
            mode += (seed + 1215335966 ^ mix) + (3 & mode) << 5;
            if (mode != 1380620283 - seed - mix)
            {
                int tampered = id + flags ^ (seed + 1216238617 ^ mix) ^ mode & (seed ^ -1236400468) + mix;
                StringBuilder format = new StringBuilder();
                int formatChar = 1215335929 + seed ^ mix;
                format.Append((char)(byte)formatChar);
                result = tampered.ToString(format.ToString());
            }
            // Only interned results are cached, so ids with the noIntern bit set are decoded again
            // on each call.
            if (!noIntern)
            {
                result = string.Intern(result);
                table.Insert(id, result);
                // When the cache reaches a fixed count the stream is closed and the key material
                // cleared; reader becomes null, so the next miss reopens the resource.
                if (table.Count() == (seed ^ 1236401998) - mix)
                {
                    reader.Close();
                    reader = null;
                    publicKeyToken = null;
                    sharedKey = null;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Bits set by the static constructor, one per caller kind; LookupString masks them when the
    /// resource is first opened.
    /// </summary>
    [Flags]
    private enum CallerFlags
    {
        None = 0,
        UnknownCaller = 1,
        ForeignAssembly = 2,
        ReflectionCall = 4,
        OwnAssembly = 16
    }

    /// <summary>
    /// Minimal little-endian reader over the resource stream, reusing one four-byte scratch buffer
    /// for integer reads.
    /// </summary>
    private sealed class ResourceReader
    {
        private Stream stream;

        private byte[] buffer;

        public ResourceReader(Stream stream)
        {
            this.stream = stream;
            this.buffer = new byte[4];
        }

        public Stream GetStream()
        {
            return this.stream;
        }

        public short ReadInt16()
        {
            FillBuffer(2);
            // Little-endian: bytes 0x34 then 0x12 give 0x1234; the cast to short keeps values of
            // 0x8000 and above negative.
            return (short)(this.buffer[0] | this.buffer[1] << 8);
        }

        public int ReadInt32()
        {
            FillBuffer(4);
            return this.buffer[0] | this.buffer[1] << 8 | this.buffer[2] << 16 | this.buffer[3] << 24;
        }

        private void ThrowEndOfStream()
        {
            throw new EndOfStreamException();
        }

        /// <summary>
        /// Loops because Stream.Read may return fewer bytes than asked; a return of 0 means end of
        /// stream and raises EndOfStreamException, so integer reads never return partial values.
        /// </summary>
        private void FillBuffer(int count)
        {
            int offset = 0;
            int read;
            if (count == 1)
            {
                read = this.stream.ReadByte();
                if (read == -1)
                {
                    ThrowEndOfStream();
                }
                this.buffer[0] = (byte)read;
                return;
            }
            do
            {
                read = this.stream.Read(this.buffer, offset, count - offset);
                if (read == 0)
                {
                    ThrowEndOfStream();
                }
                offset += read;
            } while (offset < count);
        }

        /// <summary>
        /// Clears the fields before closing, so the stream is closed at most once.
        /// </summary>
        public void Close()
        {
            Stream current = this.stream;
            this.stream = null;
            if (current != null)
            {
                current.Close();
            }
            this.buffer = null;
        }

        /// <summary>
        /// Unlike FillBuffer, stops without error at end of stream and returns a shorter array;
        /// only a negative count throws.
        /// </summary>
        public byte[] ReadBytes(int count)
        {
            if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            byte[] bytes = new byte[count];
            int total = 0;
            do
            {
                int read = this.stream.Read(bytes, total, count);
                if (read == 0)
                {
                    break;
                }
                total += read;
                count -= read;
            } while (count > 0);
            if (total != bytes.Length)
            {
                byte[] trimmed = new byte[total];
                Buffer.BlockCopy(bytes, 0, trimmed, 0, total);
                bytes = trimmed;
            }
            return bytes;
        }
    }

    /// <summary>
    /// Open-addressing hash table with linear probing. The size is always a power of two, so key
    /// &amp; (size - 1) picks the home slot, using the key itself as the hash. A null value marks
    /// an empty slot, and the table doubles once more than half the slots are used.
    /// </summary>
    internal sealed class StringTable
    {
        private Entry[] entries;

        private int count;

        public StringTable()
        {
            this.entries = new Entry[16];
        }

        /// <summary>
        /// Doubles the capacity and rounds up to a power of two from 16; capacity 20 becomes 40 and
        /// then size 64. If shifting overflows to a negative size, the size falls back to 16.
        /// </summary>
        public StringTable(int capacity)
        {
            int size = 16;
            capacity <<= 1;
            while (size < capacity && size > 0)
            {
                size <<= 1;
            }
            if (size < 0)
            {
                size = 16;
            }
            this.entries = new Entry[size];
        }

        public int Count()
        {
            return this.count;
        }

        /// <summary>
        /// Doubles the array and reinserts every entry at its new home slot; if doubling overflows,
        /// the current array is kept unchanged.
        /// </summary>
        private void Grow()
        {
            Entry[] oldEntries = this.entries;
            int oldSize = oldEntries.Length;
            int newSize = oldSize * 2;
            if (newSize <= 0)
            {
                return;
            }
            Entry[] newEntries = new Entry[newSize];
            int newCount = 0;
            for (int i = 0; i < oldSize; i++)
            {
                string value = oldEntries[i].value;
                if (value != null)
                {
                    int key = oldEntries[i].key;
                    // With newSize 64, key 70 lands in slot 70 & 63 = 6.
                    int slot = key & newSize - 1;
                    while (true)
                    {
                        if (newEntries[slot].value == null)
                        {
                            newEntries[slot].value = value;
                            newEntries[slot].key = key;
                            newCount++;
                            break;
                        }
                        slot++;
                        if (slot >= newSize)
                        {
                            slot = 0;
                        }
                    }
                }
            }
            this.entries = newEntries;
            this.count = newCount;
        }

        /// <summary>
        /// Probes from the home slot until it finds the key or an empty slot; the half-full limit
        /// leaves empty slots, so the probe ends.
        /// </summary>
        public string Find(int key)
        {
            Entry[] current = this.entries;
            int size = current.Length;
            int slot = key & size - 1;
            string found = null;
            while (true)
            {
                // The key is compared before emptiness, so looking up 0 on an empty slot returns
                // its null value, the same as a miss.
                if (current[slot].key == key)
                {
                    found = current[slot].value;
                    break;
                }
                if (current[slot].value == null)
                {
                    break;
                }
                slot++;
                if (slot >= size)
                {
                    slot = 0;
                }
            }
            return found;
        }

        /// <summary>
        /// Overwrites the value of an existing key without changing count; only new keys count
        /// toward the limit. With 16 slots the limit is 8, so the ninth new key triggers Grow to
        /// 32.
        /// </summary>
        public void Insert(int key, string value)
        {
            Entry[] current = this.entries;
            int size = current.Length;
            int limit = size >> 1;
            int slot = key & size - 1;
            while (true)
            {
                int existingKey = current[slot].key;
                bool empty = current[slot].value == null;
                if (existingKey == key || empty)
                {
                    current[slot].value = value;
                    if (empty)
                    {
                        current[slot].key = key;
                        this.count++;
                        if (this.count > limit)
                        {
                            Grow();
                        }
                    }
                    return;
                }
                slot++;
                if (slot >= size)
                {
                    slot = 0;
                }
            }
        }

        /// <summary>
        /// An Entry with a null value is empty; its key is then 0 and is ignored by Insert.
        /// </summary>
        internal struct Entry
        {
            public int key;

            public string value;
        }
    }
}
/// <summary>
/// Generated-style resource wrapper whose base name is resolved through LookupString; the
/// ResourceManager is created on first use and reused afterwards.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCode]
internal sealed class ImageResources2
{

    private static global::System.Resources.ResourceManager resourceMan;

    /// <summary>
    /// Stays null unless SetCulture is called; ResourceManager then uses the current UI culture.
    /// </summary>
    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.LookupString(1792563803), typeof(ImageResources2).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    internal static global::System.Globalization.CultureInfo Culture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
    /// <summary>
    /// A missing resource gives null, which the cast passes through as null; an object of another
    /// type raises InvalidCastException.
    /// </summary>
    internal static global::System.Drawing.Bitmap Image1()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792564129), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image2()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792564184), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image3()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792564220), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image4()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792563991), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image5()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792564034), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
}
/// <summary>
/// Same lazy pattern as ImageResources2, with one image and one text entry.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class MessageResources
{

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.LookupString(1792559415), typeof(MessageResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    internal static global::System.Globalization.CultureInfo Culture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
    internal static global::System.Drawing.Bitmap Image1()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558751), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    /// <summary>
    /// GetString returns null when the name is not found for the culture or its fallbacks.
    /// </summary>
    internal static string Text1()
    {
        return ResourceManager().GetString(StringResolver.LookupString(1792558792), resourceCulture);
    }
}
/// <summary>
/// Same lazy pattern, exposing two images.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class IconResources
{

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.LookupString(1792559247), typeof(IconResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    internal static global::System.Globalization.CultureInfo Culture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
    internal static global::System.Drawing.Bitmap Image1()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792559309), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image2()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792559313), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
}
/// <summary>
/// Same lazy pattern, exposing nine images.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCode]
internal sealed class ButtonResources
{

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.LookupString(1792558817), typeof(ButtonResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    internal static global::System.Globalization.CultureInfo Culture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
    internal static global::System.Drawing.Bitmap Image1()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558615), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image2()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558654), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image3()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558663), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image4()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558674), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image5()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558689), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image6()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558707), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image7()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558978), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image8()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792558997), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image9()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792559010), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
}
/// <summary>
/// Same lazy pattern, exposing eight images and one text entry.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCode]
internal sealed class MenuResources
{

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.LookupString(1792563088), typeof(MenuResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    internal static global::System.Globalization.CultureInfo Culture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
    internal static global::System.Drawing.Bitmap Image1()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792563195), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image2()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792562964), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image3()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792563011), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image4()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792563070), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image5()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792562346), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image6()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792562392), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image7()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792562185), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image8()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792562235), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static string Text1()
    {
        return ResourceManager().GetString(StringResolver.LookupString(1792562263), resourceCulture);
    }
}
/// <summary>
/// Same lazy pattern, exposing three images.
/// </summary>
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
internal sealed class ToolbarResources
{

    private static global::System.Resources.ResourceManager resourceMan;

    private static global::System.Globalization.CultureInfo resourceCulture;

    internal static global::System.Resources.ResourceManager ResourceManager()
    {
        if (object.ReferenceEquals(resourceMan, null))
        {
            global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.LookupString(1792564567), typeof(ToolbarResources).Assembly);
            resourceMan = temp;
        }
        return resourceMan;
    }
    internal static global::System.Globalization.CultureInfo Culture()
    {
        return resourceCulture;
    }
    internal static void SetCulture(global::System.Globalization.CultureInfo culture)
    {
        resourceCulture = culture;
    }
    internal static global::System.Drawing.Bitmap Image1()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792563899), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image2()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792563933), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
    internal static global::System.Drawing.Bitmap Image3()
    {
        object obj = ResourceManager().GetObject(StringResolver.LookupString(1792563958), resourceCulture);
        return ((global::System.Drawing.Bitmap)(obj));
    }
}

namespace Dranefen.Plugins.AutoDesigner
{
    using System.Xml;
    using Dranefen.PluginsInterface;
    using Dranefen.PluginsInterface.AutoDesigner;

    /// <summary>
    /// Template item that fills one rectangle of the page surface with a solid or linear-gradient
    /// brush, and can read its bounds and brush from an XML node.
    /// </summary>
    [Dranefen.PluginsInterface.Key("backgroundbrush")]
    [System.Runtime.InteropServices.Guid("07f586a3-cd62-4fc7-8a8b-4b3d920b7778")]
    public sealed class BackgroundBrushItem : Dranefen.PluginsInterface.AutoDesigner.Item, Dranefen.PluginsInterface.AutoDesigner.IXmlParsableItem
    {

        private System.Drawing.Brush backgroundBrush;

        /// <summary>
        /// RectangleF.Empty means the whole template surface, resolved when drawing or building a
        /// gradient.
        /// </summary>
        private System.Drawing.RectangleF fillBounds;

        public BackgroundBrushItem(System.Drawing.Brush backgroundBrush, System.Drawing.RectangleF fillBounds)
        {
            this.backgroundBrush = backgroundBrush;
            this.fillBounds = fillBounds;
        }

        /// <summary>
        /// Fills the whole template surface with one colour.
        /// </summary>
        public BackgroundBrushItem(System.Drawing.Color backgroundColor)
            : this(new System.Drawing.SolidBrush(backgroundColor), System.Drawing.RectangleF.Empty)
        {
        }

        /// <summary>
        /// Used by templates that create the item by its type and then parse it; the brush stays
        /// transparent until ParseItem sets one.
        /// </summary>
        public BackgroundBrushItem()
            : this(System.Drawing.Color.Transparent)
        {
        }

        /// <summary>
        /// The item offers no configuration editor.
        /// </summary>
        public override Dranefen.PluginsInterface.AutoDesigner.ItemConfigurationEditor CreateConfigurationEditor()
        {
            return null;
        }

        /// <summary>
        /// Draws on a transparent 32-bit ARGB bitmap sized to the scaled surface and returns it at
        /// Point.Empty. Bounds in template units are scaled with the scaling factor, then flipped
        /// against the scaled surface size according to the owner page's flags. The Graphics is
        /// disposed in finally, while the bitmap is handed to the returned TargetSurface.
        /// </summary>
        public override Dranefen.PluginsInterface.AutoDesigner.TargetSurface Draw(Dranefen.PluginsInterface.AutoDesigner.Page ownerPage, Dranefen.PluginsInterface.AutoDesigner.ItemConfiguration config, Dranefen.PluginsInterface.AutoDesigner.TemplateGlobalParameters templateParams, Dranefen.PluginsInterface.AutoDesigner.ProcessParameters processParams)
        {
            System.Drawing.Size surfaceSize = new System.Drawing.Size(processParams.ScaledSurfaceSize.Width, processParams.ScaledSurfaceSize.Height);
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(surfaceSize.Width, surfaceSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img);
            try
            {
                System.Drawing.RectangleF drawBounds = this.fillBounds;
                // Only all-zero bounds count as empty; a zero-size rectangle at a nonzero position
                // is drawn as given.
                if (drawBounds == System.Drawing.RectangleF.Empty)
                {
                    drawBounds = new System.Drawing.Rectangle(System.Drawing.Point.Empty, templateParams.SurfaceSize);
                }

                // apply scaling
                drawBounds = ScaleFactory.ScaleRectangle(drawBounds, processParams.ScalingFactor);

                // apply flipping
                drawBounds = FlipFactory.FlipRectangle(ownerPage.FlipHorizontally, ownerPage.FlipVertically, processParams.ScaledSurfaceSize, drawBounds);

                g.FillRectangle(this.backgroundBrush, drawBounds);
            }
            finally
            {
                if (g != null)
                    ((System.IDisposable)(g)).Dispose();
            }

            return new Dranefen.PluginsInterface.AutoDesigner.TargetSurface(img, System.Drawing.Point.Empty);
        }

        /// <summary>
        /// Reads bounds before the brush so a gradient can span them. A colour node takes
        /// precedence and returns early; a gradient is used only when no colour node exists; with
        /// neither, the previous brush stays.
        /// </summary>
        public void ParseItem(XmlBasedTemplate template, XmlNode node)
        {
            XmlNode bounds = node.SelectSingleNode(global::StringResolver.LookupString(1792559921));
            if (bounds != null)
                this.fillBounds = XmlBasedTemplate.Parser.GetRectangle(bounds);

            XmlNode color = node.SelectSingleNode(global::StringResolver.LookupString(1792559948));
            if (color != null)
            {
                System.Drawing.Color backgroundColor = XmlBasedTemplate.Parser.GetColor(color);
                this.backgroundBrush = new System.Drawing.SolidBrush(backgroundColor);
                return;
            }

            XmlNode gradient = node.SelectSingleNode(global::StringResolver.LookupString(1792559960));
            if (gradient != null)
            {
                // Without bounds the gradient spans the template surface size; the cast requires
                // the template to be an AutoDesignerPluginBase and throws InvalidCastException
                // otherwise.
                System.Drawing.RectangleF actualFillBounds = this.fillBounds == System.Drawing.RectangleF.Empty ? new System.Drawing.Rectangle(System.Drawing.Point.Empty, ((AutoDesignerPluginBase)template).TemplateGlobalParameters.SurfaceSize) : this.fillBounds;
                System.Drawing.Color startColor = XmlBasedTemplate.Parser.GetColor(gradient.SelectSingleNode(global::StringResolver.LookupString(1792559977)));
                System.Drawing.Color endColor = XmlBasedTemplate.Parser.GetColor(gradient.SelectSingleNode(global::StringResolver.LookupString(1792559972)));
                float gradientAngle = XmlBasedTemplate.Parser.GetFloat(gradient.SelectSingleNode(global::StringResolver.LookupString(1792559987)));
                // GDI+ measures the angle in degrees clockwise from the x-axis across the given
                // rectangle.
                this.backgroundBrush = new System.Drawing.Drawing2D.LinearGradientBrush(actualFillBounds, startColor, endColor, gradientAngle);
            }
        }
    }
}
