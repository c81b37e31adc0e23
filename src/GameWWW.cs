using UnityEngine;

public delegate void GetTextureCallback(int ret, Texture2D tex, object arg);

public class GameWWW : MonoBehaviour
{
    public static Texture2D GetTexture(string localPath, string url, object arg, GetTextureCallback callback) { return null; }
}
