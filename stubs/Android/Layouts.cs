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
            ["TextView"] = c => new TextView(c),
            ["EditText"] = c => new EditText(c),
            ["Button"] = c => new Button(c),
            ["CheckBox"] = c => new CheckBox(c),
            ["Switch"] = c => new Switch(c),
            ["ImageButton"] = c => new ImageButton(c),
            ["LinearLayout"] = c => new LinearLayout(c),
            ["ListView"] = c => new ListView(c),
            ["Spinner"] = c => new Spinner(c),
            ["TabLayout"] = c => new TabLayout(c),
            ["ViewPager"] = c => new ViewPager(c),
            ["FloatingActionButton"] = c => new FloatingActionButton(c),
        };

        sealed class Resources
        {
            public Dictionary<int, string> layouts, idNames;
            public Dictionary<string, int> ids;
        }

        static Resources resources;
        static Assembly resourcesOf;
        static readonly object gate = new object();

        /// <summary>The app's generated Resource class (Layout, Id), in the launcher's assembly.</summary>
        static Resources App
        {
            get
            {
                var launcher = Device.AppAssembly;
                lock (gate)
                {
                    if (resources != null && resourcesOf == launcher) return resources;
                    Type resource = launcher?.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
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
            return "#" + view.id.ToString("x");
        }

        internal static int IdOf(string name)
        {
            return App.ids.TryGetValue(name, out int id) ? id : 0;
        }

        internal static View Inflate(Context context, int layoutId, ViewGroup parent)
        {
            var res = App;
            if (!res.layouts.TryGetValue(layoutId, out var name))
                throw new InvalidOperationException("android.content.res.Resources$NotFoundException: Resource ID #0x" + layoutId.ToString("x") + " is not a layout of the app");
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".axml");
            if (!File.Exists(path))
                throw new FileNotFoundException("android.content.res.Resources$NotFoundException: layout/" + name + " (" + path + ")");
            // The parent argument is never used, so no layout parameters come from it as they
            // would on Android.
            return Build(context, res, XDocument.Load(path).Root);
        }

        static View Build(Context context, Resources res, XElement e)
        {
            string element = e.Name.LocalName;
            string simple = element.Substring(element.LastIndexOf('.') + 1);
            // An element whose simple name is not in widgets throws KeyNotFoundException here,
            // while Android's inflater reports an unknown tag as an InflateException.
            View view = widgets[simple](context);
            view.elementName = simple;

            string id = (string)e.Attribute(android + "id");
            if (id != null) res.ids.TryGetValue(id.Substring(id.IndexOf('/') + 1), out view.id);
            // Only id, visibility "gone" and text are read from the element; every other attribute
            // is ignored, so visibility "invisible" leaves the view visible, unlike Android.
            if ((string)e.Attribute(android + "visibility") == "gone") view.Visibility = ViewStates.Gone;
            if (view is TextView tv) tv.Text = (string)e.Attribute(android + "text") ?? "";
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                    group.AddView(Build(context, res, child));
            return view;
        }
    }
}
