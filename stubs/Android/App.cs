// Stand-in for Android (not the real Mono.Android): Android.App (activities, the application, dialogs) and Android.App.Backup.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        internal static readonly Application Instance = new Application();

        internal Application() { }

        /// <summary>The application context; valid before any activity exists.</summary>
        public static Context Context => Instance;
    }

    public class Activity : Context
    {
        internal View content;
        internal bool finished;
        internal Menu menu;
        internal bool menuCreated;
        Window window;

        public Activity() { }

        protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected virtual void OnCreate(Bundle savedInstanceState) { }

        /// <summary>
        /// OnCreate always gets a null bundle in this stub, whereas Android passes the saved state
        /// when it recreates an activity.
        /// </summary>
        internal void PerformCreate() => OnCreate(null);

        /// <summary>Default: closes the activity.</summary>
        public virtual void OnBackPressed() => Finish();

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void SetContentView(int layoutResID) => content = Layouts.Inflate(this, layoutResID, null);

        public virtual View FindViewById(int id) => content?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual void Finish() => Device.Finish(this);

        public virtual LayoutInflater LayoutInflater => new LayoutInflater(this);

        public void RunOnUiThread(Action action) => Device.RunOnUiThread(action);

        public virtual Window Window => window ??= new Window();
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly Context context;
        internal bool cancelable = true;

        internal Dialog(Context context) { this.context = context; }

        /// <summary>
        /// Here, a dialog built on a non-activity context falls back to the top activity. On
        /// Android, showing such a dialog throws a BadTokenException.
        /// </summary>
        internal Activity Owner => context as Activity ?? Device.Top;

        public void Show() => Device.ShowDialog(this);

        public event EventHandler DismissEvent;

        public void Dismiss() { if (Device.DismissDialog(this)) DismissEvent?.Invoke(this, EventArgs.Empty); }

        public void Cancel() => Dismiss();

        internal virtual string Title => "";
        internal virtual string Message => "";
        internal virtual View View => null;
        internal virtual IReadOnlyList<string> Buttons => Array.Empty<string>();
        internal virtual void Press(string button) { }
    }

    public class AlertDialog : Dialog
    {
        internal string title = "", message = "";
        internal View view;
        internal readonly List<(string text, EventHandler<DialogClickEventArgs> handler)> buttons =
            new List<(string, EventHandler<DialogClickEventArgs>)>();

        internal AlertDialog(Context context) : base(context) { }

        internal override string Title => title;
        internal override string Message => message;
        internal override View View => view;
        internal override IReadOnlyList<string> Buttons => buttons.ConvertAll(b => b.text);

        // As on Android: the handler runs, then the dialog closes.
        internal override void Press(string button)
        {
            var b = buttons.Find(x => x.text == button);
            b.handler?.Invoke(this, new DialogClickEventArgs());
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            View view;
            string positiveText, negativeText;
            EventHandler<DialogClickEventArgs> positive, negative;

            public Builder(Context context) { this.context = context; }

            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { positiveText = text; positive = handler; return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { negativeText = text; negative = handler; return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context) { title = title ?? "", message = message ?? "", view = view };
                if (positiveText != null) d.buttons.Add((positiveText, positive));
                if (negativeText != null) d.buttons.Add((negativeText, negative));
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        internal ProgressDialog(Context context) : base(context) { }

        public bool Indeterminate { get; set; }

        /// <summary>
        /// This stub ignores the style. On Android it switches between the spinner and the
        /// horizontal bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style) { }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var d = new ProgressDialog(context) { title = title ?? "", message = message ?? "", Indeterminate = indeterminate, cancelable = false };
            d.Show();
            return d;
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callBack;

        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            DatePicker = new DatePicker(context) { date = new DateTime(year, monthOfYear + 1, dayOfMonth) };
            buttons.Add(("OK", (s, e) => callBack?.Invoke(this, new DateSetEventArgs(DatePicker.date))));
            buttons.Add(("Cancel", null));
        }

        public DatePicker DatePicker { get; }

        public class DateSetEventArgs : EventArgs
        {
            internal DateSetEventArgs(DateTime date) { Date = date; }
            public DateTime Date { get; }
        }
    }
}

namespace Android.App.Backup
{
    public class SharedPreferencesBackupHelper : Java.Lang.Object
    {
        /// <summary>
        /// This stub ignores the context and the groups, whereas the Android helper backs up the
        /// named preference files.
        /// </summary>
        public SharedPreferencesBackupHelper(Context context, params string[] prefGroups) { }
    }
}
