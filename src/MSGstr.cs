/*
 * String constants for payload keys and handshake values; the re field carries one of the three
 * handshake stages SYN, ACK and SYN-ACK.
 */
using UnityEngine;

public class MSGstr
{
    public const string FROM = "from";
    public const string CREATE = "create";
    public const string IS_CHECK = "re";
    public const string TO_RECEIVER = "SYN";
    public const string TO_SENDER = "ACK";
    public const string RE_TO_RECEIVER = "SYN-ACK";
    public const string CONTENT = "content";
    public const string ID = "id";
    public const string TO = "to";
    public const string MESSAGE = "msg";
}
