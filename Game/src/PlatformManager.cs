using System;
using UYi;

/// <summary>
/// The platform of this build: a WeChatPlatform, made on first use, with the WeChat SDK's sign-in
/// answer wired to its LoginResp.
/// </summary>
public static class PlatformManager
{
    private static IPlatform current;

    public static IPlatform Current
    {
        get
        {
            if (current == null)
            {
                WeChatPlatform weChat = new WeChatPlatform();
                WeChat.onLoginResp = code => weChat.LoginResp(code, "WX", string.Empty, string.Empty);
                current = weChat;
            }
            return current;
        }
    }

    /// <summary>From the "platform" setting; an unknown name counts as Normal_Platfrom.</summary>
    public static PlatformNameEnum PlatformName
    {
        get
        {
            PlatformNameEnum name;
            return Enum.TryParse(GameConfig.Platform, out name) ? name : PlatformNameEnum.Normal_Platfrom;
        }
    }
}
