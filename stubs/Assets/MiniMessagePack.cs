// Stand-in for the MiniMessagePack add-on (a small MessagePack coder): MiniMessagePacker turns plain .NET values
// into MessagePack bytes and back. The wire format is read and written by the MessagePack package; this file maps
// its values: maps unpack as Dictionary<string, object>, arrays as List<object>, integers as long (ulong past
// long's range), float32 as float, float64 as double, bin and ext data as byte[].
using System;
using System.Buffers;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using MessagePack;

namespace MiniMessagePack
{
	public class MiniMessagePacker
	{
		/// <summary>Dictionaries pack as maps, other enumerables as arrays, byte[] as bin, enums as
		/// integers; a value of any other type packs as the string of its ToString.</summary>
		public byte[] Pack(object obj)
		{
			var buffer = new ArrayBufferWriter<byte>();
			var writer = new MessagePackWriter(buffer);
			Write(ref writer, obj);
			writer.Flush();
			return buffer.WrittenSpan.ToArray();
		}

		/// <summary>The first value of the bytes; a map's keys become strings.</summary>
		public object Unpack(byte[] data)
		{
			var reader = new MessagePackReader(new ReadOnlyMemory<byte>(data));
			return Read(ref reader);
		}

		static void Write(ref MessagePackWriter writer, object value)
		{
			switch (value)
			{
			case null:
				writer.WriteNil();
				break;
			case string s:
				writer.Write(s);
				break;
			case bool b:
				writer.Write(b);
				break;
			case byte[] bytes:
				writer.Write(bytes);
				break;
			case float f:
				writer.Write(f);
				break;
			case double d:
				writer.Write(d);
				break;
			case decimal m:
				writer.Write((double)m);
				break;
			case Enum e:
				writer.Write(Convert.ToInt64(e, CultureInfo.InvariantCulture));
				break;
			case byte or ushort or uint or ulong:
				writer.Write(Convert.ToUInt64(value, CultureInfo.InvariantCulture));
				break;
			case sbyte or short or int or long:
				writer.Write(Convert.ToInt64(value, CultureInfo.InvariantCulture));
				break;
			case IDictionary dict:
				writer.WriteMapHeader(dict.Count);
				foreach (DictionaryEntry entry in dict)
				{
					Write(ref writer, entry.Key);
					Write(ref writer, entry.Value);
				}
				break;
			case IEnumerable items:
				var list = new List<object>();
				foreach (object item in items)
				{
					list.Add(item);
				}
				writer.WriteArrayHeader(list.Count);
				foreach (object item in list)
				{
					Write(ref writer, item);
				}
				break;
			default:
				writer.Write(Convert.ToString(value, CultureInfo.InvariantCulture));
				break;
			}
		}

		static object Read(ref MessagePackReader reader)
		{
			switch (reader.NextMessagePackType)
			{
			case MessagePackType.Nil:
				reader.ReadNil();
				return null;
			case MessagePackType.Boolean:
				return reader.ReadBoolean();
			case MessagePackType.Integer:
				if (reader.NextCode == MessagePackCode.UInt64)
				{
					ulong u = reader.ReadUInt64();
					return u <= long.MaxValue ? (object)(long)u : u;
				}
				return reader.ReadInt64();
			case MessagePackType.Float:
				if (reader.NextCode == MessagePackCode.Float32)
				{
					return reader.ReadSingle();
				}
				return reader.ReadDouble();
			case MessagePackType.String:
				return reader.ReadString();
			case MessagePackType.Binary:
				return reader.ReadBytes().Value.ToArray();
			case MessagePackType.Array:
				int length = reader.ReadArrayHeader();
				var list = new List<object>(length);
				for (int i = 0; i < length; i++)
				{
					list.Add(Read(ref reader));
				}
				return list;
			case MessagePackType.Map:
				int count = reader.ReadMapHeader();
				var map = new Dictionary<string, object>(count);
				for (int i = 0; i < count; i++)
				{
					object key = Read(ref reader);
					map[Convert.ToString(key, CultureInfo.InvariantCulture)] = Read(ref reader);
				}
				return map;
			case MessagePackType.Extension:
				return reader.ReadExtensionFormat().Data.ToArray();
			default:
				throw new MessagePackSerializationException("unknown MessagePack code " + reader.NextCode);
			}
		}
	}
}
