/*
 * Shows Android alert dialogs over Platform.CurrentActivity and exits the process. Dialogs are
 * built on the calling thread but shown through RunOnUiThread, so they appear on the UI thread
 * whichever thread calls. ShowConfirmation runs its action only when Yes is tapped; OK and No just
 * close the dialog.
 */
using System;
using Android.Content;
using Xamarin.Essentials;

namespace Obnelio.ToadsWorld.Services
{
    public class ApplicationService
    {
		public void ShowMessage(string title, string message)
		{
			Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Platform.CurrentActivity);
			alert.SetNeutralButton("OK", delegate
			{
				return;
			});

			alert.SetMessage(message).SetTitle(title);

			Platform.CurrentActivity.RunOnUiThread(() => { alert.Show(); });
		}

		public void ShowConfirmation(string title, string message, Action confirmedAction)
		{
			Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(Platform.CurrentActivity);
			alert.SetPositiveButton("Yes", delegate
			{
				confirmedAction();
			});

			alert.SetNegativeButton("No", delegate
			{
				return;
			});

			alert.SetMessage(message).SetTitle(title);

			Platform.CurrentActivity.RunOnUiThread(() => { alert.Show(); });
		}

		public void QuitApp()
		{
			System.Environment.Exit(0);
		}
    }
}
