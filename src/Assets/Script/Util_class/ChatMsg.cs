using System;

// A guild chat message (Chat.chatlist); a struct, as Chat fills default(ChatMsg)
[Serializable]
public struct ChatMsg
{
	public string userName;
	public int guildClass;
	public byte msgType;	// 0 chat, 1 notice
	public long time;
	public string message;
}
