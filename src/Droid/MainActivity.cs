/*
 * Starts the Android app. It sets up App Center analytics and crash reporting, initialises
 * Xamarin.Essentials, hides the system bars and hands the CocosSharp game view to
 * GameDelegate.LoadGame once that view is created. When the activity stops, it disconnects the
 * game service if one exists. It also receives the result of the Google Play Games sign-in
 * resolution that GameService.OnConnectionFailed starts.
 */
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Obnelio.ToadsWorld.Shared;
using CocosSharp;
using Xamarin.Essentials;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace Obnelio.ToadsWorld.Droid
{
	[Activity(Label = "Toad's World", MainLauncher = true, Icon = "@mipmap/ic_launcher", Theme = "@android:style/Theme.Black.NoTitleBar.Fullscreen", AlwaysRetainTaskState = true, ConfigurationChanges = Android.Content.PM.ConfigChanges.Keyboard | Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = Android.Content.PM.ScreenOrientation.Landscape, LaunchMode = Android.Content.PM.LaunchMode.SingleInstance)]
	public class MainActivity : Activity
	{
		protected override void OnCreate(Android.OS.Bundle bundle)
		{
			base.OnCreate(bundle);

			AppCenter.Start("<app-center-app-secret>", typeof(Analytics), typeof(Crashes));

			// Platform.Init must run before code that reads Platform.CurrentActivity, such as
			// ApplicationService and GameService.
			Platform.Init(this, bundle);

			View decorView = Window.DecorView;
			// ORs the hiding flags into the current visibility bits instead of replacing them, so
			// any flags already set are kept.
			int uiOptions = (int)decorView.SystemUiVisibility;
			uiOptions |= (int)SystemUiFlags.LowProfile;
			uiOptions |= (int)SystemUiFlags.Fullscreen;
			uiOptions |= (int)SystemUiFlags.HideNavigation;
			uiOptions |= (int)SystemUiFlags.Immersive;
			decorView.SystemUiVisibility = (StatusBarVisibility)uiOptions;

			// Set our view from the "main" layout resource
			SetContentView (Resource.Layout.Main);

			var gameView = (CCGameView) FindViewById (Resource.Id.GameView);
			// Game loading waits until the view reports it was created.
			gameView.ViewCreated += GameDelegate.LoadGame;
		}

		protected override void OnStop ()
		{
			base.OnStop ();
			// The game service may not exist when the activity stops, so it is checked before
			// disconnecting.
			if(SceneManager.Current.GameService != null)
			{
				SceneManager.Current.GameService.Disconnect();
			}
		}

		protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// 1000 matches the request code GameService passes to StartResolutionForResult.
			if(requestCode == /*RESOLVE_CONNECTION_REQUEST_CODE*/ 1000)
			{
				// A successful sign-in uploads scores saved while offline; any other result is
				// shown to the player with its result code.
				if(resultCode == Result.Ok)
				{
					ScoreManager.Current.UploadOfflineData();
				}
				else
				{
					SceneManager.Current.ApplicationService.ShowMessage("Google Play Games", string.Format("There was an error while signing into Google Play Games ({0})", resultCode));
				}
			}
		}
	}
}
