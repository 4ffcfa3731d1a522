/*
 * Computes the standard CRC-32 of bytes, a stream or a string through a 256-entry table built once
 * in the static constructor; strings are encoded first, by default as UTF-8 without a byte order
 * mark.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SELLEVIK.Zenbevan.Core
{
	public static class CpCrc32
	{
		//*********************************
		/// <summary>
		/// BOMの付かないUTF8エンコード
		/// </summary>
		private static readonly Encoding nobom_utf8_;
		//BOMの付かないUTF8エンコード用
		/// <summary>
		/// CRCテーブル
		/// </summary>
		private static readonly uint[] crc_table_ = new uint[256];

		/// <summary>
		/// スタティック初期化
		/// </summary>
		static CpCrc32() {
			for (uint v = 0; v < crc_table_.Length; ++v) {
				uint c = v;
				for (int i = 0; i < 8; ++i) {
					// Shifting right and XORing the reflected polynomial handles bits least
					// significant first; entry 0 stays 0.
					c = ((c & 1) == 1) ? (0xEDB88320 ^ (c >> 1)) : (c >> 1);
				}
				crc_table_[v] = c;
			}
			nobom_utf8_ = new UTF8Encoding( false ) ;
		}

		/// <summary>
		/// CRC32を算出
		/// </summary>
		/// <param name="buffer">バイト配列</param>
		/// <returns>算出したCRC32キー</returns>
		public static uint Compute(IList<byte> buffer) {
			// The register starts at all ones and is inverted at the end, so an empty buffer gives
			// 0 and the ASCII bytes of 123456789 give 0xCBF43926.
			uint crc = uint.MaxValue;
			for (int i = 0; i < buffer.Count; ++i) {
				crc = crc_table_[(crc ^ buffer[i]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ uint.MaxValue;
		}

		/// <summary>
		/// CRC32を算出
		/// </summary>
		/// <param name="stream">ストリーム</param>
		/// <returns>算出したCRC32キー</returns>
		public static uint Compute(Stream stream) {
			byte[] buffer = new byte[1];
			uint crc = uint.MaxValue;
			// Reads one byte at a time from the current position, not from the start, so the
			// stream must support Position and Length and is left at its end.
			while (stream.Position < stream.Length) {
				stream.Read(buffer, 0, 1);
				crc = crc_table_[(crc ^ buffer[0]) & 0xFF] ^ (crc >> 8);
			}
			return crc ^ uint.MaxValue;
		}

		/// <summary>
		/// CRC32を算出
		/// </summary>
		/// <param name="message">文字列</param>
		/// <returns>算出したCRC32キー</returns>
		public static uint Compute(string message) {
			return Compute( message, nobom_utf8_ ) ;					//		bomの付かないUTF8でエンコード
		}
		//*********************************

		/// <summary>
		/// CRC32を算出
		/// </summary>
		/// <param name="message">文字列</param>
		/// <param name="encoding">エンコーディング</param>
		/// <returns>算出したCRC32キー</returns>
		public static uint Compute(string message, Encoding encoding) {
			return Compute(encoding.GetBytes(message));
		}
	}
}
