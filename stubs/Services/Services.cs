// Stand-ins for the online services: Google Play Games (sign-in service: a client that connects at
// once while the device's player is signed in, else fails with a resolution that shows the sign-in as
// a host dialog, and keeps what is submitted to it), Plugin.InAppBilling (billing: connects, owns nothing,
// refuses every purchase) and Microsoft.AppCenter (analytics: keeps events in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Android.Gms.Common
{
    public class ConnectionResult
    {
        private readonly Apis.GoogleApiClient _client;

        internal ConnectionResult(Apis.GoogleApiClient client) { _client = client; }

        /// <summary>
        /// Fixed to true in this stub, so every failed connection offers a sign-in; in Google Play
        /// services it is true only when the result carries a resolution.
        /// </summary>
        public bool HasResolution => true;

        /// <summary>Shows the sign-in; its answer reaches the activity's OnActivityResult with the request code.</summary>
        public void StartResolutionForResult(Android.App.Activity activity, int requestCode)
        {
            // Shows a host dialog instead of launching Google's sign-in activity. Choosing "Sign
            // in" marks the player signed in and connects the client before reporting Ok.
            new Android.App.AlertDialog.Builder(activity)
                .SetTitle("Google Play Games")
                .SetMessage("Sign in to Google Play Games")
                .SetPositiveButton("Sign in", (sender, args) =>
                {
                    activity.Host.PlayGamesSignedIn = true;
                    _client.SignedIn();
                    activity.ActivityResult(requestCode, Android.App.Result.Ok);
                })
                .SetNegativeButton("Cancel", (sender, args) => activity.ActivityResult(requestCode, Android.App.Result.Canceled))
                .Show();
        }
    }
}

namespace Android.Gms.Common.Apis
{
    using Android.Gms.Common;

    public class Api { }

    public class Scope { }

    public class GoogleApiClient
    {
        private readonly Android.App.Activity _activity;
        private readonly IConnectionCallbacks _callbacks;
        private readonly IOnConnectionFailedListener _failedListener;

        public interface IConnectionCallbacks
        {
            void OnConnected(Android.OS.Bundle connectionHint);
            void OnConnectionSuspended(int cause);
        }

        public interface IOnConnectionFailedListener
        {
            void OnConnectionFailed(ConnectionResult result);
        }

        private GoogleApiClient(Android.App.Activity activity, IConnectionCallbacks callbacks, IOnConnectionFailedListener failedListener)
        {
            _activity = activity;
            _callbacks = callbacks;
            _failedListener = failedListener;
        }

        public bool IsConnected { get; private set; }

        /// <summary>Connects at once while the player is signed in, else fails with a resolution; the
        /// callback comes on the UI thread, at the host's next frame.</summary>
        public void Connect()
        {
            if (_activity.Host.PlayGamesSignedIn)
            {
                IsConnected = true;
                _activity.Host.Enqueue(() => _callbacks.OnConnected(null));
            }
            else
            {
                _activity.Host.Enqueue(() => _failedListener.OnConnectionFailed(new ConnectionResult(this)));
            }
        }

        internal void SignedIn() => IsConnected = true;

        public void Disconnect() => IsConnected = false;

        public class Builder
        {
            private readonly Android.App.Activity _activity;
            private readonly IConnectionCallbacks _callbacks;
            private readonly IOnConnectionFailedListener _failedListener;

            public Builder(Android.Content.Context context, IConnectionCallbacks callbacks, IOnConnectionFailedListener listener)
            {
                _activity = (Android.App.Activity)context;
                _callbacks = callbacks;
                _failedListener = listener;
            }

            /// <summary>
            /// The API and scope arguments are ignored here, whereas the Google builder registers
            /// them for the connection.
            /// </summary>
            public Builder AddApi(Api api) => this;
            public Builder AddScope(Scope scope) => this;
            public GoogleApiClient Build() => new GoogleApiClient(_activity, _callbacks, _failedListener);
        }
    }
}

namespace Android.Gms.Games
{
    using Android.Gms.Common.Apis;

    public class Leaderboards
    {
        /// <summary>What was submitted: (leaderboard id, score).</summary>
        public List<(string Id, long Score)> Submitted { get; } = new List<(string, long)>();

        public void SubmitScore(GoogleApiClient client, string leaderboardId, long score)
        {
            lock (Submitted) Submitted.Add((leaderboardId, score));
        }
    }

    public class Achievements
    {
        public List<string> Unlocked { get; } = new List<string>();

        public void Unlock(GoogleApiClient client, string achievementId)
        {
            lock (Unlocked) Unlocked.Add(achievementId);
        }
    }

    public static class GamesClass
    {
        public static Api API { get; } = new Api();
        public static Scope ScopeGames { get; } = new Scope();
        public static Leaderboards Leaderboards { get; private set; } = new Leaderboards();
        public static Achievements Achievements { get; private set; } = new Achievements();

        internal static void Reset()
        {
            Leaderboards = new Leaderboards();
            Achievements = new Achievements();
        }
    }
}

namespace Plugin.InAppBilling
{
    public enum ItemType { InAppPurchase, Subscription }

    public enum PurchaseError { PaymentNotAllowed }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
        public string PurchaseToken { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public PurchaseError PurchaseError { get; }

        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString()) { PurchaseError = error; }
    }

    public class InAppBillingImplementation
    {
        private readonly List<string> _owned = new List<string>();

        /// <summary>Registers an owned product. Only a test calls this; nothing in the game or the start does.</summary>
        public void RegisterOwnedProduct(string productId) => _owned.Add(productId);

        public Task<bool> ConnectAsync(bool enablePendingPurchases) => Task.FromResult(true);

        public Task DisconnectAsync() => Task.CompletedTask;

        public Task<IEnumerable<InAppBillingPurchase>> GetPurchasesAsync(ItemType itemType) =>
            Task.FromResult(_owned.Select(id => new InAppBillingPurchase { ProductId = id, PurchaseToken = id }).ToList().AsEnumerable());

        /// <summary>
        /// In this stub every purchase fails with PaymentNotAllowed; the plugin instead runs the
        /// store's purchase flow.
        /// </summary>
        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType) =>
            Task.FromException<InAppBillingPurchase>(new InAppBillingPurchaseException(PurchaseError.PaymentNotAllowed));

        /// <summary>
        /// Always false here, whatever the token.
        /// </summary>
        public Task<bool> AcknowledgePurchaseAsync(string purchaseToken) => Task.FromResult(false);
    }

    public static class CrossInAppBilling
    {
        public static InAppBillingImplementation Current { get; private set; } = new InAppBillingImplementation();

        internal static void Reset() => Current = new InAppBillingImplementation();
    }
}

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// Does nothing in this stub, unlike AppCenter, which starts the services it is given.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static List<string> Events { get; } = new List<string>();

        /// <summary>
        /// Keeps only the event name in memory and drops the properties, where AppCenter sends both
        /// to its service.
        /// </summary>
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            lock (Events) Events.Add(name);
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            lock (Errors) Errors.Add(exception);
        }
    }
}
