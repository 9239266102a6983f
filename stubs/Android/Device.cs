// Stand-in for Android (not the real Mono.Android): the phone itself: back stack, dialogs, toasts, input lines and the screen on the console.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    public static class Device
    {
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(120);
        static readonly object gate = new object();
        static readonly List<Activity> backStack = new List<Activity>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> events = new List<string>();
        static readonly List<(string file, MemoryStream data)> printed = new List<(string, MemoryStream)>();
        static volatile bool ended;
        static string endReason;
        static volatile bool networkOn = true;
        static UiLoop loop;

        /// <summary>Thrown by System.exit / killProcess: the app's process is gone.</summary>
        sealed class ProcessEnded : Exception
        {
            public ProcessEnded(string how) : base("the app's process ended (" + how + ")") { }
        }

        internal static Assembly AppAssembly { get; private set; }

        internal static bool NetworkOn => networkOn;

        /// <summary>ERPCONNECT_DATA, or $HOME/.erpconnect; created.</summary>
        public static string DataFolder
        {
            get
            {
                string folder = System.Environment.GetEnvironmentVariable("ERPCONNECT_DATA");
                if (string.IsNullOrEmpty(folder))
                {
                    string home = System.Environment.GetEnvironmentVariable("HOME");
                    if (string.IsNullOrEmpty(home)) home = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                    folder = Path.Combine(home, ".erpconnect");
                }
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        public static Activity Top
        {
            get { lock (gate) return backStack.Count > 0 ? backStack[backStack.Count - 1] : null; }
        }

        public static bool Ended => ended;

        /// <summary>Fresh device state; starts the launcher activity and runs until idle.</summary>
        public static void Start(Type launcher)
        {
            lock (gate)
            {
                loop ??= new UiLoop(LayoutPass, Crash);
                loop.NewSession();
                backStack.Clear();
                dialogs.Clear();
                events.Clear();
                printed.Clear();
                ended = false;
                endReason = null;
                networkOn = true;
                AppAssembly = launcher.Assembly;
            }
            // The phone's documents folder, where the app keeps its local database.
            Directory.CreateDirectory(Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile), "Documents"));
            loop.Post(_ => Launch(launcher), null);
            Settle();
        }

        /// <summary>One input line; runs until idle and returns the screen.</summary>
        public static string Input(string line)
        {
            lock (gate)
            {
                events.Clear();
                printed.Clear();
            }
            if (loop == null) return "DEVICE: not started";
            if (ended) return "DEVICE: the app has ended\n" + Screen();
            Action action = Parse((line ?? "").Trim(), out string problem);
            if (action == null) return "DEVICE: " + problem + "\n" + Screen();
            loop.Post(_ => action(), null);
            Settle();
            return Screen();
        }

        public static string Screen()
        {
            if (loop == null) return "(device not started)";
            try { return loop.Invoke(Render, TimeSpan.FromSeconds(10)); }
            catch (TimeoutException) { return Render(); }
        }

        /// <summary>The console: start, print the screen, then one screen per input line until quit or the end.</summary>
        public static void Run(Type launcher, TextReader input, TextWriter output)
        {
            Start(launcher);
            output.WriteLine(Screen());
            string line;
            while (!Ended && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                output.WriteLine("> " + line);
                output.WriteLine(Input(line));
                output.Flush();
            }
        }

        static void Settle()
        {
            if (!loop.WaitIdle(Timeout)) Event("DEVICE: still busy after " + Timeout.TotalSeconds + " s");
            lock (gate)
                if (!ended && backStack.Count == 0)
                {
                    // The session ends once the back stack is empty, and later input gets only the
                    // ended message. On a phone, the app could be launched again.
                    ended = true;
                    endReason = "no activity left";
                }
        }

        // ---- called by the Android types ----

        internal static void StartActivity(Intent intent)
        {
            if (intent.ActivityType == null) throw new InvalidOperationException("android.content.ActivityNotFoundException: no activity in the intent");
            loop.Post(_ => Launch(intent.ActivityType), null);
        }

        static void Launch(Type type)
        {
            if (ended) return;
            Activity activity;
            try { activity = (Activity)Activator.CreateInstance(type, true); }
            catch (TargetInvocationException e) { throw e.InnerException ?? e; }
            lock (gate) backStack.Add(activity);
            activity.PerformCreate();
        }

        internal static void Finish(Activity activity)
        {
            lock (gate) backStack.Remove(activity);
            // As on Android: it is destroyed, with its dialogs, once the event that finished it returns.
            loop.Post(_ => { lock (gate) { activity.finished = true; dialogs.RemoveAll(d => d.Owner == activity); } }, null);
        }

        internal static void RunOnUiThread(Action action)
        {
            if (loop != null && loop.IsUiThread) action();
            else loop?.Post(_ => action(), null);
        }

        internal static void ShowDialog(Dialog dialog)
        {
            var owner = dialog.Owner;
            if (owner == null || owner.finished)
                throw new InvalidOperationException("android.view.WindowManager$BadTokenException: Unable to add window -- is your activity running?");
            lock (gate)
                if (!dialogs.Contains(dialog)) dialogs.Add(dialog);
        }

        internal static bool DismissDialog(Dialog dialog)
        {
            lock (gate) return dialogs.Remove(dialog);
        }

        internal static void Event(string text)
        {
            lock (gate)
                if (!ended) events.Add(text.Replace("\r", "").Replace("\n", "\\n"));
        }

        /// <summary>Appends what a printer printed to its file in the data folder.</summary>
        internal static void Print(string file, byte[] bytes)
        {
            lock (gate)
            {
                // Printed bytes are appended to the file, so it grows across sessions, and a copy
                // is kept for the current input's screen. No paper, paging or printer errors are
                // imitated.
                using (var f = new FileStream(Path.Combine(DataFolder, file), FileMode.Append))
                    f.Write(bytes, 0, bytes.Length);
                int at = printed.FindIndex(p => p.file == file);
                if (at < 0) { printed.Add((file, new MemoryStream())); at = printed.Count - 1; }
                printed[at].data.Write(bytes, 0, bytes.Length);
            }
        }

        internal static void EndProcess(string how)
        {
            lock (gate)
            {
                if (!ended) endReason = how;
                ended = true;
                backStack.Clear();
                dialogs.Clear();
            }
            throw new ProcessEnded(how);
        }

        static void Crash(Exception e)
        {
            while ((e is TargetInvocationException || e is AggregateException) && e.InnerException != null) e = e.InnerException;
            if (e is ProcessEnded) return;
            string at = "";
            var frame = new System.Diagnostics.StackTrace(e).GetFrames()
                .Select(f => f.GetMethod()).FirstOrDefault(m => m?.DeclaringType != null && m.DeclaringType.Assembly == AppAssembly);
            if (frame != null) at = " (at " + frame.DeclaringType.FullName + "." + frame.Name + ")";
            Event("CRASH: " + e.GetType().FullName + ": " + e.Message + at);
        }

        // ---- layout: after the queue drains (menus, spinners' selection events) ----

        static void LayoutPass()
        {
            if (ended) return;
            var top = Top;
            if (top == null) return;
            if (!top.menuCreated)
            {
                top.menuCreated = true;
                var menu = new Menu();
                if (top.OnCreateOptionsMenu(menu)) top.menu = menu;
            }
            foreach (var root in Roots(top))
                foreach (var spinner in Shown(root).OfType<Spinner>())
                    spinner.Layout();
        }

        static List<Dialog> DialogsOf(Activity top)
        {
            lock (gate) return dialogs.Where(d => d.Owner == top).ToList();
        }

        /// <summary>Shown view trees, topmost first: the dialogs' views, then the content.</summary>
        static IEnumerable<View> Roots(Activity top)
        {
            var list = DialogsOf(top).Select(d => d.View).Where(v => v != null).Reverse().ToList();
            if (top.content != null) list.Add(top.content);
            return list;
        }

        static IEnumerable<View> Shown(View view)
        {
            if (view.Visibility != ViewStates.Visible) yield break;
            yield return view;
            if (view is ViewGroup g && !(view is AdapterView))
                foreach (var child in g.children.ToList())
                    foreach (var v in Shown(child)) yield return v;
        }

        // ---- input ----

        static Action Parse(string line, out string problem)
        {
            problem = null;
            string[] words = line.Split(' ', 3, StringSplitOptions.None);
            string verb = words[0].ToLowerInvariant();
            string arg1 = words.Length > 1 ? words[1] : null;
            string rest = words.Length > 2 ? words[2] : "";
            switch (verb)
            {
                case "type" when arg1 != null:
                    return () => WithView(arg1, v =>
                    {
                        if (v is EditText e) e.Text = rest;
                        else Event("DEVICE: " + arg1 + " is not a text field");
                    });
                case "tap" when arg1 != null:
                    return () => WithView(arg1, v =>
                    {
                        if (v is AdapterView || v is TabLayout) Event("DEVICE: use pick " + arg1 + " N");
                        else v.PerformClick();
                    });
                case "check" when arg1 != null:
                    return () => WithView(arg1, v =>
                    {
                        if (v is CompoundButton) v.PerformClick();
                        else Event("DEVICE: " + arg1 + " is not a check box or switch");
                    });
                case "pick" when arg1 != null && int.TryParse(rest.Trim(), out int n):
                    return () => WithView(arg1, v => Pick(arg1, v, n));
                case "dialog" when arg1 != null:
                    string button = line.Substring(line.IndexOf(' ') + 1).Trim();
                    return () => PressDialogButton(button);
                case "menu" when arg1 != null:
                    string which = line.Substring(line.IndexOf(' ') + 1).Trim();
                    return () => SelectMenu(which);
                case "date" when arg1 != null && DateTime.TryParseExact(rest.Trim(), "dd-MM-yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date):
                    return () => PickDate(arg1, date);
                case "back" when arg1 == null:
                    return Back;
                case "network" when arg1 == "on" || arg1 == "off":
                    return () => networkOn = arg1 == "on";
                case "quit" when arg1 == null:
                    return () =>
                    {
                        lock (gate) { ended = true; endReason = "quit"; backStack.Clear(); dialogs.Clear(); }
                    };
            }
            problem = "unknown input '" + line + "' (type ID TEXT, tap ID, pick ID N, check ID, dialog BUTTON, menu N, date ID dd-MM-yyyy, back, network on|off, quit)";
            return null;
        }

        /// <summary>Finds a shown view by id name (an open dialog's view first) and acts on it.</summary>
        static void WithView(string name, Action<View> act)
        {
            var top = Top;
            if (top == null) { Event("DEVICE: no activity on the screen"); return; }
            int id = Layouts.IdOf(name);
            if (id == 0) { Event("DEVICE: no id named " + name); return; }
            // then the rows of the shown lists, topmost first, as Android holds them as the list's children
            var rows = Roots(top).SelectMany(Shown).OfType<ListView>().SelectMany(l => l.rows).ToList();
            foreach (var root in Roots(top).Concat(rows))
            {
                var v = root.FindViewById(id);
                if (v == null) continue;
                for (var p = v; p != null; p = p.parent)
                    if (p.Visibility != ViewStates.Visible)
                    {
                        string state = p.Visibility == ViewStates.Gone ? "gone" : "invisible";
                        Event("DEVICE: " + name + (p == v ? " is " + state : " is inside " + (Layouts.IdName(p) ?? p.elementName) + ", which is " + state) + "; it can't be used");
                        return;
                    }
                // A disabled view logs a message and is not acted on. Android drops the touch
                // without any message.
                if (!v.Enabled) { Event("DEVICE: " + name + " is disabled"); return; }
                act(v);
                return;
            }
            Event("DEVICE: " + name + " is not on the screen");
        }

        static void Pick(string name, View v, int n)
        {
            switch (v)
            {
                case Spinner s:
                    int count = s.Adapter?.Count ?? 0;
                    if (n < 0 || n >= count) Event("DEVICE: " + name + " has " + count + " items");
                    else s.SetSelection(n);
                    break;
                case ListView l:
                    int rows = l.Adapter?.Count ?? 0;
                    if (n < 0 || n >= rows) Event("DEVICE: " + name + " has " + rows + " rows");
                    else l.PerformItemClick(n);
                    break;
                case TabLayout t:
                    if (n < 0 || n >= t.TabCount) Event("DEVICE: " + name + " has " + t.TabCount + " tabs");
                    else t.Select(n);
                    break;
                default:
                    Event("DEVICE: " + name + " has nothing to pick");
                    break;
            }
        }

        static Dialog TopDialog()
        {
            var top = Top;
            return top == null ? null : DialogsOf(top).LastOrDefault();
        }

        static void PressDialogButton(string text)
        {
            var d = TopDialog();
            if (d == null) { Event("DEVICE: no dialog is open"); return; }
            string button = d.Buttons.FirstOrDefault(b => string.Equals(b, text, StringComparison.OrdinalIgnoreCase));
            if (button == null) { Event("DEVICE: the dialog has no button " + text); return; }
            d.Press(button);
        }

        static void SelectMenu(string which)
        {
            var top = Top;
            var items = top?.menu?.items;
            if (items == null || items.Count == 0) { Event("DEVICE: this screen has no menu"); return; }
            MenuItem item = int.TryParse(which, out int n) && n >= 0 && n < items.Count ? items[n] : null;
            if (item == null) { Event("DEVICE: the menu has no item " + which); return; }
            top.OnOptionsItemSelected(item);
        }

        static void PickDate(string name, DateTime date)
        {
            if (!(TopDialog() is DatePickerDialog))
                WithView(name, v => v.PerformClick());
            if (!(TopDialog() is DatePickerDialog picker))
            {
                Event("DEVICE: no date picker opened");
                return;
            }
            long min = picker.DatePicker.MinDate;
            if (min > 0)
            {
                var minDate = DateTimeOffset.FromUnixTimeMilliseconds(min).LocalDateTime.Date;
                if (date < minDate) date = minDate;
            }
            picker.DatePicker.date = date;
            picker.Press("OK");
        }

        static void Back()
        {
            var top = Top;
            if (top == null) return;
            var d = TopDialog();
            if (d != null)
            {
                // A dialog that can't be cancelled logs a message here, whereas Android ignores
                // the back press silently.
                if (d.cancelable) d.Cancel();
                else Event("DEVICE: the dialog can't be cancelled");
                return;
            }
            top.OnBackPressed();
        }

        // ---- the screen ----

        static string Render()
        {
            var sb = new StringBuilder();
            var top = Top;
            if (ended) sb.AppendLine("(app ended: " + endReason + ")");
            else if (top == null) sb.AppendLine("(no activity)");
            else
            {
                sb.AppendLine("[" + top.GetType().Name + "]");
                if (top.content != null) RenderTree(sb, top.content, "");
                if (top.menu != null && top.menu.items.Count > 0)
                    sb.AppendLine("MENU: " + string.Join("  ", top.menu.items.Select((m, i) => "[" + i + "] " + m.Title)));
                foreach (var d in DialogsOf(top))
                {
                    string buttons = string.Concat(d.Buttons.Select(b => " [" + b + "]"));
                    if (d is DatePickerDialog dp)
                        sb.AppendLine("DATE PICKER " + dp.DatePicker.date.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture) + buttons);
                    else
                        sb.AppendLine((d is ProgressDialog ? "PROGRESS " : "DIALOG ") + Quote(d.Title) + (d.Message.Length > 0 ? ": " + d.Message.Replace("\n", "\\n") : "") + buttons);
                    if (d.View != null) RenderTree(sb, d.View, "  ");
                }
            }
            if (!networkOn && !ended) sb.AppendLine("NETWORK: off");
            lock (gate)
            {
                foreach (var e in events) sb.AppendLine(e);
                foreach (var (file, data) in printed)
                {
                    sb.AppendLine("PRINTED to " + file + ":");
                    foreach (var l in Printable(data.ToArray()).Split('\n'))
                        if (l.Trim().Length > 0) sb.AppendLine("  | " + l.TrimEnd());
                }
            }
            return sb.ToString().TrimEnd('\n');
        }

        static string Printable(byte[] bytes)
        {
            var text = Encoding.UTF8.GetString(bytes);
            var sb = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                // The screen drops ESC and the next two characters, so the size commands
                // printAsync sends don't appear. The file in the data folder keeps them, and a
                // real printer would act on them.
                if (c == 0x1B && i + 2 < text.Length) { i += 2; continue; }   // ESC x n: a printer command
                if (c == '\n' || c >= ' ') sb.Append(c);
            }
            return sb.ToString();
        }

        static void RenderTree(StringBuilder sb, View view, string indent)
        {
            if (view.Visibility != ViewStates.Visible) return;
            string name = Layouts.IdName(view);
            if (name != null)
            {
                sb.Append(indent).Append(name).Append(' ').Append(TypeName(view));
                string state = Describe(view, indent);
                if (state.Length > 0) sb.Append(' ').Append(state);
                if (!view.Enabled) sb.Append(" (disabled)");
                sb.AppendLine();
                if (view is ListView lv) RenderRows(sb, lv, indent + "  ");
            }
            if (view is ViewGroup g && !(view is AdapterView))
                foreach (var child in g.children.ToList()) RenderTree(sb, child, indent);
        }

        static string TypeName(View v) => v.elementName ?? v.GetType().Name;

        static string Describe(View view, string indent)
        {
            switch (view)
            {
                case CompoundButton cb:
                    return "[" + (cb.Checked ? "x" : " ") + "] " + Quote(cb.Text);
                case TextView tv:
                    return Quote(tv.Text) + (tv.Text.Length == 0 && tv.Hint.Length > 0 ? " (hint " + Quote(tv.Hint) + ")" : "");
                case Spinner s:
                    int count = s.Adapter?.Count ?? 0;
                    if (count == 0) return "(no items)";
                    var items = Enumerable.Range(0, count).Select(i => Quote(s.GetItemAtPosition(i)?.ToString()));
                    return "[" + s.SelectedItemPosition + "] " + Quote(s.SelectedItem?.ToString()) + " of " + string.Join(" | ", items);
                case ListView l:
                    return (l.Adapter?.Count ?? 0) + " rows";
                case ImageView iv:
                    return iv.bitmap?.ToString() ?? "";
                case TabLayout t:
                    return t.TabCount == 0 ? "(no tabs)" : "[" + t.SelectedTabPosition + "] " + string.Join(" | ", t.tabs.Select(x => Quote(x.Text)));
                case ViewPager p:
                    return "page " + (p.CurrentItem + 1) + " of " + (p.Adapter?.Count ?? 0);
                default:
                    return "";
            }
        }

        static void RenderRows(StringBuilder sb, ListView list, string indent)
        {
            var adapter = list.Adapter;
            int count = adapter?.Count ?? 0;
            list.rows.Clear();
            // Only the first 200 rows are drawn and kept in rows, so only those can be reached by
            // id. A real list scrolls to every row.
            for (int i = 0; i < count && i < 200; i++)
            {
                string row;
                try { var view = adapter.GetView(i, null, list); if (view != null) list.rows.Add(view); row = RowText(view); }
                catch (Exception e) { row = "CRASH in GetView: " + e.GetType().FullName + ": " + e.Message; }
                sb.Append(indent).Append('[').Append(i).Append("] ").AppendLine(row);
            }
            if (count > 200) sb.Append(indent).AppendLine("... " + (count - 200) + " more rows");
        }

        static string RowText(View row)
        {
            if (row == null) return "(null row)";
            var parts = new List<string>();
            foreach (var v in Shown(row))
            {
                string name = Layouts.IdName(v);
                string prefix = name != null ? name + "=" : "";
                if (v is CompoundButton cb) parts.Add(prefix + "[" + (cb.Checked ? "x" : " ") + "]");
                else if (v is ImageView iv && iv.bitmap != null) parts.Add(prefix + iv.bitmap);
                else if (v is TextView tv && tv.Text.Length > 0) parts.Add(prefix + Quote(tv.Text));
            }
            return string.Join(" ", parts);
        }

        static string Quote(string s) => "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
    }
}
