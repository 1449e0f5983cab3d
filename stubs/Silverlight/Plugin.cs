// Stand-in for the Silverlight plug-in in its page: starts the app, hands it keys, clicks and
// frames, runs the dispatcher after each handler, sends what escapes a handler to
// Application.UnhandledException, and shows the screen as text. The launcher and the tests drive it.
using System;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace StandIn
{
    public static class Plugin
    {
        public static Application App { get; private set; }

        /// <summary>One plug-in a process: a new start drops what the last app left behind.</summary>
        public static void Start(Application app)
        {
            CompositionTarget.Reset();
            Storyboard.Reset();
            Dispatcher.Posted.Clear();
            App = app;
            Guard(app.OnStartup);
        }

        public static void Exit() => Guard(App.OnExit);

        /// <summary>Runs one launcher command and returns what it prints.</summary>
        public static string Run(string line, bool realTime = false)
        {
            string[] words = line.Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words.Length > 0 ? words[0] : "")
            {
                case "":
                    return "";
                case "press" or "release" when Enum.TryParse(arg, out Key key):
                    Guard(() => App.RootVisual.OnKey(key, words[0] == "press"));
                    return "";
                case "click" when Named(App.RootVisual, arg) is Button button:
                    Guard(button.OnClick);
                    return "";
                case "frames" when int.TryParse(arg, out int n):
                    for (int i = 0; i < n; i++)
                    {
                        Storyboard.Tick();
                        Guard(CompositionTarget.OnRendering);
                        if (realTime) Thread.Sleep(1000 / 60);
                    }
                    return "";
                case "show":
                    var text = new StringBuilder();
                    Show(text, App.RootVisual, "");
                    return text.ToString();
                default:
                    return "can't read: " + line + "\n";
            }
        }

        private static void Guard(Action handler)
        {
            try { handler(); }
            catch (Exception ex) { if (!App.OnUnhandled(ex)) throw; }
            if (Dispatcher.Posted.Count > 0) Guard(Dispatcher.Posted.Dequeue());
        }

        private static UIElement Named(UIElement e, string name)
        {
            if (e.name == name) return e;
            foreach (var child in e.VisualChildren())
                if (Named(child, name) is UIElement found) return found;
            return null;
        }

        /// <summary>Each named element: left,top, shown or hidden, a TextBlock's text, a rotation's angle.</summary>
        private static void Show(StringBuilder text, UIElement e, string path)
        {
            string name = path + e.name;
            if (e.name != null)
            {
                string shown = e.Visibility == Visibility.Visible && e.Opacity > 0 ? "shown" : "hidden";
                text.Append(string.Format(CultureInfo.InvariantCulture, "{0} {1:0.##},{2:0.##} {3}", name, Canvas.GetLeft(e), Canvas.GetTop(e), shown));
                text.AppendLine(e is TextBlock block ? " \"" + block.Text.Replace("\n", "\\n") + "\"" : "");
            }
            if (e.RenderTransform is RotateTransform rotation && rotation.name != null)
                text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0}{1} angle {2}", path, rotation.name, rotation.Angle));
            foreach (var child in e.VisualChildren())
                Show(text, child, e is UserControl && e.name != null ? name + "." : path);
        }
    }
}
