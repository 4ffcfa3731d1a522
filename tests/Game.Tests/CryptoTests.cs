/*
 * Round-trip tests for the game's crypto and packing helpers: AES text sealed under a passphrase
 * or the device-bound default key, SHA-512 hex digests in both letter cases, Encipher's base64
 * decryption, and CpInazumaMsgPack packing of records, values of each width, tables and malformed
 * input. Every pack goes through the local Pack helper, which sets the static
 * CpInazumaMsgPack.PackMode for one call and then restores it. Encipher's key and IV are read by
 * reflection from its private constants, so the test seals its input with the same values that the
 * code under test decrypts with.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using SELLEVIK.Zenbevan.Core;
using Xunit;

public class CryptoTests
{
    /// <summary>
    /// Mixes Japanese and ASCII, so the round trip covers multibyte UTF-8 and not only one byte per
    /// character.
    /// </summary>
    const string Text = "セーブデータ {\"gold\":1200}";

    [Fact]
    public void AesTextComesBackEqualUnderTheSameKey()
    {
        byte[] sealedText = new CpAesCrypto("install-key", NpAddrController.AES_IV, 1000, 128).EncryptText(Text);

        // The sealed bytes must differ from the plain UTF-8 bytes, so an encryptor that passes its
        // input through unchanged fails here.
        Assert.NotEqual(Encoding.UTF8.GetBytes(Text), sealedText);
        Assert.Equal(Text, new CpAesCrypto("install-key", NpAddrController.AES_IV, 1000, 128).DecryptText(sealedText));
    }

    [Fact]
    public void AesTextDoesNotComeBackUnderAnotherKey()
    {
        byte[] sealedText = new CpAesCrypto("install-key", NpAddrController.AES_IV, 1000, 128).EncryptText(Text);
        CpAesCrypto other = new CpAesCrypto("other-key", NpAddrController.AES_IV, 1000, 128);

        // A wrong key may either throw CryptographicException or yield other text; both outcomes
        // pass, and only getting the original text back fails.
        try
        {
            Assert.NotEqual(Text, other.DecryptText(sealedText));
        }
        catch (CryptographicException)
        {
        }
    }

    [Fact]
    public void TheDeviceBoundKeyOpensWhatTheSameDeviceSealed()
    {
        // Two separate parameterless instances on the same machine must arrive at the same key.
        byte[] sealedText = new CpAesCrypto().EncryptText(Text);

        Assert.Equal(Text, new CpAesCrypto().DecryptText(sealedText));
    }

    [Theory]
    [InlineData(false, "ddaf35a193617abacc417349ae20413112e6fa4e89a97ea20a9eeee64b55d39a2192992a274fc1a836ba3c23a3feebbd454d4423643ce80e2a9ac94fa54ca49f")]
    [InlineData(true, "DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F")]
    public void Sha512GivesTheStandardHexDigest(bool big, string expected)
    {
        Assert.Equal(expected, new CpSha512Hash().ComputeHash("abc", big));
    }

    // Encipher opens base64 text sealed with its own key and IV; a long text must come back whole.
    [Theory]
    [InlineData(1)]
    [InlineData(3000)]
    public void EncipherOpensTextSealedUnderItsKey(int repeat)
    {
        // The 23-character entry repeated 3000 times gives 69,000 characters, many AES blocks, so
        // a decrypt that returned only part of the data would fail.
        string plain = new StringBuilder().Insert(0, "product_id=gem.pack.01;", repeat).ToString();
        using Aes aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(Constant("AesKey"));
        aes.IV = Encoding.UTF8.GetBytes(Constant("AesIV"));
        byte[] bytes = Encoding.UTF8.GetBytes(plain);
        string sealedText = System.Convert.ToBase64String(aes.CreateEncryptor().TransformFinalBlock(bytes, 0, bytes.Length));

        Assert.Equal(plain, Encipher.Decrypt(sealedText));
    }

    static string Constant(string name)
    {
        // GetRawConstantValue reads a const field's literal without an instance; if the field is
        // missing, GetField returns null and the test fails with NullReferenceException.
        return (string)typeof(Encipher).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetRawConstantValue();
    }

    /// <summary>
    /// Fields span bool, int, non-ASCII string, float and a list, so each pack mode has to carry
    /// every one of them.
    /// </summary>
    public class SavedRecord
    {
        public bool Cleared;
        public int Delta;
        public int Gold;
        public string Name;
        public float Rate;
        public List<int> Stages;
    }

    /// <summary>
    /// Shares Gold and Name with SavedRecordV2; Retired exists only here, so a map packed from this
    /// class holds a key that SavedRecordV2 cannot take.
    /// </summary>
    public class SavedRecordV1
    {
        public int Gold;
        public string Name;
        public int Retired;
    }

    public class SavedRecordV2
    {
        public int Gold;
        public string Name;
    }

    [Theory]
    [InlineData(CpCustomDataPackMode.Raw)]
    [InlineData(CpCustomDataPackMode.Array)]
    [InlineData(CpCustomDataPackMode.Map)]
    public void ARecordPackedInEachModeUnpacksEqual(CpCustomDataPackMode mode)
    {
        // Integers span sizes: -7 and 3 are small, -200 needs more than one byte, 40000 is past
        // the signed 16-bit range and 70000 is past 16 bits altogether.
        SavedRecord record = new SavedRecord { Cleared = true, Delta = -7, Gold = 70000, Name = "勇者", Rate = 1.5f, Stages = new List<int> { 3, -200, 40000 } };

        SavedRecord back = CpInazumaMsgPack.Unpack<SavedRecord>(Pack(record, mode));

        // A tuple compares the five scalar fields in one assertion; 1.5f is exact in binary, so an
        // exact float match is fair.
        Assert.Equal((true, -7, 70000, "勇者", 1.5f), (back.Cleared, back.Delta, back.Gold, back.Name, back.Rate));
        Assert.Equal(record.Stages, back.Stages);
    }

    /// <summary>
    /// 'あ' is three bytes in UTF-8, so 100 of them make 300 bytes; the 70000-character string and
    /// 300-byte array pass the 16-bit and 8-bit length marks, and the numbers cover both integer
    /// extremes, small signed values, a char and a large double.
    /// </summary>
    public static IEnumerable<object[]> PackedValues => new[]
    {
        new object[] { new string('あ', 100) },
        new object[] { new string('x', 70000) },
        new object[] { Enumerable.Range(0, 300).Select(i => (byte)i).ToArray() },
        new object[] { ulong.MaxValue },
        new object[] { long.MinValue },
        new object[] { (short)-1000 },
        new object[] { (sbyte)-100 },
        new object[] { (byte)200 },
        new object[] { 'Z' },
        new object[] { -2.5e300 },
    };

    // Each width of string, binary and number comes back equal.
    [Theory]
    [MemberData(nameof(PackedValues))]
    public void EachValueWidthUnpacksEqual(object value)
    {
        // Unpack is generic, so reflection closes it over the value's runtime type; naming the
        // byte[] parameter list picks that overload.
        MethodInfo unpack = typeof(CpInazumaMsgPack).GetMethod("Unpack", new[] { typeof(byte[]) }).MakeGenericMethod(value.GetType());

        Assert.Equal(value, unpack.Invoke(null, new object[] { Pack(value, CpCustomDataPackMode.Raw) }));
    }

    // A table comes back as the table type asked for, its keys and values of that type.
    [Fact]
    public void ATableUnpacksAsTheTypeAskedFor()
    {
        Dictionary<string, int> table = new Dictionary<string, int> { { "gold", 1200 }, { "stage", 3 } };

        Assert.Equal(table, CpInazumaMsgPack.Unpack<Dictionary<string, int>>(Pack(table, CpCustomDataPackMode.Raw)));
    }

    // A key that the reading class doesn't have (a field dropped in a later version) is skipped.
    [Fact]
    public void AMapRecordWithAFieldTheReaderLacksStillUnpacks()
    {
        // Map mode is used so the reader matches fields by key and can skip Retired.
        byte[] bytes = Pack(new SavedRecordV1 { Gold = 5, Name = "a", Retired = 9 }, CpCustomDataPackMode.Map);

        SavedRecordV2 back = CpInazumaMsgPack.Unpack<SavedRecordV2>(bytes);

        Assert.Equal((5, "a"), (back.Gold, back.Name));
    }

    [Fact]
    public void ALengthPastTheEndOfTheDataIsRefused()
    {
        // The header claims a length far beyond the two bytes that follow; the unpacker must throw
        // IOException instead of reading past the end.
        byte[] bytes = { 0xdb, 0x00, 0x0f, 0x42, 0x40, (byte)'a', (byte)'b' };

        Assert.Throws<IOException>(() => CpInazumaMsgPack.Unpack<string>(bytes));
    }

    /// <summary>
    /// PackMode is static and shared by every caller, so it is set only for this call and restored
    /// in finally, even when Pack throws, which keeps one test's mode from leaking into the next.
    /// </summary>
    static byte[] Pack(object record, CpCustomDataPackMode mode)
    {
        CpCustomDataPackMode before = CpInazumaMsgPack.PackMode;
        try
        {
            CpInazumaMsgPack.PackMode = mode;
            MemoryStream stream = new MemoryStream();
            CpInazumaMsgPack.Pack(record, stream);
            return stream.ToArray();
        }
        finally
        {
            CpInazumaMsgPack.PackMode = before;
        }
    }

    [Fact]
    public void ASocketMessagePackedByMsgPackUnpacksAsJson()
    {
        Dictionary<string, object> message = new Dictionary<string, object>
        {
            { "cmd", "attack" },
            { "content", new Dictionary<string, object> { { "damage", 1234 }, { "targets", new List<object> { 1, 2 } } } },
        };

        // The message is packed by MsgPack and read back as a JSONObject; the number comes back
        // through n and is cast to int for the compare, and targets must keep both list items.
        JSONObject json = MsgPack.UnpackAsJson(MsgPack.Pack(message));

        Assert.Equal("attack", json["cmd"].str);
        Assert.Equal(1234, (int)json["content"]["damage"].n);
        Assert.Equal(2, json["content"]["targets"].Count);
    }
}
