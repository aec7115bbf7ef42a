/*
 * Wraps the Facebook SDK singleton: initialization, login with read permissions, fetching the
 * user's id and name, posting a score, and logout. FacebookManagerInit must run first; its
 * completion callback activates the app and restores the user id from any existing token. Login
 * and GetUserProfile each keep a single pending result callback that is invoked at most once and
 * then cleared, so a second call before completion replaces the first caller's callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : UnitySingleton<FacebookManager>
{
	private Action<bool> _resultAction;

	private Action<bool> _getProfileResultAction;

	private StringBuilder _sb = new StringBuilder();

	public bool _isFacebookLogedIn
	{
		get
		{
			return FB.IsLoggedIn;
		}
	}

	public string _userId { get; private set; }

	public string _userName { get; private set; }

	public string _accessToken { get; private set; }

	public bool _isInit { get; private set; }

	protected override void Init()
	{
	}

	/// <summary>
	/// _isInit is set only in OnInitComplete, so a second call before that callback fires calls
	/// FB.Init again.
	/// </summary>
	public void FacebookManagerInit()
	{
		if (!_isInit)
		{
			FB.Init(OnInitComplete, OnHideUnity);
		}
	}

	public void RestoreUserId()
	{
		if (AccessToken.CurrentAccessToken != null)
		{
			_userId = AccessToken.CurrentAccessToken.UserId;
		}
	}

	private void OnInitComplete()
	{
		FB.ActivateApp();
		if (_isFacebookLogedIn)
		{
			RestoreUserId();
		}
		_isInit = true;
	}

	private void OnHideUnity(bool isGameShown)
	{
	}

	/// <summary>
	/// Progress display is switched on here, but nothing in this class switches it off.
	/// </summary>
	public void Login(Action<bool> resultAction)
	{
		UnitySingleton<AppManager>.Instance.ShowProgress = true;
		_resultAction = resultAction;
		// An already logged-in user gets true at once without a new login request.
		if (FB.IsLoggedIn)
		{
			if (_resultAction != null)
			{
				_resultAction(true);
				_resultAction = null;
			}
		}
		else
		{
			_sb.Length = 0;
			_sb.Append("Login");
			FB.LogInWithReadPermissions(new List<string> { "public_profile", "email", "user_friends" }, AuthCallBack);
		}
	}

	private void AuthCallBack(IResult result)
	{
		if (FB.IsLoggedIn)
		{
			// The user id comes from the login result dictionary; a missing "user_id" key throws.
			_userId = result.ResultDictionary["user_id"].ToString();
			if (_resultAction != null)
			{
				_resultAction(true);
				_resultAction = null;
			}
		}
		else if (_resultAction != null)
		{
			_resultAction(false);
			_resultAction = null;
		}
		// Reached only when the callback was not already consumed above, so the caller never gets
		// two answers.
		if (result.Error != null && _resultAction != null)
		{
			_resultAction(false);
			_resultAction = null;
		}
	}

	public void GetUserProfile(Action<bool> action)
	{
        _getProfileResultAction = action;
        _sb.Length = 0;
		_sb.Append("/me?fields=id,name");
		FB.API(_sb.ToString(), HttpMethod.GET, CallBackUserProfile);
	}

	private void CallBackUserProfile(IGraphResult result)
	{
		if (result.Error != null)
		{
			if (_getProfileResultAction != null)
			{
				_getProfileResultAction(false);
				_getProfileResultAction = null;
			}
			return;
		}
		// Id and name are read from the Graph response and the token string from the current
		// access token, so a successful call requires an active login.
		_userId = result.ResultDictionary["id"].ToString();
		_userName = result.ResultDictionary["name"].ToString();
		_accessToken = AccessToken.CurrentAccessToken.TokenString;
		if (_getProfileResultAction != null)
		{
			_getProfileResultAction(true);
			_getProfileResultAction = null;
		}
	}

	/// <summary>
	/// Posts the value to the user's scores edge; errors are ignored.
	/// </summary>
	public void SetFacebookScore(int bestWinningStreak)
	{
		_sb.Length = 0;
		_sb.Append("/me/scores");
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("score", bestWinningStreak);
		FB.API(_sb.ToString(), HttpMethod.POST, delegate(IGraphResult result)
		{
			if (result.Error != null)
			{
			}
		}, wWWForm);
	}

	public void LogOut()
	{
		FB.LogOut();
	}

}
