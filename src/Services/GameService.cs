/*
 * Wraps a Google Play Games GoogleApiClient for submitting leaderboard scores and unlocking
 * achievements. The constructor builds the client against Platform.CurrentActivity and registers
 * this object for connection callbacks. Each submit or unlock call returns false without doing
 * anything while disconnected, so the caller must keep that data. A successful connection triggers
 * ScoreManager.Current.UploadOfflineData. A failed connection that has a resolution starts the
 * sign-in flow, and MainActivity.OnActivityResult receives its result.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Games;
using Android.OS;
using Android.Runtime;
using Android.Util;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace Obnelio.ToadsWorld.Services
{
	/// <summary>
	/// Derives from Java.Lang.Object because the Java callback interfaces it implements need a Java
	/// peer.
	/// </summary>
	public class GameService : Java.Lang.Object, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
	{
		private GoogleApiClient _googleApiClient;
		private string _overallLeaderboardId;
		/// <summary>
		/// Maps level numbers 1 to 10 to their leaderboard ids.
		/// </summary>
		private Dictionary<int, string> _leaderboardIds;
		/// <summary>
		/// Maps the game's achievement keys to Play Games achievement ids.
		/// </summary>
		private Dictionary<string, string> _achievementIds;

		public GameService()
		{
			_overallLeaderboardId = "<leaderboard-id-overall>";

			_leaderboardIds = new Dictionary<int, string>();
			_leaderboardIds.Add(1, "<leaderboard-id-01>");
			_leaderboardIds.Add(2, "<leaderboard-id-02>");
			_leaderboardIds.Add(3, "<leaderboard-id-03>");
			_leaderboardIds.Add(4, "<leaderboard-id-04>");
			_leaderboardIds.Add(5, "<leaderboard-id-05>");
			_leaderboardIds.Add(6, "<leaderboard-id-06>");
			_leaderboardIds.Add(7, "<leaderboard-id-07>");
			_leaderboardIds.Add(8, "<leaderboard-id-08>");
			_leaderboardIds.Add(9, "<leaderboard-id-09>");
			_leaderboardIds.Add(10, "<leaderboard-id-10>");

			_achievementIds = new Dictionary<string, string>();
			_achievementIds.Add("kAchievementKey01", "<achievement-id-01>");
			_achievementIds.Add("kAchievementKey02", "<achievement-id-02>");
			_achievementIds.Add("kAchievementKey03", "<achievement-id-03>");
			_achievementIds.Add("kAchievementKey04", "<achievement-id-04>");
			_achievementIds.Add("kAchievementKey05", "<achievement-id-05>");
			_achievementIds.Add("kAchievementKey06", "<achievement-id-06>");
			_achievementIds.Add("kAchievementKey07", "<achievement-id-07>");
			_achievementIds.Add("kAchievementKey08", "<achievement-id-08>");
			_achievementIds.Add("kAchievementKey09", "<achievement-id-09>");
			_achievementIds.Add("kAchievementKey10", "<achievement-id-10>");
			_achievementIds.Add("kAchievementKey11", "<achievement-id-11>");
			_achievementIds.Add("kAchievementKey12", "<achievement-id-12>");
			_achievementIds.Add("kAchievementKey13", "<achievement-id-13>");
			_achievementIds.Add("kAchievementKey14", "<achievement-id-14>");
			_achievementIds.Add("kAchievementKey15", "<achievement-id-15>");
			_achievementIds.Add("kAchievementKey16", "<achievement-id-16>");
			_achievementIds.Add("kAchievementKey17", "<achievement-id-17>");
			_achievementIds.Add("kAchievementKey18", "<achievement-id-18>");
			_achievementIds.Add("kAchievementKey19", "<achievement-id-19>");
			_achievementIds.Add("kAchievementKey20", "<achievement-id-20>");
			_achievementIds.Add("kAchievementKey21", "<achievement-id-21>");
			_achievementIds.Add("kAchievementKey22", "<achievement-id-22>");
			_achievementIds.Add("kAchievementKey23", "<achievement-id-23>");
			_achievementIds.Add("kAchievementKey24", "<achievement-id-24>");
			_achievementIds.Add("kAchievementKey25", "<achievement-id-25>");
			_achievementIds.Add("kAchievementKey26", "<achievement-id-26>");
			_achievementIds.Add("kAchievementKey27", "<achievement-id-27>");
			_achievementIds.Add("kAchievementKey28", "<achievement-id-28>");
			_achievementIds.Add("kAchievementKey29", "<achievement-id-29>");
			_achievementIds.Add("kAchievementKey30", "<achievement-id-30>");
			              
			// This instance serves as both the connection listener and the failure listener;
			// Platform.CurrentActivity must already be set, so construct this only after
			// Platform.Init.
			_googleApiClient = new GoogleApiClient.Builder(Platform.CurrentActivity, this, this)
													.AddApi(GamesClass.API)
													.AddScope(GamesClass.ScopeGames)
													.Build();
		}

		public void Connect()
		{
			// Skips the call when already connected, so repeated calls don't restart a live
			// connection.
			if(_googleApiClient != null && !_googleApiClient.IsConnected)
			{
				_googleApiClient.Connect();
			}
		}

		public void Disconnect()
		{
			if(_googleApiClient != null && _googleApiClient.IsConnected)
			{
				_googleApiClient.Disconnect();
			}
		}

		public bool SubmitLevelScore(int level, int score)
		{
			if(_googleApiClient != null && _googleApiClient.IsConnected)
			{
				// A level outside 1 to 10 throws KeyNotFoundException even when connected.
				// SubmitScore does not wait for a result, so true means only that the score was
				// sent.
				GamesClass.Leaderboards.SubmitScore(_googleApiClient, _leaderboardIds[level], score);
				return true;
			}

			return false;
		}

		public bool SubmitOverallScore(int score)
		{
			if(_googleApiClient != null && _googleApiClient.IsConnected)
			{
				GamesClass.Leaderboards.SubmitScore(_googleApiClient, _overallLeaderboardId, score);
				return true;
			}

			return false;
		}

		public bool UnlockAchievement(string achievementId)
		{
			if(_googleApiClient != null && _googleApiClient.IsConnected)
			{
				// A key missing from _achievementIds throws KeyNotFoundException.
				GamesClass.Achievements.Unlock(_googleApiClient, _achievementIds[achievementId]);
				return true;
			}

			return false;
		}
		#region IConnectionCallbacks implementation
		public void OnConnected (Bundle connectionHint)
		{
			// Runs on every successful connection, so data stored while offline is sent as soon as
			// the client connects.
			ScoreManager.Current.UploadOfflineData();
		}

		public void OnConnectionSuspended (int cause)
		{
			
		}

		public void OnConnectionFailed (ConnectionResult result)
		{
			// Only failures with a resolution start the sign-in UI; for any other failure the
			// client simply stays disconnected.
			if(result.HasResolution)
			{
				try
				{
					// Request code 1000 is matched in MainActivity.OnActivityResult.
					result.StartResolutionForResult(Platform.CurrentActivity, /*RESOLVE_CONNECTION_REQUEST_CODE*/ 1000);
				}
				catch(System.Exception)
				{
					
				}
			}
		}
		#endregion
	}
}
