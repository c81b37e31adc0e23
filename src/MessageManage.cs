/*
 * Holds one static TCP connection. Connect starts a background thread that splits the stream into
 * frames and queues them, and Update drains that queue on Unity's main thread into
 * MessageLogic.DealMessage. The queue is the only state the two threads share, and every access to
 * it takes its lock. SendMessage writes a whole frame on the caller's thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 网络连接: 每帧为 ushort 长度(其后的字节数), 主命令, 子命令, 消息体.
/// 接收线程把收到的消息排队, Update 在主线程交给 MessageLogic
/// </summary>
public class MessageManage : MonoBehaviour
{
    private static TcpClient client;
    private static NetworkStream stream;
    private static readonly Queue<MessageDate> recvQueue = new Queue<MessageDate>();

    public static void Connect(string ip, int port)
    {
        try
        {
            client = new TcpClient();
            client.Connect(ip, port);
            stream = client.GetStream();
            Thread thread = new Thread(Receive);
            thread.IsBackground = true;
            // The stream is passed as the thread argument, so the loop keeps reading the stream it
            // was started with.
            thread.Start(stream);
            Debug.Log("连接服务器 " + ip + ":" + port);
        }
        catch (Exception e)
        {
            Debug.LogError("连接服务器失败 " + ip + ":" + port + " " + e.Message);
        }
    }

    public static void InitMessageHead(MessageDate md, byte cmd, byte scmd)
    {
        md.MessageCmd = cmd;
        md.MessageSCmd = scmd;
    }

    public static void SendMessage(MessageDate md)
    {
        byte[] body = md.GetBody();
        byte[] frame = new byte[body.Length + 4];
        // The length counts the two command bytes plus the body, so a 10-byte body gives 12 in a
        // 14-byte frame. BitConverter writes it in the machine's byte order.
        BitConverter.GetBytes((ushort)(body.Length + 2)).CopyTo(frame, 0);
        frame[2] = md.MessageCmd;
        frame[3] = md.MessageSCmd;
        body.CopyTo(frame, 4);
        try
        {
            stream.Write(frame, 0, frame.Length);
        }
        catch (Exception e)
        {
            Debug.LogError("发送失败 " + md.MessageCmd + "_" + md.MessageSCmd + " " + e.Message);
        }
    }

    private static void Receive(object arg)
    {
        NetworkStream ns = (NetworkStream)arg;
        try
        {
            byte[] head = new byte[2];
            while (true)
            {
                // ReadExactly blocks until all the bytes arrive and throws at end of stream, which
                // ends the loop through the catch.
                ns.ReadExactly(head, 0, 2);
                byte[] frame = new byte[BitConverter.ToUInt16(head, 0)];
                ns.ReadExactly(frame, 0, frame.Length);
                // The first two bytes of the frame are the main and sub command; the rest is the
                // body.
                byte[] body = new byte[frame.Length - 2];
                Array.Copy(frame, 2, body, 0, body.Length);
                lock (recvQueue)
                {
                    recvQueue.Enqueue(new MessageDate(frame[0], frame[1], body));
                }
            }
        }
        catch (Exception)
        {
            // Any exception, a closed stream included, ends the receive thread, and nothing
            // reconnects here.
            Debug.Log("与服务器的连接已断开");
        }
    }

    void Update()
    {
        while (true)
        {
            MessageDate md;
            lock (recvQueue)
            {
                // Handlers run outside the lock, so the receive thread can keep queueing while a
                // message is handled. Each frame the loop drains every message queued so far.
                if (recvQueue.Count == 0)
                    return;
                md = recvQueue.Dequeue();
            }
            MessageLogic.DealMessage(md);
        }
    }
}
