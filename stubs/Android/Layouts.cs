// Stand-in for Android (not the real Mono.Android): builds view trees from the app's Resources/layout/*.axml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    internal static class Layouts
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        static readonly Dictionary<string, Func<Context, View>> widgets = new Dictionary<string, Func<Context, View>>
        {
            ["View"] = c => new View(c),
            ["TextView"] = c => new TextView(c),
            ["EditText"] = c => new EditText(c),
            ["Button"] = c => new Button(c),
            ["CheckBox"] = c => new CheckBox(c),
            ["Switch"] = c => new Switch(c),
            ["ImageView"] = c => new ImageView(c),
            ["ImageButton"] = c => new ImageButton(c),
            ["LinearLayout"] = c => new LinearLayout(c),
            ["ListView"] = c => new ListView(c),
            ["Spinner"] = c => new Spinner(c),
            ["TabLayout"] = c => new TabLayout(c),
            ["ViewPager"] = c => new ViewPager(c),
            ["FloatingActionButton"] = c => new FloatingActionButton(c),
        };

        /// <summary>A container the app never names (ScrollView, RelativeLayout, ...).</summary>
        sealed class Container : ViewGroup
        {
            internal Container(Context context) : base(context) { }
        }

        sealed class Resources
        {
            public Dictionary<int, string> layouts, idNames;
            public Dictionary<string, int> ids;
        }

        static Resources resources;
        static Assembly resourcesOf;
        static readonly Dictionary<string, int> extraIds = new Dictionary<string, int>();

        /// <summary>The app's generated Resource class (Layout, Id): in the launcher's assembly or one it references.</summary>
        static Resources App
        {
            get
            {
                var launcher = Device.AppAssembly;
                lock (extraIds)
                {
                    if (resources != null && resourcesOf == launcher) return resources;
                    var candidates = new List<Assembly>();
                    if (launcher != null)
                    {
                        candidates.Add(launcher);
                        foreach (var name in launcher.GetReferencedAssemblies())
                            try { candidates.Add(Assembly.Load(name)); } catch (Exception) { }
                    }
                    Type resource = null;
                    foreach (var a in candidates)
                    {
                        try { resource = a.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.Namespace != "Android" && t.GetNestedType("Layout") != null); }
                        catch (ReflectionTypeLoadException) { }
                        if (resource != null) break;
                    }
                    Dictionary<string, int> Fields(string nested) =>
                        resource?.GetNestedType(nested)?.GetFields(BindingFlags.Public | BindingFlags.Static)
                            .Where(f => f.FieldType == typeof(int))
                            .ToDictionary(f => f.Name, f => (int)f.GetValue(null)) ?? new Dictionary<string, int>();
                    var layouts = Fields("Layout");
                    var ids = Fields("Id");
                    resourcesOf = launcher;
                    return resources = new Resources
                    {
                        layouts = layouts.GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key),
                        ids = ids,
                        idNames = ids.GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key),
                    };
                }
            }
        }

        internal static string IdName(View view)
        {
            if (view.id == 0) return null;
            if (App.idNames.TryGetValue(view.id, out var name)) return name;
            lock (extraIds) foreach (var p in extraIds) if (p.Value == view.id) return p.Key;
            return "#" + view.id.ToString("x");
        }

        internal static int IdOf(string name)
        {
            if (App.ids.TryGetValue(name, out int id)) return id;
            lock (extraIds) return extraIds.TryGetValue(name, out id) ? id : 0;
        }

        internal static View Inflate(Context context, int layoutId, ViewGroup parent)
        {
            var res = App;
            if (!res.layouts.TryGetValue(layoutId, out var name))
                throw new InvalidOperationException("android.content.res.Resources$NotFoundException: Resource ID #0x" + layoutId.ToString("x") + " is not a layout of the app");
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", "layout");
            string path = Path.Combine(folder, name + ".axml");
            if (!File.Exists(path) && Directory.Exists(folder))
                path = Directory.GetFiles(folder).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) ?? path;
            if (!File.Exists(path))
                throw new FileNotFoundException("android.content.res.Resources$NotFoundException: layout/" + name + " (" + path + ")");
            return Build(context, res, XDocument.Load(path).Root);
        }

        static View Build(Context context, Resources res, XElement e)
        {
            string element = e.Name.LocalName;
            if (element == "include")
            {
                string layout = ((string)e.Attribute("layout") ?? "").Replace("@layout/", "");
                int layoutId = res.layouts.FirstOrDefault(p => p.Value == layout).Key;
                return Inflate(context, layoutId, null);
            }
            string simple = element.Substring(element.LastIndexOf('.') + 1);
            View view = widgets.TryGetValue(simple, out var make) ? make(context)
                : e.HasElements ? new Container(context) : new View(context);
            view.elementName = simple;

            string id = (string)e.Attribute(android + "id");
            if (id != null)
            {
                string idName = id.Substring(id.IndexOf('/') + 1);
                if (!res.ids.TryGetValue(idName, out view.id))
                    lock (extraIds)
                        if (!extraIds.TryGetValue(idName, out view.id))
                            extraIds[idName] = view.id = -(extraIds.Count + 1);
            }
            switch ((string)e.Attribute(android + "visibility"))
            {
                case "gone": view.Visibility = ViewStates.Gone; break;
                case "invisible": view.Visibility = ViewStates.Invisible; break;
            }
            if ((string)e.Attribute(android + "enabled") == "false") view.Enabled = false;
            if (view is TextView tv)
            {
                tv.Text = (string)e.Attribute(android + "text") ?? "";
                tv.Hint = (string)e.Attribute(android + "hint") ?? "";
            }
            if (view is CompoundButton cb && (string)e.Attribute(android + "checked") == "true") cb.Checked = true;
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                    group.AddView(Build(context, res, child));
            return view;
        }
    }
}
