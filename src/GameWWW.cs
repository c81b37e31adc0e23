using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

public delegate void GetTextureCallback(int ret, Texture2D tex, object arg);

/// <summary>
/// 图片下载: 有本地缓存就直接用, 没有就后台下载, 存到本地后在主线程回调
/// </summary>
public class GameWWW : MonoBehaviour
{
    private static readonly HttpClient http = new HttpClient();
    // 下载线程做完的事, 在 Update 里 (主线程) 执行
    private static readonly ConcurrentQueue<Action> done = new ConcurrentQueue<Action>();

    public static Texture2D GetTexture(string localPath, string url, object arg, GetTextureCallback callback)
    {
        if (File.Exists(localPath))
        {
            Texture2D tex = new Texture2D(2, 2);
            if (tex.LoadImage(File.ReadAllBytes(localPath)))
            {
                Debug.Log("图片读取缓存: " + localPath);
                return tex;
            }
        }
        Task.Run(delegate()
        {
            return download(localPath, url, arg, callback);
        });
        return null;
    }

    private static async Task download(string localPath, string url, object arg, GetTextureCallback callback)
    {
        byte[] data;
        try
        {
            data = await http.GetByteArrayAsync(url);
            string dir = Path.GetDirectoryName(localPath);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllBytes(localPath, data);
        }
        catch (Exception e)
        {
            done.Enqueue(delegate()
            {
                fail(1, url, e.Message, arg, callback);
            });
            return;
        }
        done.Enqueue(delegate()
        {
            Texture2D tex = new Texture2D(2, 2);
            if (!tex.LoadImage(data))
                fail(2, url, "不是图片", arg, callback);
            else
            {
                Debug.Log("图片已下载: " + url);
                if (callback != null) callback(0, tex, arg);
            }
        });
    }

    private static void fail(int ret, string url, string why, object arg, GetTextureCallback callback)
    {
        Debug.Log("图片下载失败: " + url + " " + why);
        if (callback != null) callback(ret, null, arg);
    }

    void Update()
    {
        Action a;
        while (done.TryDequeue(out a)) a();
    }
}
