using System;

namespace UYi
{
    /// <summary>
    /// A sign-in and payment channel (WeChatPlatform here): Init, Login, then GameServerValidation
    /// sends what the channel gave to the game server.
    /// </summary>
    public interface IPlatform
    {
        string ChannelID { get; }
        bool IsLogin { get; set; }
        string NickName { get; }
        string Token { get; set; }
        string UserID { get; set; }
        string UserName { get; }
        string ProductCode { get; }
        string ExtParameter { get; set; }

        void Init(Action<bool> callback);
        void InitResp(string ext);
        void Login(Action<bool> callback);
        void LoginResp(string token, string ChannelID, string productCode, string UserID);
        void GameServerValidation();
        void Logout(Action<bool> callback = null);
        void LogoutResp(bool success);
        void Pay(int amount, string desc, string callbackExt, string callbackUrl, PayPlatformName payPlatformName);
        void Exit();
    }
}
