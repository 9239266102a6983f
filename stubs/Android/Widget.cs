// Stand-in for Android (not the real Mono.Android): Android.Widget (widgets, adapters, toasts).
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.StandIn;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        int textChangedDepth;

        internal TextView(Context context) : base(context) { }

        /// <summary>Never null; setting it raises TextChanged, as on Android.</summary>
        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                if (TextChanged == null) return;
                // The depth guard turns a handler that keeps setting Text into an exception once
                // 65 raises are nested, where Android would overflow its stack.
                if (textChangedDepth > 64)
                    throw new InvalidOperationException("java.lang.StackOverflowError: TextChanged keeps setting Text");
                textChangedDepth++;
                try { TextChanged(this, new TextChangedEventArgs()); }
                finally { textChangedDepth--; }
            }
        }

        public string Hint { get; set; } = "";

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public void SetRawInputType(InputTypes type) { }
    }

    public class EditText : TextView
    {
        internal EditText(Context context) : base(context) { }

        public void SetSelection(int index)
        {
            // Only the range is checked; the cursor is not moved as it would be on Android.
            if (index < 0 || index > Text.Length)
                throw new ArgumentOutOfRangeException(nameof(index), "java.lang.IndexOutOfBoundsException: setSpan (" + index + " ... " + index + ") ends beyond length " + Text.Length);
        }
    }

    public class Button : TextView
    {
        internal Button(Context context) : base(context) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;

        internal CompoundButton(Context context) : base(context) { }

        /// <summary>Raises CheckedChange when the state changes.</summary>
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs());
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        // A tap toggles, then the click listeners run.
        internal override void PerformClick()
        {
            Checked = !Checked;
            base.PerformClick();
        }

        public class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs() { }
        }
    }

    public class CheckBox : CompoundButton
    {
        internal CheckBox(Context context) : base(context) { }
    }

    public class Switch : CompoundButton
    {
        internal Switch(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public void SetAdjustViewBounds(bool adjustViewBounds) { }
        internal Bitmap bitmap;

        public void SetImageBitmap(Bitmap bm) => bitmap = bm;
        /// <summary>
        /// The resource is not loaded; the image is just cleared, while Android shows the drawable.
        /// </summary>
        public void SetImageResource(int resId) => bitmap = null;
        public void SetScaleType(ScaleType scaleType) { }

        public sealed class ScaleType : Java.Lang.Object
        {
            ScaleType() { }
            public static ScaleType Center { get; } = new ScaleType();
        }
    }

    public class ImageButton : ImageView
    {
        internal ImageButton(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        internal LinearLayout(Context context) : base(context) { }
    }

    public class DatePicker : View
    {
        internal DateTime date = DateTime.Today;

        internal DatePicker(Context context) : base(context) { }

        /// <summary>Milliseconds since the epoch; earlier dates can't be picked.</summary>
        public long MinDate { get; set; }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter { }

    public interface ISpinnerAdapter : IAdapter { }

    public class ArrayAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly IList objects;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            Context = context;
            // textViewResourceId is ignored, and a null list becomes an empty one, where Android
            // keeps the null list.
            this.objects = objects ?? new ArrayList();
        }

        public Context Context { get; }

        public virtual int Count => objects.Count;

        public virtual Java.Lang.Object GetItem(int position) => Boxed.Wrap(objects[position]);

        /// <summary>A text row showing the item's ToString().</summary>
        public virtual View GetView(int position, View convertView, ViewGroup parent)
        {
            // Rows are plain TextViews, not inflated from the resource given to the constructor as
            // on Android.
            var row = convertView as TextView ?? new TextView(Context);
            row.Text = GetItem(position)?.ToString() ?? "null";
            return row;
        }

        public void SetDropDownViewResource(int resource) { }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, objects as IList ?? new List<T>(objects)) { }
    }

    public abstract class AdapterView : ViewGroup
    {
        internal int selected = -1;

        internal AdapterView(Context context) : base(context) { }

        internal abstract IAdapter RawAdapter { get; }

        public Java.Lang.Object GetItemAtPosition(int position)
            => RawAdapter == null || position < 0 || position >= RawAdapter.Count ? null : RawAdapter.GetItem(position);

        public Java.Lang.Object SelectedItem => GetItemAtPosition(selected);

        public int SelectedItemPosition => selected;

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        internal void PerformItemClick(int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(position));

        internal void FireItemSelected(int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(position));

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }
    }

    public class ListView : AdapterView
    {
        IListAdapter adapter;

        /// <summary>The rows built at the last layout, as Android keeps them as the list's children.</summary>
        internal readonly List<View> rows = new List<View>();

        internal ListView(Context context) : base(context) { }

        public IListAdapter Adapter { get => adapter; set => adapter = value; }

        public int DividerHeight { get; set; }

        internal override IAdapter RawAdapter => adapter;
    }

    /// <summary>
    /// As on Android, ItemSelected is not raised by Adapter/SetSelection themselves but by the next
    /// layout of the shown spinner, once per change of the selection.
    /// </summary>
    public class Spinner : AdapterView
    {
        ISpinnerAdapter adapter;
        internal int notified = -1;

        internal Spinner(Context context) : base(context) { }

        public ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                selected = value != null && value.Count > 0 ? 0 : -1;
                notified = -1;
            }
        }

        public void SetSelection(int position) => selected = position;

        internal override IAdapter RawAdapter => adapter;

        internal void Layout()
        {
            if (selected == notified) return;
            notified = selected;
            if (selected < 0) return;
            if (adapter == null || selected >= adapter.Count)
                throw new ArgumentOutOfRangeException("position", "java.lang.IndexOutOfBoundsException: Spinner " + Layouts.IdName(this) + ": index " + selected + ", size " + (adapter?.Count ?? 0));
            FireItemSelected(selected);
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// context and duration are ignored; Show only records the text as a device event.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show() => Device.Event("TOAST: " + text);
    }
}
