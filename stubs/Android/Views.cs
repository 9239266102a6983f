// Stand-in for Android (not the real Mono.Android): Android.Views (the view tree, inflater, window, menu).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.StandIn;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum SoftInput
    {
        StateHidden = 2,
        StateAlwaysVisible = 5,
    }

    public enum TextAlignment
    {
    }

    public class View : Java.Lang.Object
    {
        internal readonly Context context;
        internal int id;
        internal string elementName;
        internal ViewGroup parent;

        internal View(Context context) { this.context = context; }

        public event EventHandler Click;

        public virtual bool Enabled { get; set; } = true;

        public virtual bool Focusable { get; set; } = true;

        public virtual ViewStates Visibility { get; set; } = ViewStates.Visible;

        public Java.Lang.Object Tag { get; set; }

        public bool RequestFocus() => Focusable && Visibility == ViewStates.Visible;

        /// <summary>
        /// This body and SetPadding's are empty, so background and padding have no effect, unlike
        /// Android.
        /// </summary>
        public virtual void SetBackgroundColor(Color color) { }

        public virtual void SetPadding(int left, int top, int right, int bottom) { }

        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        internal virtual View FindViewTraversal(int id) => this.id == id ? this : null;

        internal virtual void PerformClick() => Click?.Invoke(this, EventArgs.Empty);

        public interface IOnClickListener
        {
            void OnClick(View v);
        }
    }

    public abstract class ViewGroup : View
    {
        internal readonly List<View> children = new List<View>();

        internal ViewGroup(Context context) : base(context) { }

        public void AddView(View child, int index)
        {
            if (child.parent != null)
                throw new InvalidOperationException("java.lang.IllegalStateException: The specified child already has a parent.");
            child.parent = this;
            children.Insert(index < 0 ? children.Count : index, child);
        }

        internal void AddView(View child) => AddView(child, -1);

        public void RemoveView(View view)
        {
            if (children.Remove(view)) view.parent = null;
        }

        internal override View FindViewTraversal(int id)
        {
            if (this.id == id) return this;
            foreach (var child in children)
            {
                var found = child.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Window : Java.Lang.Object
    {
        internal Window() { }

        /// <summary>
        /// The mode is ignored, while Android applies it to the window.
        /// </summary>
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;

        internal LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // root only decides attachment; unlike Android, no layout parameters are taken from it
            // when attachToRoot is false.
            var view = Layouts.Inflate(context, resource, root);
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }
    }

    public interface IMenu
    {
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public static class IMenuExtensions
    {
        /// <summary>
        /// groupId is dropped, so the item keeps no group as it would on Android.
        /// </summary>
        public static IMenuItem Add(this IMenu self, int groupId, int itemId, int order, string title)
            => ((Menu)self).Add(itemId, order, title);
    }
}
