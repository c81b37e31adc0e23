using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 一条消息: 主命令, 子命令和消息体. 整数为小端序, 字符串为 ushort 字节长度 + UTF-8
/// </summary>
public class MessageDate
{
    public byte MessageCmd;
    public byte MessageSCmd;

    private readonly List<byte> data = new List<byte>();
    private int readPos = 0;

    public MessageDate()
    {
    }

    public MessageDate(byte cmd, byte scmd, byte[] body)
    {
        MessageCmd = cmd;
        MessageSCmd = scmd;
        data.AddRange(body);
    }

    public byte[] GetBody()
    {
        return data.ToArray();
    }

    public void WriteDate(byte val)
    {
        data.Add(val);
    }

    public byte ReadByte()
    {
        return data[readPos++];
    }

    public sbyte ReadSByte()
    {
        return (sbyte)ReadByte();
    }

    public int ReadInt32()
    {
        return BitConverter.ToInt32(Read(4), 0);
    }

    public long ReadInt64()
    {
        return BitConverter.ToInt64(Read(8), 0);
    }

    public void ReadDate(ref byte[] arr)
    {
        arr = Read(arr.Length);
    }

    public string ReadString()
    {
        int len = BitConverter.ToUInt16(Read(2), 0);
        return Encoding.UTF8.GetString(Read(len));
    }

    private byte[] Read(int len)
    {
        byte[] ret = data.GetRange(readPos, len).ToArray();
        readPos += len;
        return ret;
    }
}
