// Stand-in for the WeChat SDK: sign-in hands back a fresh login code; the WeChat app counts as installed.
using System;

public class WeChat
{
    private static WeChat instance;

    /// <summary>The SDK's sign-in answer (the login code); the game wires it to its platform.</summary>
    public static Action<string> onLoginResp;

    public static WeChat GetWeChatInstance()
    {
        if (instance == null)
        {
            instance = new WeChat();
        }
        return instance;
    }

    /// <summary>The player agrees in WeChat at once: a new random code goes to onLoginResp.</summary>
    public void WeChatSdkLogin()
    {
        if (onLoginResp != null)
        {
            onLoginResp(Guid.NewGuid().ToString("N"));
        }
    }

    public bool IsWeixinInstalled()
    {
        return true;
    }
}
