/*
 * Implements the platform interface for a WeChat login flow. Login reuses a refresh token saved in
 * PlayerPrefs, or else asks the WeChat SDK to log in, and LoginResp records the returned token.
 * Either path reports the result through the callback stored by Login. GameServerValidation then
 * sends the token and refresh token to the game backend on the "WX" channel. Exit asks for
 * confirmation before logging out and quitting, and purchases go through in-app purchase only on
 * iOS.
 */
using System;
using UnityEngine;

public class WeChatPlatform : UYi.IPlatform
{

	/// <summary>
	/// PlayerPrefs key from which Login reads a saved refresh token.
	/// </summary>
	public const string  refreshTokenKey= "refreshToken";
	/// <summary>
	/// Set by Login and invoked by LoginResp, so Login must run first for the login result to reach
	/// its caller.
	/// </summary>
	private Action<bool> loginCallBack;
	/// <summary>
	///  玩家的登陆状态
	/// </summary>
	private bool _isLogin;

	private string _token;
	private string _extParameter;

	/// <summary>
	/// Loaded in Login; an empty value there selects the WeChat SDK login path.
	/// </summary>
	private string refreshToken;

	public string ChannelID
	{
		get { throw new NotImplementedException(); }
	}

	public bool IsLogin
	{
		get { return _isLogin; }
		set { _isLogin = value; }
	}

	public string NickName
	{
		get { throw new NotImplementedException(); }
	}

	public string Token
	{
		get { return _token; }
		set { }
	}

	public string UserID
	{
		get { return string.Empty; }
		set { }
	}

	public string UserName
	{
		get { throw new NotImplementedException(); }
	}

	public string ProductCode
	{
		get { throw new NotImplementedException(); }
	}

	public string ExtParameter
	{
		get { return _extParameter; }
		set { _extParameter = value; }
	}

	/// <summary>
	/// 退出游戏
	/// </summary>
	public void Exit()
	{
		MessageBox.MsgBox(L10N.Localize("是否退出游戏"), null, true, (sure) =>
		{
			// Only a confirmed choice logs the player out of the world before quitting.
			if (sure)
			{
				GameBackend.RequestLogoutWorld();
				Application.Quit();
			}
		});
	}

	/// <summary>
	/// 发送登陆信息跟服务器
	/// </summary>
	public void GameServerValidation()
	{
		// Builds a query-style string, e.g. token "abc" and refresh token "xyz" give
		// "code=abc&refreshToken=xyz".
		string para = string.Format("code={0}&refreshToken={1}", Token,refreshToken);
		string channel = "WX";
		GameBackend.RequestLogin(para, string.Empty, channel);
		GameBackend.loginEvent += OnLoginResponse;

	}

	private void OnLoginResponse(bool obj, protocol.v2.WorldInfoProto worldInfoProto)
	{
		// Unsubscribes so the handler runs once per GameServerValidation call.
		GameBackend.loginEvent -= OnLoginResponse;
	}

	private static MsgSelectHandler nv;

	/// <summary>
	/// 初始化
	/// </summary>
	public void Init(Action<bool> callback)
	{

		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			IosIap.GetInstance().Init(null);
		}

		// Reports success without waiting for any result from the iOS initialisation.
		callback(true);
	}

	/// <summary>
	/// 玩家登陆前调用此方法
	/// </summary>
	public void Login(Action<bool> callback)
	{
		loginCallBack = callback;
		refreshToken = PlayerPrefs.GetString(refreshTokenKey);
		// A stored refresh token counts as logged in without contacting WeChat, and _token is left
		// unchanged in that case.
		if (!string.IsNullOrEmpty(refreshToken))
		{
			_isLogin = true;
			if (loginCallBack != null)
			{
				loginCallBack(IsLogin);
			}
		}
		else
		{
			//向微信请求登陆
			WeChat.GetWeChatInstance().WeChatSdkLogin();
		}
	}

	/// <summary>
	/// 登陆之后返回调用此方法
	/// </summary>
	/// <param name="token">微信登陆后服务器端返回的令牌</param>
	/// <param name="UserID">登陆用户名</param>
	public void LoginResp(string token, string ChannelID, string productCode, string UserID)
	{
		// A null or empty token marks the player as logged out; otherwise the token is kept for
		// GameServerValidation.
		if (string.IsNullOrEmpty(token))
		{
			_isLogin = false;

		} else
		{
			_isLogin = true;
			_token = token;
		}
		if (loginCallBack != null)
		{
			loginCallBack(IsLogin);
		}
	}

	public void Logout(Action<bool> callback)
	{
		GameMode.currentMode.OnNetReconnect();
	}

	public void Pay(int amount, string desc, string callbackExt, string callbackUrl, PayPlatformName payPlatformName)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// callbackExt is passed as the argument to the purchase call.
			IosIap.GetInstance().BuyConsumable(callbackExt);
		}
		else
		{
			// On platforms other than iOS, this only shows a 3-second prompt and hides the loading
			// indicator.
			MessageBox.Prompt("暂时不能充值",3f);
			LoadingIndicator.Hide(true);
			return;
		}
	}
	private void Start()
	{

	}

	private void Update()
	{

	}

	public void LogoutResp(bool success)
	{
		throw new System.NotImplementedException();
	}

	public void InitResp(string ext)
	{
		throw new System.NotImplementedException();
	}
}
