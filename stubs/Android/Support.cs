// Stand-in for Android (not the real Mono.Android): the Android support libraries (design, v4, v7) as the app uses them.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.StandIn;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class TabLayout : ViewGroup
    {
        internal readonly List<Tab> tabs = new List<Tab>();
        int selected = -1;

        internal TabLayout(Context context) : base(context) { }

        public int TabCount => tabs.Count;

        public int SelectedTabPosition => selected;

        public event EventHandler<TabSelectedEventArgs> TabSelected;

        public Tab NewTab() => new Tab();

        /// <summary>The first tab added to an empty layout is selected (TabSelected is raised).</summary>
        public void AddTab(Tab tab)
        {
            tabs.Add(tab);
            if (tabs.Count == 1) Select(0);
        }

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void RemoveAllTabs()
        {
            tabs.Clear();
            selected = -1;
        }

        internal void Select(int index)
        {
            if (index == selected) return;
            selected = index;
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tabs[index]));
        }

        public sealed class Tab : Java.Lang.Object
        {
            internal Tab() { }

            public string Text { get; private set; }

            public Tab SetText(string text) { Text = text; return this; }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            internal TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }
    }

    public class FloatingActionButton : ImageButton
    {
        internal FloatingActionButton(Context context) : base(context) { }
    }

    public sealed class Snackbar : Java.Lang.Object
    {
        public const int LengthLong = 0;

        readonly string text;
        string action;

        Snackbar(string text) { this.text = text; }

        /// <summary>
        /// view and duration are ignored; Android uses the view to find a parent to show the bar
        /// in.
        /// </summary>
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);

        /// <summary>
        /// The listener is dropped, so tapping the action can never reach its OnClick as it would
        /// on Android; only the action's text is kept for Show.
        /// </summary>
        public Snackbar SetAction(string text, View.IOnClickListener listener) { action = text; return this; }

        public void Show() => Device.Event("SNACKBAR: " + text + (action != null ? " [" + action + "]" : ""));
    }
}

namespace Android.Support.V4.Content
{
    public class ContextCompat : Java.Lang.Object
    {
        protected ContextCompat() { }

        public static Permission CheckSelfPermission(Context context, string permission) => context.CheckSelfPermission(permission);
    }
}

namespace Android.Support.V4.App
{
    public class ActivityCompat : Android.Support.V4.Content.ContextCompat
    {
        protected ActivityCompat() { }

        /// <summary>Every permission is already granted; nothing to ask.</summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) { }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        protected PagerAdapter() { }

        public abstract int Count { get; }

        public virtual Java.Lang.Object InstantiateItem(Android.Views.View container, int position)
            => throw new NotSupportedException("java.lang.UnsupportedOperationException: Required method instantiateItem was not overridden");

        public virtual void DestroyItem(Android.Views.View container, int position, Java.Lang.Object @object)
            => throw new NotSupportedException("java.lang.UnsupportedOperationException: Required method destroyItem was not overridden");

        public abstract bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object);
    }

    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;

        internal ViewPager(Context context) : base(context) { }

        /// <summary>Setting an adapter shows its current page.</summary>
        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                CurrentItem = 0;
                // Only page 0 is instantiated; Android also builds the neighbouring page and calls
                // the adapter's other update methods.
                if (value != null && value.Count > 0) value.InstantiateItem(this, 0);
            }
        }

        /// <summary>
        /// Setting CurrentItem neither checks the range nor instantiates a page, unlike Android's
        /// ViewPager.
        /// </summary>
        public int CurrentItem { get; set; }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Activity
    {
        public AppCompatActivity() { }

        protected AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
