/*
 * Static helpers that pack a dictionary with one shared MiniMessagePacker and unpack bytes back
 * into a dictionary, JSON text or a JSONObject, each unpack form building on the previous one.
 */
using System.Collections.Generic;
using MiniMessagePack;

public static class MsgPack
{
    private static MiniMessagePacker msgPack = new MiniMessagePacker();
    public static byte[] Pack(Dictionary<string, object> data)
    {
        return msgPack.Pack(data);
    }

    public static Dictionary<string, object> UnpackAsDict(byte[] data)
    {
        // The as cast yields null when the unpacked top-level value is not a string-keyed
        // dictionary.
        return msgPack.Unpack(data) as Dictionary<string, object>;

    }
    public static string UnpackAsString(byte[] data)
    {
        return MiniJSON.Json.Serialize(UnpackAsDict(data));
    }

    public static JSONObject UnpackAsJson(byte[] data)
    {
        return new JSONObject(UnpackAsString(data));
    }
}
