/*
 * Converts .NET objects to and from a MessagePack-style byte stream, and can print a readable dump
 * of such a stream. Pack picks an encoding from the value's runtime type and recurses into list
 * elements, dictionary pairs and record fields. Unpack reads a one-byte tag through GetPackFormat,
 * then a length or a fixed-width value through ReadLength and GetInteger, and builds strings, byte
 * arrays, lists, dictionaries or record instances to match the requested Type. Records are classes
 * or structs whose fields Analyze collects once by reflection and caches in analyzed_table_. The
 * static pack_mode_ decides whether a record's fields are written bare, under an array header, or
 * as name/value map pairs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.IO;
using System.Linq;

namespace SELLEVIK.Zenbevan.Core
{
	/// <summary>
	/// CPInazuma 向けの独自な MessagePack の実装。
	/// </summary>
	public static class CpInazumaMsgPack
	{
		//---------------------------------------------
		// 定数
		//---------------------------------------------

		/// <summary>
		/// キャッシュバッファのサイズ。
		/// </summary>
		static readonly int kCacheBufferSize = 8;

		/// <summary>
		/// BOM 付き文字列を書き込む事によるバグを防ぐ為、BOM なしの
		/// UTF-8 のエンコーディングを用意。
		/// </summary>
		static readonly Encoding kNotBomUtf8Encoding = new UTF8Encoding(false);

		/// <summary>
		/// [解析済みテーブルを操作するメソッド] 解析テーブルのサイズ規定値。
		/// </summary>
		static readonly int kAnalyzedTableSize = 64;

		/// <summary>
		/// [Dump] 文字列バッファのサイズ。
		/// </summary>
		static readonly int kDumpStringBufferSize = 8192;


		//---------------------------------------------
		// 変数
		//---------------------------------------------

		/// <summary>
		/// カスタムデータをパックする時のモード。
		/// 基本はフィールド順のシリアライズモード。
		/// </summary>
		static CpCustomDataPackMode pack_mode_ = CpCustomDataPackMode.Raw;
		/// <summary>
		/// キャッシュの為のバイナリデータ配列。
		/// </summary>
		static byte[] cache_buffer_;

		/// <summary>
		/// [解析済みテーブルを操作するメソッド] 
		/// 解析済みの型情報を保持しておく為のテーブル。
		/// </summary>
		static CpAnalyzedTable analyzed_table_;


		//---------------------------------------------
		// コンストラクタ
		//---------------------------------------------

		static CpInazumaMsgPack()
		{
			// Scratch buffer that GetInteger reuses on every call; its length is the widest
			// integer the format carries (8 bytes).
			cache_buffer_ = new byte[kCacheBufferSize];
			Array.Clear(cache_buffer_, 0, kCacheBufferSize);
			// Cache from Type to its analyzed field list, filled lazily by Analyze and never
			// cleared.
			analyzed_table_ = new CpAnalyzedTable(kAnalyzedTableSize);
		}


		//---------------------------------------------
		// プロパティ
		//---------------------------------------------

		/// <summary>
		/// MessagePack のパックモード用プロパティ。
		/// ユーザーデータを固定長でパックするか、非固定長でパックするか、等を設定する。
		/// </summary>
		/// <value>The mode of the pack.</value>
		public static CpCustomDataPackMode PackMode
		{
			get { return pack_mode_; }
			// Affects both directions: PackUserData picks the record layout from it, and Unpack
			// only checks for a nil record tag when it is not Raw.
			set { pack_mode_ = value; }
		}


		//---------------------------------------------
		// メソッド
		//---------------------------------------------

		/// <summary>
		/// ビット配列をホストが使用するエンディアンに合わせる。
		/// </summary>
		/// <returns>ホストのエンディアンに合わせる事が出来たバイナリ配列。</returns>
		/// <param name="data">ビット配列。</param>
		private static byte[] ToBigEndian(byte[] data)
		{
			// MessagePack stores multi-byte numbers most significant byte first. Reversing is its
			// own inverse, so the same call serves both writing and reading.
			if (BitConverter.IsLittleEndian)
			{
				// Reverses the caller's array in place, so the returned array is the argument
				// itself, not a copy.
				Array.Reverse(data);
			}
			return data;
		}


		//=============================================


		/// <summary>
		/// 高さ N [byte] の整数を読み込む。
		/// </summary>
		/// <returns>読み込んだ整数。</returns>
		/// <param name="stream">バイナリストリーム（読み込み、回帰位置変更、が可能なストリームのみ。）</param>
		/// <param name="length">読み込む高さ。</param>
		private static long GetInteger(Stream stream, int length)
		{
			// Widths above 8 are clamped so the copy into the 8-byte cache buffer cannot overflow.
			length = (length > kCacheBufferSize) ? kCacheBufferSize : length;
			byte[] read_bin = new byte[length];

			stream.Read(read_bin, 0, length);
			// Clearing first makes the bytes above the read width zero, so the result is
			// zero-extended rather than sign-extended.
			Array.Clear(cache_buffer_, 0, cache_buffer_.Length);
			// Example on a little-endian host, width 2, bytes 01 02: reversed to 02 01, buffer
			// becomes 02 01 00 00 00 00 00 00, and ToInt64 yields 258.
			ToBigEndian(read_bin).CopyTo(cache_buffer_, 0);
			return BitConverter.ToInt64(cache_buffer_, 0);
		}

		/// <summary>
		/// 32bit の float 値型を読み込む。
		/// </summary>
		/// <returns>float 値型。</returns>
		/// <param name="stream">バイナリストリーム（読み込み、回帰位置変更、が可能なストリームのみ。）</param>
		private static float GetNumber32(Stream stream)
		{
			byte[] read_bin = new byte[4];

			stream.Read(read_bin, 0, 4);
			// The four bytes arrive big-endian and are reversed to host order before being
			// reinterpreted as an IEEE single.
			return BitConverter.ToSingle(ToBigEndian(read_bin), 0);
		}

		/// <summary>
		/// 64bit の double 値型を読み込む。
		/// </summary>
		/// <returns>double 値型。</returns>
		/// <param name="stream">バイナリストリーム（読み込み、回帰位置変更、が可能なストリームのみ。）</param>
		private static double GetNumber64(Stream stream)
		{
			byte[] read_bin = new byte[8];

			stream.Read(read_bin, 0, 8);
			// Same as GetNumber32, but for an 8-byte IEEE double.
			return BitConverter.ToDouble(ToBigEndian(read_bin), 0);
		}

		//=============================================


		/// <summary>
		/// 続く長さのデータの長さを取得する。
		/// </summary>
		/// <returns>続く長さのデータの長さ。</returns>
		/// <param name="format">扱っているフォーマット。</param>
		/// <param name="param">フォーマットのパラメータ。</param>
		private static int GetNeedNextSize(PackFormat format, sbyte param)
		{
			// Returns how many bytes follow the tag as a length field (bin, ext, str, array, map)
			// or as the value itself (float, int, uint). Fix formats and single-byte tags fall to
			// the default of 0, because their size is packed into the tag byte.
			switch (format)
			{
			case PackFormat.Bin8:
				return 1;
			case PackFormat.Bin16:
				return 2;
			case PackFormat.Bin32:
				return 4;
			case PackFormat.Ext8:
				return 1;
			case PackFormat.Ext16:
				return 2;
			case PackFormat.Ext32:
				return 4;
			case PackFormat.Float32:
				return 4;
			case PackFormat.Float64:
				return 8;
			case PackFormat.Uint8:
				return 1;
			case PackFormat.Uint16:
				return 2;
			case PackFormat.Uint32:
				return 4;
			case PackFormat.Uint64:
				return 8;
			case PackFormat.Int8:
				return 1;
			case PackFormat.Int16:
				return 2;
			case PackFormat.Int32:
				return 4;
			case PackFormat.Int64:
				return 8;
			case PackFormat.Str8:
				return 1;
			case PackFormat.Str16:
				return 2;
			case PackFormat.Str32:
				return 4;
			case PackFormat.Array16:
				return 2;
			case PackFormat.Array32:
				return 4;
			case PackFormat.Map16:
				return 2;
			case PackFormat.Map32:
				return 4;
			default:
				return 0;
			}
		}

		/// <summary>
		/// Array or Map or Str フォーマットの長さを読み込む。
		/// </summary>
		/// <returns>獲得した長さ。</returns>
		/// <param name="stream">バイナリストリーム（読み込み、回帰位置変更、が可能なストリームのみ。）</param>
		/// <param name="format">扱っているフォーマット。</param>
		/// <param name="param">固定部分の長さ。</param>
		private static int ReadLength(Stream stream, PackFormat format, sbyte param)
		{
			if (format == PackFormat.FixStr)
			{
				// For fix formats the count was already taken from the tag's low bits by
				// GetPackFormat, so nothing more is read.
				return param;
			}
			else if (format == PackFormat.FixMap)
			{
				return param;
			}
			else if (format == PackFormat.FixArray)
			{
				return param;
			}
			else if (IsArrayFormat(format) || IsMapFormat(format) || IsStringFormat(format) || IsBinaryFormat(format))
			{
				int need_length = GetNeedNextSize(format, param);
				// Reads the 1-, 2- or 4-byte big-endian length that follows the tag, e.g. Str16
				// followed by 01 00 gives 256.
				long length = GetInteger(stream, need_length);

				// 後続のデータは少なくとも要素数分のバイトを必要とするため、残りサイズを超える長さは不正。
				long remaining = stream.Length - stream.Position;
				// For arrays and maps this is a count of elements, not bytes. Every element takes
				// at least one byte, so a count larger than what remains in the stream cannot be
				// satisfied. The check relies on stream.Length, which needs a seekable stream.
				if (length < 0 || length > remaining || length > int.MaxValue)
				{
					throw new IOException("Invalid length in stream.");
				}
				return (int)length;
			}

			// Any other format has no length, so 0 is returned and the caller reads no elements.
			return 0;
		}


		/// <summary>
		/// 最適なマップフォーマットを取得する。
		/// </summary>
		/// <returns>最適なマップフォーマット。</returns>
		/// <param name="length">マップフォーマットの要素数。</param>
		private static PackFormat GetJustSizeMapFormat(int length)
		{
			// Examples: 15 entries give FixMap, 16 give Map16, and 65536 give Map32.
			if (length <= 15)
			{
				return PackFormat.FixMap;
			}
			else if (length <= 65535)
			{
				return PackFormat.Map16;
			}
			return PackFormat.Map32;
		}

		/// <summary>
		/// 最適な配列フォーマットを取得する。
		/// </summary>
		/// <returns>最適な配列フォーマット。</returns>
		/// <param name="length">配列フォーマットの要素数。</param>
		private static PackFormat GetJustSizeArrayFormat(int length)
		{
			// Same limits as for maps: up to 15 elements fit in the tag byte, and up to 65535 fit
			// a 16-bit count.
			if (length <= 15)
			{
				return PackFormat.FixArray;
			}
			else if (length <= 65535)
			{
				return PackFormat.Array16;
			}
			return PackFormat.Array32;
		}

		/// <summary>
		/// 最適な文字列フォーマットを取得する。
		/// </summary>
		/// <returns>最適な文字列フォーマット。</returns>
		/// <param name="length">文字列フォーマットの要素数。</param>
		private static PackFormat GetJustSizeStringFormat(int length)
		{
			// The length here is in UTF-8 bytes. Examples: 31 gives FixStr, 32 gives Str8, 256
			// gives Str16, and 65536 gives Str32.
			if (length <= 31)
			{
				return PackFormat.FixStr;
			}
			else if (length <= 255)
			{
				return PackFormat.Str8;
			}
			else if (length <= 65535)
			{
				return PackFormat.Str16;
			}
			return PackFormat.Str32;
		}

		/// <summary>
		/// 最適なバイナリフォーマットを取得する。
		/// </summary>
		/// <returns>最適なバイナリフォーマット。</returns>
		/// <param name="length">バイナリフォーマットの要素数。</param>
		private static PackFormat GetJustSizeBinaryFormat(int length)
		{
			// Binary has no fix form, so even an empty array gets a Bin8 header with length 0.
			if (length <= 255)
			{
				return PackFormat.Bin8;
			}
			else if (length <= 65535)
			{
				return PackFormat.Bin16;
			}
			return PackFormat.Bin32;
		}

		/// <summary>
		/// 予定されているフォーマットを取得して、ファイルポインタを進める。
		/// </summary>
		/// <returns>予定されているフォーマット。</returns>
		/// <param name="stream">バイナリストリーム（読み込み、回帰位置変更、が可能なストリームのみ。）</param>
		/// <param name="param">FixInt 系等のフォーマットだった時、その周辺のデータを格納</param>
		private static PackFormat GetPackFormat(Stream stream, out sbyte param)
		{
			param = 0;
			// At end of stream ReadByte returns -1. The cast turns that into 0xFF, which then
			// reads as a negative fixint with value -1.
			byte head = (byte)stream.ReadByte();

			// Tags 0xC0 to 0xDF are complete format codes, so the byte itself is cast to the enum
			// and param stays 0.
			if (head >> 5 == 6)  // 0b110xxxxx
			{
				return (PackFormat)head;
			}
			else if (head >> 7 == 0)  // 0b0xxxxxxx
			{
				// Values 0 to 127 are stored in the tag byte itself, and param carries that value.
				param = (sbyte)head;
				return PackFormat.PositiveFixInt;
			}
			else if (head >> 5 == 7)  // 0b111xxxxx
			{
				// As an sbyte, 0xE0 to 0xFF becomes -32 to -1, so param holds the negative value
				// directly.
				param = (sbyte)head;
				return PackFormat.NegativeFixInt;
			}
			else if (head >> 4 == 8)  // 0b1000xxxx
			{
				param = (sbyte)(head & 15);  // 下位 4bit を切り出し。
				return PackFormat.FixMap;
			}
			else if (head >> 4 == 9)  // 0b1001xxxx
			{
				param = (sbyte)(head & 15);  // 下位 4bit を切り出し。
				return PackFormat.FixArray;
			}
			else if (head >> 5 == 5)  // 0b101xxxxx
			{
				param = (sbyte)(head & 31);  // 下位 5bit を切り出し。
				return PackFormat.FixStr;
			}
			// Any byte that none of the ranges above match is reported as NeverUsed.
			return PackFormat.NeverUsed;
		}

		//=============================================

		/// <summary>
		/// 指定したフォーマットで、指定した数値オブジェクトをパックしてストリームに書き込む。
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="format">Format.</param>
		/// <param name="stream">Stream.</param>
		private static void WritePackData(object data, PackFormat format, Stream stream)
		{
			// Writes the tag byte and, for sized formats, a big-endian payload that holds either
			// the value or the length of the data that follows. Callers write that data themselves
			// after this returns.
			switch (format)
			{
			case PackFormat.Nil:
			case PackFormat.False:
			case PackFormat.True:
				stream.WriteByte((byte)format);
				break;
			case PackFormat.PositiveFixInt:
				ulong upper = Convert.ToUInt64(data);
				// Only the low byte is written. PackPrimitive sends only values up to 127 here, so
				// the tag byte alone is the value.
				stream.WriteByte(Convert.ToByte(upper & 255));
				break;
			case PackFormat.NegativeFixInt:
				long lower = Convert.ToInt64(data);
				// Masking keeps the two's-complement low byte, e.g. -5 & 255 = 251 (0xFB), which
				// lies in the negative fixint range.
				stream.WriteByte(Convert.ToByte(lower & 255));
				break;
			case PackFormat.FixMap:
			case PackFormat.FixArray:
			{
				byte first = (byte)format;
				// & binds tighter than |, so the count's low 4 bits are merged into the tag, e.g.
				// a 3-element map gives the FixMap tag with 3 in its low bits.
				stream.WriteByte((byte)(first | Convert.ToByte(data) & 15));
			}
				break;
			case PackFormat.FixStr:
			{
				byte first = (byte)format;
				// Strings keep 5 low bits, so lengths 0 to 31 fit in the tag.
				stream.WriteByte((byte)(first | Convert.ToByte(data) & 31));
			}
				break;
			case PackFormat.Float32:
				stream.WriteByte((byte)format);
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToSingle(data))), 0, 4);
				break;
			case PackFormat.Float64:
				stream.WriteByte((byte)format);
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToDouble(data))), 0, 8);
				break;
			//------
			case PackFormat.Bin8:
			case PackFormat.Ext8:
			case PackFormat.Uint8:
			case PackFormat.FixExt1:
			case PackFormat.FixExt2:
			case PackFormat.FixExt4:
			case PackFormat.FixExt8:
			case PackFormat.FixExt16:
			case PackFormat.Str8:
				stream.WriteByte((byte)format);
				// Convert.ToByte throws OverflowException for values above 255, so the caller must
				// have picked this format from a length or value that fits.
				stream.WriteByte(Convert.ToByte(data));
				break;
			//------
			case PackFormat.Bin16:
			case PackFormat.Ext16:
			case PackFormat.Uint16:
			case PackFormat.Str16:
			case PackFormat.Array16:
			case PackFormat.Map16:
				stream.WriteByte((byte)format);
				// Convert.ToUInt16 likewise throws for values above 65535, which matches the
				// limits used by the GetJustSize methods.
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToUInt16(data))), 0, 2);
				break;
			//------
			case PackFormat.Bin32:
			case PackFormat.Ext32:
			case PackFormat.Uint32:
			case PackFormat.Str32:
			case PackFormat.Array32:
			case PackFormat.Map32:
				stream.WriteByte((byte)format);
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToUInt32(data))), 0, 4);
				break;
			case PackFormat.Uint64:
				stream.WriteByte((byte)format);
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToUInt64(data))), 0, 8);
				break;
			/////
			case PackFormat.Int8:
				stream.WriteByte((byte)format);
				// The signed byte is reinterpreted as its two's-complement bit pattern, e.g. -100
				// becomes 0x9C.
				stream.WriteByte((byte)Convert.ToSByte(data));
				break;
			case PackFormat.Int16:
				stream.WriteByte((byte)format);
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToInt16(data))), 0, 2);
				break;
			case PackFormat.Int32:
				stream.WriteByte((byte)format);
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToInt32(data))), 0, 4);
				break;
			case PackFormat.Int64:
				stream.WriteByte((byte)format);
				stream.Write(ToBigEndian(BitConverter.GetBytes(Convert.ToInt64(data))), 0, 8);
				break;
			/////
			default:
				// Formats not listed write nothing at all, not even the tag.
				break;
			}
		}


		//=============================================

		/// <summary>
		/// 指定した値型が整数なら true を返す。
		/// </summary>
		/// <returns>指定した値型が整数なら true。</returns>
		/// <param name="type_code">Type code.</param>
		private static bool IsInteger(TypeCode type_code)
		{
			// Char and Boolean are left out, so PackPrimitive handles them through its switch
			// rather than through the fixint ranges.
			return type_code == TypeCode.SByte  ||
			type_code == TypeCode.UInt16 ||
			type_code == TypeCode.UInt32 ||
			type_code == TypeCode.UInt64 ||
			type_code == TypeCode.Byte   ||
			type_code == TypeCode.Int16  ||
			type_code == TypeCode.Int32  ||
			type_code == TypeCode.Int64;
		}

		/// <summary>
		/// 指定した値型が符号付き整数なら true を返す。
		/// </summary>
		/// <returns><c>true</c>, if signed integer was ised, <c>false</c> otherwise.</returns>
		/// <param name="type_code">Type code.</param>
		private static bool IsSignedInteger(TypeCode type_code)
		{
			return type_code == TypeCode.SByte ||
			type_code == TypeCode.Int16 ||
			type_code == TypeCode.Int32 ||
			type_code == TypeCode.Int64;
		}

		/// <summary>
		/// 指定したフォーマットが数値礼か bool ならば true を返す。
		/// </summary>
		/// <returns>数値礼か bool ならば true。</returns>
		/// <param name="format">Format.</param>
		private static bool IsPrimitiveFormat(PackFormat format)
		{
			// This decides which tags UnpackPrimitive handles. The 0x00 comparison matches by the
			// enum's numeric value rather than by name.
			return  format == PackFormat.True || format == PackFormat.False ||
			(byte)format == 0x00 || format == PackFormat.NegativeFixInt || // この２つはフォーマットではない。
			format == PackFormat.Uint8 || format == PackFormat.Uint16 ||
			format == PackFormat.Uint32 || format == PackFormat.Uint64 ||
			format == PackFormat.Int8 || format == PackFormat.Int16 ||
			format == PackFormat.Int32 || format == PackFormat.Int64 ||
			format == PackFormat.Float32 || format == PackFormat.Float64;
		}

		/// <summary>
		/// 指定したフォーマットが配列かどうか（Fix or 空有り無し関係なく）。
		/// </summary>
		/// <returns>配列なら true。</returns>
		/// <param name="format">Format.</param>
		private static bool IsArrayFormat(PackFormat format)
		{
			return format == PackFormat.FixArray || format == PackFormat.Array16 || format == PackFormat.Array32;
		}

		/// <summary>
		/// 指定したフォーマットがマップかどうか（Fix or 空有り無し関係なく）。
		/// </summary>
		/// <returns>マップなら true。</returns>
		/// <param name="format">Format.</param>
		private static bool IsMapFormat(PackFormat format)
		{
			return format == PackFormat.FixMap || format == PackFormat.Map16 || format == PackFormat.Map32;
		}

		/// <summary>
		/// 指定したフォーマットが文字列かどうか（Fix or 空有り無し関係なく）。
		/// </summary>
		/// <returns>文字列なら true。</returns>
		/// <param name="format">Format.</param>
		private static bool IsStringFormat(PackFormat format)
		{
			return format == PackFormat.FixStr || format == PackFormat.Str8 || format == PackFormat.Str16 || format == PackFormat.Str32;
		}

		/// <summary>
		/// 指定したフォーマットがバイナリかどうか。
		/// </summary>
		/// <returns>バイナリなら true。</returns>
		/// <param name="format">Format.</param>
		private static bool IsBinaryFormat(PackFormat format)
		{
			return format == PackFormat.Bin8 || format == PackFormat.Bin16 || format == PackFormat.Bin32;
		}


		//=============================================
		// 以下、配列やテーブルを生成する際の型コンバート用
		//=============================================


		/// <summary>
		/// 配列を生成して返す。
		/// ここでは要素の型インスタンスも用意する。
		/// </summary>
		/// <returns>生成した配列。</returns>
		/// <param name="order_type">生成する型。</param>
		/// <param name="element_type">生成した要素の型を格納する引数。</param>
		private static IList CreateArrayInstance(Type order_type, int capacity, out Type element_type)
		{
			Type type = null;

			// Arrays report their element type here. Generic lists and other IList types return
			// null and use the branch below.
			element_type = order_type.GetElementType();
			if (element_type == null)
			{
				if (order_type.IsGenericType)
				{
					// Only the first generic argument is used. A non-generic IList such as
					// ArrayList falls back to object elements.
					element_type = order_type.GetGenericArguments()[0];
				}

				if (element_type == null)
				{
					element_type = typeof(System.Object);
				}

				// Any non-array request is built as a List<element>, which may not be the exact
				// collection type that was asked for.
				type = typeof(List<>).MakeGenericType(element_type);
			}
			else
			{
				type = order_type;
			}

			// For an array type this creates an array of exactly capacity elements. For a list it
			// sets only the initial capacity, and Count stays 0.
			return Activator.CreateInstance(type, capacity) as IList;
		}


		/// <summary>
		/// 配列へ項目を追加する。
		/// </summary>
		/// <param name="order_type">配列の型情報。</param>
		/// <param name="array">項目を追加する配列。</param>
		/// <param name="index">インデックス。</param>
		/// <param name="item">項目。</param>
		/// <param name="element_type">配列内の項目の型。</param>
		private static void SetArrayItem(Type order_type, IList array, int index, object item, Type element_type)
		{
			// Generic lists start empty and are filled with Add. Arrays were created at full
			// length and are filled by index, which is why both the index and the created type are
			// needed.
			if (array.GetType().IsGenericType)
			{
				// Converts the unpacked value to the element type, e.g. a byte from a positive
				// fixint becomes an int for a List<int>. ChangeType throws if no conversion
				// exists.
				array.Add(Convert.ChangeType(item, element_type));
			}
			else
			{
				array[index] = Convert.ChangeType(item, element_type);
			}
		}


		//=============================================

		/// <summary>
		/// 指定したデータをパックして、ファイルに保存する。
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="file_path">File path.</param>
		public static void Pack(object data, string file_path)
		{
			// FileMode.Create truncates an existing file before writing.
			FileStream stream = new FileStream(file_path, FileMode.Create);
			Pack(data, stream);
			stream.Close();
		}

		/// <summary>
		/// 指定したストリームに指定したデータをパックして書き込む。
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="stream">Stream.</param>
		public static void Pack(object data, Stream stream)
		{
			if (stream == null || ! stream.CanWrite)
			{
				throw new IOException("Can't write stream.");
			}

			// A null value at any depth, including a list element or a field, becomes a single nil
			// byte.
			if (data == null)
			{
				WritePackData(null, PackFormat.Nil, stream);
				return;
			}

			// 表現形式を比較してコード上の特殊な処理を除外。
			if (data.GetType().IsPrimitive)
			{
				// Primitive means bool, char and the built-in numeric types; decimal is not
				// primitive and goes to record analysis.
				PackPrimitive(data, stream);
			}
			else if (data is string)
			{
				PackString((string)data, stream);
			}
			else if (data is byte[])
			{
				// byte[] must be tested before IList, because arrays implement IList and would
				// otherwise be packed as arrays of small integers.
				PackBinary((byte[])data, stream);
			}
			else if (data is IList)
			{
				PackList((IList)data, stream);
			}
			else if (data is IDictionary)
			{
				// DictionaryEntry order comes from the dictionary's own enumeration, so pair order
				// in the output follows the collection.
				PackTable((IDictionary)data, stream);
			}
			else
			{
				CpSerializeInfo info = new CpSerializeInfo();

				// Any other type is treated as a record. If Analyze rejects it, nothing at all is
				// written for this value.
				if (Analyze(data.GetType(), ref info))
				{
					PackUserData(data, ref info, stream);
				}
			}
		}

		/// <summary>
		/// 数値オブジェクトをパックして、ストリームに書き込む。
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="stream">Stream.</param>
		private static void PackPrimitive(object data, Stream stream)
		{
			TypeCode code = Type.GetTypeCode(data.GetType());

			// Only signed types in -32 to -1 use the one-byte negative form. Signed values of zero
			// or more skip the positive fixint, e.g. int 5 is written as Int32 in five bytes.
			if (IsSignedInteger(code) && Convert.ToInt64(data) < 0 && Convert.ToInt64(data) >= -32)
			{
				WritePackData(data, PackFormat.NegativeFixInt, stream);
			}
			else if (IsInteger(code) && ! IsSignedInteger(code) && Convert.ToUInt64(data) <= 127)
			{
				// Unsigned values up to 127 become one byte, e.g. (byte)5 is written as the single
				// byte 0x05.
				WritePackData(data, PackFormat.PositiveFixInt, stream);
			}
			else
			{
				switch (code)
				{
				case TypeCode.Boolean:
					// Booleans need no payload; the tag alone carries the value.
					WritePackData(null, (bool)data ? PackFormat.True : PackFormat.False, stream);
					break;
				//-- 実数系 --
				case TypeCode.Single:
					WritePackData(data, PackFormat.Float32, stream);
					break;
				case TypeCode.Double:
					WritePackData(data, PackFormat.Float64, stream);
					break;
				//-- ここから整数系 --
				case TypeCode.Char:
					// A char is written as its 16-bit code unit, so it comes back as ushort, not
					// char.
					WritePackData(data, PackFormat.Uint16, stream);
					break;
				case TypeCode.SByte:
					WritePackData(data, PackFormat.Int8, stream);
					break;
				case TypeCode.Int16:
					WritePackData(data, PackFormat.Int16, stream);
					break;
				case TypeCode.Int32:
					WritePackData(data, PackFormat.Int32, stream);
					break;
				case TypeCode.Int64:
					WritePackData(data, PackFormat.Int64, stream);
					break;
				case TypeCode.Byte:
					WritePackData(data, PackFormat.Uint8, stream);
					break;
				case TypeCode.UInt16:
					WritePackData(data, PackFormat.Uint16, stream);
					break;
				case TypeCode.UInt32:
					WritePackData(data, PackFormat.Uint32, stream);
					break;
				case TypeCode.UInt64:
					WritePackData(data, PackFormat.Uint64, stream);
					break;
				}
			}
		}

		/// <summary>
		/// 配列をパックしてストリームに書き込む。
		/// </summary>
		/// <param name="list">配列オブジェクト。</param>
		/// <param name="stream">Stream.</param>
		private static void PackList(IList list, Stream stream)
		{
			int length = list.Count;
			PackFormat format = GetJustSizeArrayFormat(length);
			// The header holds the element count, and each element then follows, encoded by its
			// own runtime type.
			WritePackData(list.Count, format, stream);

			for (int i = 0; i < length; i++)
			{
				// Elements are packed recursively, so nested lists, maps and records are written
				// in place, depth first.
				Pack(list[i], stream);
			}
		}

		/// <summary>
		/// テーブルをパックしてストリームに書き込む。
		/// </summary>
		/// <param name="table">Table.</param>
		/// <param name="stream">Stream.</param>
		private static void PackTable(IDictionary table, Stream stream)
		{
			int length = table.Count;
			PackFormat format = GetJustSizeMapFormat(length);
			// The header holds the number of pairs, not the number of packed items; each pair
			// writes a key and then a value.
			WritePackData(length, format, stream);

			foreach (DictionaryEntry pair in table)
			{
				Pack(pair.Key, stream);
				Pack(pair.Value, stream);
			}
		}

		/// <summary>
		/// 文字列をパックしてストリームに書き込む。
		/// ストリームは指定内容を UTF-8 文字コードでエンコーディングする。
		/// 文字列はホストに応答して可変長。
		/// </summary>
		/// <param name="str">String.</param>
		/// <param name="stream">Stream.</param>
		private static void PackString(string str, Stream stream)
		{
			// The length in the header is the UTF-8 byte count, not the character count, e.g. "é"
			// is 1 char but 2 bytes.
			byte[] str_data = kNotBomUtf8Encoding.GetBytes(str);
			int length = str_data.Length;
			PackFormat format = GetJustSizeStringFormat(length);
			WritePackData(length, format, stream);
			// The encoded bytes follow the header directly, with no terminator.
			stream.Write(str_data, 0, str_data.Length);
		}

		/// <summary>
		/// バイナリをパックしてストリームに書き込む。
		/// バイナリはホストに応答して可変長。
		/// </summary>
		/// <param name="bin">Bin.</param>
		/// <param name="stream">Stream.</param>
		private static void PackBinary(byte[] bin, Stream stream)
		{
			int length = bin.Length;
			PackFormat format = GetJustSizeBinaryFormat(length);
			WritePackData(length, format, stream);
			stream.Write(bin, 0, bin.Length);
		}

		/// <summary>
		/// カスタムデータをパックしてストリームに書き込む。
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="info">Info.</param>
		/// <param name="stream">Stream.</param>
		private static void PackUserData(object data, ref CpSerializeInfo info, Stream stream)
		{
			// In Array mode the record gets an array header, so a reader can tell where it ends.
			// In Raw mode the fields are written back to back with nothing around them.
			if (pack_mode_ == CpCustomDataPackMode.Array)
			{
				WritePackData(info.FieldList.Count, GetJustSizeArrayFormat(info.FieldList.Count), stream);
			}

			if (pack_mode_ == CpCustomDataPackMode.Raw || pack_mode_ == CpCustomDataPackMode.Array)
			{
				for (int i = 0; i < info.FieldList.Count; i++)
				{
					CpFieldInfo field = info.FieldList[i];
					// Fields are written in the order fixed by Analyze, and the reader relies on
					// that same order to assign values without names.
					Pack(field.FieldInfo.GetValue(data), stream);
				}
			}
			else if (pack_mode_ == CpCustomDataPackMode.Map)
			{
				// Map mode makes the record self-describing: each field is written as its
				// (possibly attribute-renamed) name followed by its value.
				WritePackData(info.FieldList.Count, GetJustSizeMapFormat(info.FieldList.Count), stream);

				for (int i = 0; i < info.FieldList.Count; i++)
				{
					CpFieldInfo field = info.FieldList[i];
					PackString(field.Name, stream);
					Pack(field.FieldInfo.GetValue(data), stream);
				}
			}
		}

		//=============================================

		/// <summary>
		/// ジェネリック版アンパック処理。
		/// 指定したバイナリデータをアンパックして指定した型のインスタンスに成形して返す。
		/// </summary>
		/// <returns>獲得した整形済みデータのインスタンス。</returns>
		/// <param name="buffer">Buffer.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Unpack<T>(byte[] buffer)
		{
			if (buffer == null)
			{
				// A null buffer is not an error and yields default(T), e.g. 0 for int or null for
				// a class.
				return default(T);
			}

			MemoryStream stream = new MemoryStream(buffer);
			// MemoryStream over a byte array is readable and seekable, which Unpack requires.
			T result = Unpack<T>(stream);
			stream.Close();

			return result;
		}

		/// <summary>
		/// ジェネリック版アンパック処理。
		/// 指定したファイルからアンパックして指定した型のインスタンスに成形して返す。
		/// </summary>
		/// <returns>獲得した整形済みデータのインスタンス。</returns>
		/// <param name="file_path">File path.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Unpack<T>(string file_path)
		{
			// A missing file returns default(T) instead of throwing.
			if (! File.Exists(file_path))
			{
				return default(T);
			}

			// Opened for read and write, since FileMode.Open with no access argument asks for
			// both.
			FileStream stream = new FileStream(file_path, FileMode.Open);
			T result = Unpack<T>(stream);
			stream.Close();

			return result;
		}

		/// <summary>
		/// ジェネリック版アンパック処理。
		/// 指定したストリームからアンパックして指定した型のインスタンスに成形して返す。
		/// 取得できるデータがない場合はデフォルト値を返す。
		/// </summary>
		/// <returns>獲得した整形済みデータのインスタンス。</returns>
		/// <param name="stream">STREAM（読み込み、回帰位置変更、が可能なストリームである事）。</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static T Unpack<T>(Stream stream)
		{
			Type order_type = typeof(T);
			// The unpacked object may be narrower than T, e.g. a byte from a positive fixint when
			// T is int. ChangeType converts it, and returns a value that already has type T
			// unchanged.
			return (T)Convert.ChangeType(Unpack(stream, order_type), order_type);
		}


		//=============================================


		/// <summary>
		/// MessagePack で固められたストリームを指定したデータ型でアンパックを行う。
		/// </summary>
		/// <returns>獲得したアンパックしたデータを格納するオブジェクト。</returns>
		/// <param name="stream">STREAM（読み込み、回帰位置変更、が可能なストリームである事）。</param>
		private static object Unpack(Stream stream, Type type)
		{
			// Seeking is needed because several paths step back one byte after reading a tag.
			if (stream == null || ! stream.CanRead || ! stream.CanSeek)
			{
				throw new IOException("Can't write stream.");
			}

			// Record types are checked before any tag is read. Outside raw mode a nil tag means a
			// null record; otherwise a registered type goes through UnpackUserData.
			CpSerializeInfo info = default(CpSerializeInfo);
			// A registered record type takes this path before any tag is read, even if the stream
			// actually holds nil or a scalar.
			if (Analyze(type, ref info))
			{
				if (pack_mode_ != CpCustomDataPackMode.Raw)
				{
					// This peeks at one byte: nil means a null record, and any other byte is
					// stepped back over so UnpackUserData reads it as the record's tag.
					int head = stream.ReadByte();
					if (head == (int)PackFormat.Nil)
					{
						return null;
					}
					// At end of stream ReadByte gives -1 and nothing was consumed, so no step back
					// is made.
					if (head >= 0)
					{
						stream.Seek(-1, SeekOrigin.Current);
					}
				}
				return UnpackUserData(stream, ref info);
			}

			sbyte param = 0;
			PackFormat format = GetPackFormat(stream, out param);

			if (format == PackFormat.NeverUsed)
			{
				// The unknown tag is un-read, so the stream sits on the same byte again when this
				// returns.
				stream.Seek(-1, SeekOrigin.Current);
				return null;
			}
			else if (format == PackFormat.Nil)
			{
				// nil フォーマットの場合はそのまま null を返す。
				return null;
			}
			else if (IsPrimitiveFormat(format))
			{
				return UnpackPrimitive(stream, format, param);
			}
			else if (IsArrayFormat(format))
			{
				// The requested type is passed down so each element can be unpacked as the element
				// type and the container matches the request.
				return UnpackList(stream, format, param, type);
			}
			else if (IsMapFormat(format))
			{
				// UnpackTable always builds a Dictionary<object, object>, and ToTypedTable then
				// copies it into the requested dictionary type where it can.
				return ToTypedTable(UnpackTable(stream, format, param, type), type);
			}
			else if (IsStringFormat(format))
			{
				return UnpackString(stream, format, param);
			}
			else if (IsBinaryFormat(format))
			{
				return UnpackBinary(stream, format, param);
			}
			else
			{
				// 何にも該当しない時は、どうしようもない為に null を返す。
				stream.Seek(-1, SeekOrigin.Current);
				// Ext and fixext formats end here: the tag is stepped back over and their payload
				// is not read.
				return null;
			}
		}

		/// <summary>
		/// 数値オブジェクトをアンパックして返す。
		/// </summary>
		/// <returns>獲得した数値オブジェクト。</returns>
		/// <param name="stream">ストリーム。</param>
		/// <param name="format">Format.</param>
		/// <param name="param">フォーマットのパラメータ。</param>
		private static object UnpackPrimitive(Stream stream, PackFormat format, sbyte param)
		{
			switch (format)
			{
			case PackFormat.True:
				return true;
			case PackFormat.False:
				return false;
			case PackFormat.Uint8:
				// Single-byte payloads are read directly. At end of stream, -1 would be cast to
				// 0xFF.
				return (byte)stream.ReadByte();
			case PackFormat.Int8:
				return (sbyte)stream.ReadByte();
			case PackFormat.PositiveFixInt:
				// For fixints the value came with the tag, so no further bytes are read.
				return (byte)param;
			case PackFormat.NegativeFixInt:
				return (sbyte)param;
			case PackFormat.Uint16:
				// GetInteger zero-extends, so unsigned casts keep the full value.
				return (ushort)GetInteger(stream, 2);
			case PackFormat.Uint32:
				return (uint)GetInteger(stream, 4);
			case PackFormat.Uint64:
				return (ulong)GetInteger(stream, 8);
			case PackFormat.Int16:
				// A signed cast after zero extension restores the sign, e.g. bytes FF FE give
				// 65534, and (short)65534 is -2.
				return (short)GetInteger(stream, 2);
			case PackFormat.Int32:
				return (int)GetInteger(stream, 4);
			case PackFormat.Int64:
				// The full 8 bytes fill the 64-bit result, so no extension is involved.
				return GetInteger(stream, 8);
			case PackFormat.Float32:
				return GetNumber32(stream);
			case PackFormat.Float64:
				return GetNumber64(stream);
			default:
				return null;
			}
		}

		/// <summary>
		/// 配列フォーマットで根らめられたストリームをアンパックして配列オブジェクトで返す。
		/// </summary>
		/// <returns>An packed list.</returns>
		/// <param name="stream">Stream.</param>
		/// <param name="format">Format.</param>
		private static object UnpackList(Stream stream, PackFormat format, sbyte param, Type order_type)
		{
			int length = ReadLength(stream, format, param);
			Type element_type;
			// The element type chosen here drives the recursive Unpack of each item, so nested
			// records and lists come back typed.
			IList list = CreateArrayInstance(order_type, length, out element_type);

			for (int i = 0; i < length; i++)
			{
				// Items are read in stream order. For arrays index i is the slot, and for lists it
				// is not used.
				SetArrayItem(order_type, list, i, Unpack(stream, element_type), element_type);
			}

			return list;
		}

		/// <summary>
		/// マップフォーマットで固められたストリームをアンパックしてテーブルオブジェクトで返す。
		/// </summary>
		/// <returns>An packed table.</returns>
		/// <param name="stream">Stream.</param>
		/// <param name="format">Format.</param>
		private static Dictionary<object, object> UnpackTable(Stream stream, PackFormat format, sbyte param, Type order_type)
		{
			// A non-generic dictionary request leaves both key and value as object, so elements
			// unpack by their tags alone.
			Type key_type = typeof(System.Object);
			Type value_type = typeof(System.Object);

			if (order_type.IsGenericType)
			{
				Type[] args = order_type.GetGenericArguments();

				// The first two generic arguments are read as key and value types, as in
				// Dictionary<TKey, TValue>.
				if (args.Length >= 1)
				{
					key_type = args[0];
				}
				if (args.Length >= 2)
				{
					value_type = args[1];
				}
			}

			int length = ReadLength(stream, format, param);
			// The pair count has already been checked against the remaining bytes by ReadLength,
			// so it cannot request an oversized initial capacity.
			Dictionary<object, object> table = new Dictionary<object, object>(length);

			for (int i = 0; i < length; i++)
			{
				object key = Unpack(stream, key_type);
				object value = Unpack(stream, value_type);
				// Dictionary.Add throws ArgumentException on a repeated key and
				// ArgumentNullException if a key unpacked as nil.
				table.Add(key, value);
			}

			return table;
		}

		/// <summary>
		/// テーブルを要求された型のテーブルに詰め替えて返す。
		/// </summary>
		private static object ToTypedTable(Dictionary<object, object> table, Type order_type)
		{
			// A non-generic type, or one the plain Dictionary<object, object> already satisfies,
			// gets the table as is.
			if (! order_type.IsGenericType || order_type.IsAssignableFrom(table.GetType()))
			{
				return table;
			}
			Type[] args = order_type.GetGenericArguments();
			if (args.Length != 2)
			{
				return table;
			}
			// An interface or abstract type such as IDictionary<string, int> cannot be
			// instantiated, so Dictionary<string, int> is built instead. A concrete type is built
			// directly.
			Type target = (order_type.IsInterface || order_type.IsAbstract) ?
				typeof(Dictionary<,>).MakeGenericType(args) : order_type;
			IDictionary typed = Activator.CreateInstance(target) as IDictionary;
			// If the instance cannot be used as an IDictionary, or cannot be assigned to the
			// requested type, the untyped table is returned instead.
			if (typed == null || ! order_type.IsAssignableFrom(target))
			{
				return table;
			}
			foreach (KeyValuePair<object, object> pair in table)
			{
				// Values that already match are kept. Others are converted, e.g. a byte value 7
				// becomes int 7 for Dictionary<string, int>.
				object key = (pair.Key == null || args[0].IsInstanceOfType(pair.Key)) ? pair.Key : Convert.ChangeType(pair.Key, args[0]);
				object value = (pair.Value == null || args[1].IsInstanceOfType(pair.Value)) ? pair.Value : Convert.ChangeType(pair.Value, args[1]);
				typed.Add(key, value);
			}
			return typed;
		}

		/// <summary>
		/// 文字列フォーマットで固められたストリームをアンパックして
		/// 文字列オブジェクトとして返す。
		/// ストリームの文字コードを UTF-8 と見做してデコードする。
		/// </summary>
		/// <returns>The unpack string.</returns>
		/// <param name="stream">Stream.</param>
		/// <param name="format">Format.</param>
		private static string UnpackString(Stream stream, PackFormat format, sbyte param)
		{
			// The length counts bytes. For FixStr it came from the tag, and for the others it is
			// read and checked against the remaining bytes.
			int length = ReadLength(stream, format, param);
			byte[] str_data = new byte[length];
			// The returned read count is not checked, but ReadLength has already ensured that this
			// many bytes remain.
			stream.Read(str_data, 0, length);
			return kNotBomUtf8Encoding.GetString(str_data);
		}

		/// <summary>
		/// バイナリフォーマットで固められたストリームをアンパックして
		/// バイナリオブジェクトとして返す。
		/// </summary>
		/// <returns>An packed binary.</returns>
		/// <param name="stream">Stream.</param>
		/// <param name="format">Format.</param>
		private static byte[] UnpackBinary(Stream stream, PackFormat format, sbyte param)
		{
			// Same steps as UnpackString, without decoding; a zero length yields an empty array.
			int length = ReadLength(stream, format, param);
			byte[] bin = new byte[length];
			stream.Read(bin, 0, length);
			return bin;
		}

		/// <summary>
		/// マップフォーマットのストリームを解析し、
		/// 解析情報の型のインスタンスを生成し、格納して返す。
		/// </summary>
		/// <returns>ユーザーデータのインスタンス。</returns>
		/// <param name="stream">STREAM（読み込み、回帰位置変更、が可能なストリームである事）。</param>
		/// <param name="info">解析情報。</param>
		private static object UnpackUserData(Stream stream, ref CpSerializeInfo info)
		{
			sbyte param = 0;
			// The record's own tag decides the layout: a map means fields matched by name, an
			// array header means positional fields, and anything else is already the first
			// positional field.
			PackFormat format = GetPackFormat(stream, out param);
			// The type needs a public parameterless constructor, or must be a struct. For a struct
			// the boxed copy is what the fields are set on and what is returned.
			object data = Activator.CreateInstance(info.DataType);

			if (IsMapFormat(format))
			{
				// Each pair is a string key followed by a value, as written by PackUserData in Map
				// mode.
				int map_count = ReadLength(stream, format, param);

				for (int i = 0; i < map_count; i++)
				{
					format = GetPackFormat(stream, out param);
					// The key tag is assumed to be a string. For any other tag, ReadLength returns
					// 0 and the key becomes an empty string.
					string key = UnpackString(stream, format, param);
					// Missing keys are skipped by reading one value as object.
					FieldInfo field = info.FieldList.Find(x => x.Name == key)?.FieldInfo;

					if (field == null)
					{
						// The value of an unknown name is read and discarded, so the next key
						// starts on the right byte.
						Unpack(stream, typeof(System.Object));
					}
					else
					{
						// The value is unpacked as the field's declared type. Fields not named in
						// the map keep the values set by the constructor.
						field.SetValue(data, Unpack(stream, field.FieldType));
					}
				}

				return data;
			}
			else if (IsArrayFormat(format))
			{
				// Skips the array header's length bytes (none for FixArray). The recursive call
				// then reads the next tag, so an array around positional fields or around a map is
				// stepped past.
				stream.Seek(GetNeedNextSize(format, param), SeekOrigin.Current);
				// The recursion creates a fresh instance, so the one created above is dropped.
				return UnpackUserData(stream, ref info);
			}
			else
			{
				// The tag byte just read belongs to the first field, so it is un-read before the
				// fields are read in order.
				stream.Seek(-1, SeekOrigin.Current);

				for (int i = 0; i < info.FieldList.Count; i++)
				{
					CpFieldInfo field = info.FieldList[i];
					FieldInfo info_ = field.FieldInfo;
					// Fields are consumed strictly in Analyze order, so a stream written with a
					// different field order or count puts values into the wrong fields.
					object result = Unpack(stream, info_.FieldType);

					// A nil or unrecognised value leaves the field at its constructed value
					// instead of assigning null.
					if (result == null)
					{
						continue;
					}

					// Converts, for example, a byte from a fixint into the field's int type.
					info_.SetValue(data, Convert.ChangeType(result, info_.FieldType));
				}
			}

			return data;
		}


		//=============================================
		// 使用したデータを安全に使用して逆シリアライズ分析を行う為の
		// 処理系統です。
		//=============================================

		/// <summary>
		/// 逆シリアライズ分析を行う。
		/// </summary>
		/// <returns>分析のパフォーマンスでユーザーデータならTrue。</returns>
		/// <param name="info">分析したユーザーデータを格納して返す。</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		private static bool Analyze<T>(ref CpSerializeInfo info)
		{
			return Analyze(typeof(T), ref info);
		}

		/// <summary>
		/// 逆シリアライズ分析を行う。
		/// </summary>
		/// <returns>分析のパフォーマンスでユーザーデータならTrue。</returns>
		/// <param name="info">分析したユーザーデータを格納して返す。</param>
		/// <param name="type">対象となる型。</param>
		private static bool Analyze(Type type, ref CpSerializeInfo info)
		{
			// A cached type is returned at once with its stored field list.
			if (analyzed_table_.TryGetValue(type, out info))
			{
				return true;
			}

			// These kinds are packed by their own paths, so they are never treated as records. Any
			// other type, class or struct, is analyzed and cached as one.
			if (type.IsPrimitive || typeof(IList).IsAssignableFrom(type) || 
			    typeof(IDictionary).IsAssignableFrom(type) || type == typeof(System.Object) ||
			    typeof(string) == type)
			{
				// プリミティブ型、配列、テーブル、object、string の場合はユーザーデータではないので
				// ユーザーデータの解析情報構造体は使用しない。
				return false;
			}

			// DeclaredOnly leaves out fields inherited from base classes. Private fields are
			// included, so compiler-generated auto-property backing fields are also serialized.
			const BindingFlags flags = (BindingFlags.DeclaredOnly | 
				BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);

			FieldInfo[] fields = type.GetFields(flags);
			List<CpFieldInfo> field_info = new List<CpFieldInfo>(fields.Length);
			bool is_used = false;

			for (int i = 0; i < fields.Length; i++)
			{
				FieldInfo field = fields[i];

				// Fields marked with System.NonSerialized are left out of both packing and
				// unpacking.
				if (field.IsDefined(typeof(System.NonSerializedAttribute), false))
				{
					// シリアライズなしの属性が付いている場合は、無視する。
					continue;
				}

				CpFieldInfo info_ = new CpFieldInfo();

				// 先に規定値を代入しておく。
				info_.Name = field.Name;
				// Fields without the attribute get the largest Order, so when attributes are in
				// use they sort after every attributed field.
				info_.Order = int.MaxValue;
				info_.FieldInfo = field;

				System.Object[] attrs = field.GetCustomAttributes(typeof(CpSerializeFieldAttribute), false);

				// Only the first matching attribute is read. A null Name keeps the field's own
				// name as the key.
				if (attrs.Length > 0 && attrs[0] is CpSerializeFieldAttribute)
				{
					is_used = true;
					CpSerializeFieldAttribute attr = attrs[0] as CpSerializeFieldAttribute;

					// 設定がなかった場合は規定値よりもそちらを優先する。
					info_.Name = attr.Name ?? field.Name;
					info_.Order = attr.Order;
				}

				field_info.Add(info_);
			}

			// One attributed field is enough to switch the whole type to Order sorting.
			if (is_used)
			{
				// 属性を使用している場合は順序の指定を厳密に行う。
				field_info.Sort((x, y) => x.Order.CompareTo(y.Order));
			}
			else
			{
				// 使用していない場合は辞書順に整列。
				field_info.Sort((x, y) => StringComparer.Ordinal.Compare(x.Name, y.Name));
			}

			// Without attributes, names are compared ordinally by code point, so "Value" sorts
			// before "count" because uppercase letters come first.
			CpSerializeInfo type_info = new CpSerializeInfo();
			type_info.DataType = type;
			type_info.FieldList = field_info;
			// The type is stored before its field types are analyzed, so a type that refers to
			// itself finds its own cache entry and the recursion stops.
			analyzed_table_[type] = type_info;

			// フィールドに配列やカスタムデータがあった時は再帰的に
			// それらも解析を行う。
			CpSerializeInfo tmp = default(CpSerializeInfo);
			// Field types are analyzed ahead of time. Primitive, list, dictionary, object and
			// string fields return false at once.
			for (int i = 0; i < field_info.Count; i++)
			{
				Analyze(field_info[i].FieldInfo.FieldType, ref tmp);
			}

			// Reached only on a cache miss, so the ref argument receives the new entry.
			info = type_info;
			return true;
		}
		

		//=============================================


		/// <summary>
		/// [ダンプ処理] ファイルを MessagePack データと見做してダンプ情報を取得する。
		/// </summary>
		/// <param name="file_path">ファイルパス。</param>
		public static string Dump(string file_path)
		{
			// A null, empty or missing path gives an empty string, not an exception.
			if (string.IsNullOrEmpty(file_path) || ! File.Exists(file_path))
			{
				return string.Empty;
			}

			// Opened for read and write, since FileMode.Open with no access argument asks for
			// both.
			FileStream stream = new FileStream(file_path, FileMode.Open);
			string info = Dump(stream);
			stream.Close();

			return info;
		}

		/// <summary>
		/// [ダンプ処理] バイナリデータを MessagePack データと見做してダンプ情報を取得する。
		/// </summary>
		/// <param name="buffer">バイナリデータ。</param>
		public static string Dump(byte[] buffer)
		{
			if (buffer == null)
			{
				return string.Empty;
			}

			// A MemoryStream over the buffer gives the seekable stream that the stream overload
			// requires.
			MemoryStream stream = new MemoryStream(buffer);
			string info = Dump(stream);
			stream.Close();

			return info;
		}

		/// <summary>
		/// [ダンプ処理] 任意のストリームを MessagePack データと見做してダンプ情報を取得する。
		/// </summary>
		/// <param name="stream">ストリーム（読み込み、回帰位置変更、が可能なストリームである事）。</param>
		public static string Dump(Stream stream)
		{
			// Unlike Unpack, an unusable stream returns an empty string instead of throwing.
			if (stream == null || ! stream.CanRead || ! stream.CanSeek)
			{
				return string.Empty;
			}

			StringBuilder sb = new StringBuilder(kDumpStringBufferSize);
			int data_count = 0;  // データの数。
			sb.Append("========== Message Pack Dump ==========\n");
			// The start position is saved so it can be restored at the end, leaving the caller's
			// stream where it was.
			long start_pos = stream.Position;

			// Items are walked flat, tag by tag: a container reports only its count, and its
			// elements follow as separate entries.
			while (stream.Position < stream.Length)
			{
				long cpos = stream.Position;
				sbyte param = 0;
				PackFormat format = GetPackFormat(stream, out param);
				// This consumes the item's payload, so the next loop pass starts on the next tag.
				string value = DumpGetData(stream, format, param);
				data_count++;

				// Each entry shows the format name, a short content summary, the start offset of
				// the tag, and the total bytes consumed for this item.
				sb.AppendFormat("{0,-10}: {1}\n", "Format", format);
				sb.AppendFormat("{0,-10}: {1}\n", "Content", value);
				sb.AppendFormat("{0,-10}: {1:N0} byte\n", "Offset", cpos);
				sb.AppendFormat("{0,-10}: {1:N0} byte\n", "Length", stream.Position - cpos);
				sb.Append("---------------------------------------\n");
			}

			sb.AppendFormat("{0,-20}: {1:N0} byte\n", "Pack Size", stream.Length);
			sb.AppendFormat("{0,-20}: {1:N0}\n", "Data count", data_count);
			// This divides the total stream length, not the bytes walked from the start position,
			// by the item count. With no items it is 0/0, which for doubles is NaN.
			sb.AppendFormat("{0,-20}: {1:N3} byte\n", "Data Length Average", (double)stream.Length / (double)data_count);
			sb.Append("=======================================\n");

			// Restores the position saved before the walk, so the dump does not move the stream.
			stream.Seek(start_pos, SeekOrigin.Begin);
			return sb.ToString();
		}

		/// <summary>
		/// [ダンプ処理] ストリームからフォーマット解析した情報を文字列で取得する。
		/// </summary>
		/// <param name="stream">ストリーム（読み込み、回帰位置変更、が可能なストリームである事）。</param>
		/// <param name="format">フォーマット（フォーマットしか使われない）。</param>
		/// <param name="param">フォーマットのパラメータ（こちらも）。</param>
		private static string DumpGetData(Stream stream, PackFormat format, sbyte param)
		{
			// NeverUsed tags were consumed by GetPackFormat, so the walk moves on to the next
			// byte.
			if (format == PackFormat.NeverUsed)
			{
				return "NeverUsed";
			}
			else if (format == PackFormat.Nil)
			{
				return "null";
			}
			else if (IsPrimitiveFormat(format))
			{
				// Reads the payload through the same path as unpacking, so Dump reports the values
				// that Unpack would produce.
				return UnpackPrimitive(stream, format, param).ToString();
			}
			else if (IsArrayFormat(format))
			{
				// Only the count is read; the elements themselves appear as the following entries.
				int length = ReadLength(stream, format, param);
				return string.Format("Element count {0}", length);
			}
			else if (IsMapFormat(format))
			{
				int count = ReadLength(stream, format, param);
				return string.Format("Pair count {0}", count);
			}
			else if (IsStringFormat(format))
			{
				string str = UnpackString(stream, format, param);
				// Line breaks are removed so the content stays on one output line, and the text is
				// then cut to at most 15 characters.
				str = str.Replace("\r", string.Empty).Replace("\n", string.Empty);
				int str_length = str.Length;
				return string.Format("\"{0}\"", str.Substring(0, Math.Min(str_length, 15)));
			}
			else if (IsBinaryFormat(format))
			{
				// Reading the payload moves the stream past it, so the binary contents are never
				// read as tags.
				byte[] bin_data = UnpackBinary(stream, format, param);
				return string.Format("Length {0:N0} byte", bin_data.Length);
			}
			// Ext and fixext formats land here with their payload left unread, so the next pass
			// reads those bytes as new tags.
			return string.Empty;
		}
	}
}
