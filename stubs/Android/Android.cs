// Stand-in for the Android host (Xamarin.Android): the activity, views, layout inflation, dialogs,
// bundles and intents, with only the members the game calls. AndroidHost does Android's part.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;

namespace Java.Lang
{
    public class Object { }
}

namespace Android.Runtime
{
    public class RegisterAttribute : Attribute { }
}

namespace Android.Util
{
    public static class Log { }
}

namespace Android.Widget
{
    public class Toast { }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Content
{
    public class Context : Java.Lang.Object { }

    public class Intent { }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Keyboard = 0x10, KeyboardHidden = 0x20, Orientation = 0x80, ScreenSize = 0x400 }

    public enum ScreenOrientation { Landscape = 0 }

    public enum LaunchMode { SingleInstance = 3 }
}

namespace Android.Views
{
    [Flags]
    public enum SystemUiFlags { LowProfile = 0x1, HideNavigation = 0x2, Fullscreen = 0x4, Immersive = 0x800 }

    [Flags]
    public enum StatusBarVisibility { Visible = 0 }

    public class View : Java.Lang.Object
    {
        public View(Android.Content.Context context) { }

        public StatusBarVisibility SystemUiVisibility { get; set; }
        public int Width { get; protected set; }
        public int Height { get; protected set; }
    }

    public class Window
    {
        public View DecorView { get; } = new View(null);
    }
}

namespace Android.App
{
    using Android.Content;
    using Android.OS;
    using Android.Views;

    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool AlwaysRetainTaskState { get; set; }
        public Android.Content.PM.ConfigChanges ConfigurationChanges { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Android.Content.PM.LaunchMode LaunchMode { get; set; }
    }

    public class Activity : Context
    {
        private readonly Dictionary<int, View> _views = new Dictionary<int, View>();
        internal AndroidHost Host;

        public Window Window { get; } = new Window();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStop() { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        internal void Create(Bundle bundle) => OnCreate(bundle);
        internal void Stop() => OnStop();
        /// <summary>
        /// Always passes a new empty Intent, whereas Android passes the Intent that the finished
        /// activity returned, which may be null.
        /// </summary>
        internal void ActivityResult(int requestCode, Result resultCode) => OnActivityResult(requestCode, resultCode, new Intent());

        /// <summary>Inflates Resources/layout/NAME.axml, NAME being the Resource.Layout field with that id.</summary>
        public void SetContentView(int layoutResId)
        {
            // Android inflates compiled layout resources. This stub instead finds the Resource
            // class by reflection and loads the .axml file beside the program. It creates each
            // element as the type named by the element, passing the activity to its constructor,
            // and keeps only elements with an android:id for FindViewById.
            var resource = GetType().Assembly.GetTypes().First(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            string Name(string kind, int id) => resource.GetNestedType(kind).GetFields().First(f => (int)f.GetValue(null) == id).Name;
            int Id(string name) => (int)resource.GetNestedType("Id").GetField(name).GetValue(null);

            var file = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", Name("Layout", layoutResId) + ".axml");
            XNamespace android = "http://schemas.android.com/apk/res/android";
            foreach (var element in XDocument.Load(file).Root.DescendantsAndSelf())
            {
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(element.Name.LocalName)).First(t => t != null);
                var view = (View)Activator.CreateInstance(type, this);
                var id = (string)element.Attribute(android + "id");
                if (id != null)
                {
                    _views[Id(id.Substring(id.IndexOf('/') + 1))] = view;
                }
            }
        }

        internal IEnumerable<View> Views => _views.Values;

        public View FindViewById(int id) => _views.TryGetValue(id, out var view) ? view : null;

        /// <summary>Runs at once on the host's thread, else at the host's next frame.</summary>
        public void RunOnUiThread(Action action) => Host.Post(action);
    }

    public class DialogClickEventArgs : EventArgs { }

    public class AlertDialog
    {
        internal readonly List<(string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new List<(string, EventHandler<DialogClickEventArgs>)>();

        public string Title { get; internal set; }
        public string Message { get; internal set; }
        public IEnumerable<string> ButtonTexts => Buttons.Select(b => b.Text);

        public class Builder
        {
            private readonly Activity _activity;
            private readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context) { _activity = (Activity)context; }

            public Builder SetTitle(string title) { _dialog.Title = title; return this; }
            public Builder SetMessage(string message) { _dialog.Message = message; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Add(text, handler);

            private Builder Add(string text, EventHandler<DialogClickEventArgs> handler)
            {
                // Android keeps one button of each kind, and a second call to the same setter
                // replaces the first. Here every call appends, so buttons stay in call order and
                // duplicates are kept.
                _dialog.Buttons.Add((text, handler));
                return this;
            }

            /// <summary>The host shows the dialog until the user presses one of its buttons.</summary>
            public AlertDialog Show()
            {
                _activity.Host.Dialogs.Add(_dialog);
                return _dialog;
            }
        }
    }
}

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(Android.App.Activity activity, Android.OS.Bundle bundle) => CurrentActivity = activity;
    }
}
