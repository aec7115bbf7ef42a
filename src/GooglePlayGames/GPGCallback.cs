/*
 * Declares internal Play Games client hooks for popup gravity, player stats, platform
 * configuration and token clients, plus gravity and data-source enums and a progress-report
 * delegate.
 */
using System;

namespace GooglePlayGames
{
	internal interface IClientImpl
	{
		void SetGravityForPopups(System.IntPtr apiClient, GooglePlayGames.BasicApi.Gravity gravity);
		
		void GetPlayerStats(System.IntPtr apiClientPtr, Action<GooglePlayGames.BasicApi.CommonStatusCodes, GooglePlayGames.BasicApi.PlayerStats> callback);

		GooglePlayGames.Native.PInvoke.PlatformConfiguration CreatePlatformConfiguration(
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration clientConfig);

		TokenClient CreateTokenClient(bool reset);
	}
}

namespace GooglePlayGames.BasicApi
{
	/// <summary>
	/// Values match Android's Gravity constants; TOP is 0x30, that is 48.
	/// </summary>
	public enum Gravity
	{
		CENTER_HORIZONTAL = 1,
			LEFT = 0x03,
			RIGHT = 0x05,
			TOP = 0x30,
			BOTTOM = 0x50
	}

	public enum DataSource
	{
		ReadCacheOrNetwork,
		ReadNetworkOnly,
	}
}

namespace GooglePlayGames
{
	internal delegate void ReportProgress(string id, double progress, System.Action<bool> callback);
}
