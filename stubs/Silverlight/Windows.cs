// Stand-in for the Silverlight runtime: the application model, elements, shapes, input and the
// page around the plug-in, with no drawing. It holds only what the game's code, its XAML and the
// generated code use, under Silverlight's names; Plugin.cs drives it.
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public class RoutedEventArgs : EventArgs { }
    public class StartupEventArgs : EventArgs { }
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }
    public enum Visibility { Visible, Collapsed }

    public class Application
    {
        private UIElement rootVisual;
        public Application() { Current = this; }
        public static Application Current { get; private set; }
        /// <summary>Setting it puts the page into the plug-in, which raises Loaded on it.</summary>
        public UIElement RootVisual { get => rootVisual; set { rootVisual = value; value.Load(); } }
        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public static void LoadComponent(object component, Uri resourceLocator) => Xaml.Load(component, resourceLocator);
        internal void OnStartup() => Startup?.Invoke(this, new StartupEventArgs());
        internal void OnExit() => Exit?.Invoke(this, EventArgs.Empty);
        internal bool OnUnhandled(Exception ex)
        {
            var e = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, e);
            return e.Handled;
        }
    }

    public class Deployment : DependencyObject
    {
        public static Deployment Current { get; } = new Deployment();
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; }
        /// <summary>
        /// Only a TimeSpan text parses here; Silverlight's XAML also takes "Automatic" and
        /// "Forever", which throw FormatException in this stub.
        /// </summary>
        internal static Duration Parse(string s) => new Duration(TimeSpan.Parse(s, CultureInfo.InvariantCulture));
    }

    public sealed class PropertyPath
    {
        public PropertyPath(string path) { Path = path; }
        public string Path { get; }
        internal static PropertyPath Parse(string s) => new PropertyPath(s);
    }

    public class DependencyObject
    {
        private static readonly Dispatcher dispatcher = new Dispatcher();
        /// <summary>The x:Name that the XAML gave it.</summary>
        internal string name;
        public Dispatcher Dispatcher => dispatcher;
    }

    public class ResourceDictionary : Dictionary<object, object> { }

    public class UIElement : DependencyObject
    {
        internal double left, top;
        internal bool loaded;
        public Visibility Visibility { get; set; }
        public double Opacity { get; set; } = 1;
        public Transform RenderTransform { get; set; }
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        internal void OnKey(Key key, bool down) => (down ? KeyDown : KeyUp)?.Invoke(this, new KeyEventArgs { Key = key });
        internal virtual IEnumerable<UIElement> VisualChildren() => new UIElement[0];
        internal virtual void Load()
        {
            loaded = true;
            foreach (var child in VisualChildren()) child.Load();
        }
    }

    public class FrameworkElement : UIElement
    {
        /// <summary>The name scope that LoadComponent fills from the XAML's x:Name.</summary>
        internal readonly Dictionary<string, object> names = new Dictionary<string, object>();
        /// <summary>
        /// Width and Height start at 0 here, but Silverlight's start as NaN.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public ResourceDictionary Resources { get; } = new ResourceDictionary();
        public event RoutedEventHandler Loaded;
        public object FindName(string name) => names.TryGetValue(name, out var o) ? o : null;
        internal override void Load()
        {
            base.Load();
            Loaded?.Invoke(this, new RoutedEventArgs());
        }
    }
}

namespace System.Windows.Controls
{
    public class UIElementCollection : List<UIElement> { }

    public class UserControl : FrameworkElement
    {
        private UIElement content;
        /// <summary>New content of a page that is already shown is loaded at once.</summary>
        public UIElement Content { get => content; set { content = value; if (loaded) value.Load(); } }
        internal override IEnumerable<UIElement> VisualChildren() => new[] { content };
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
        internal override IEnumerable<UIElement> VisualChildren() => Children;
    }

    public class Canvas : Panel
    {
        public static double GetLeft(UIElement element) => element.left;
        public static double GetTop(UIElement element) => element.top;
        public static void SetLeft(UIElement element, double length) => element.left = length;
        public static void SetTop(UIElement element, double length) => element.top = length;
    }

    public class Button : FrameworkElement
    {
        public object Content { get; set; }
        public event RoutedEventHandler Click;
        internal void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }

    public sealed class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
    }
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
    public sealed class Rectangle : Shape { }
    public sealed class Ellipse : Shape { }
}

namespace System.Windows.Media
{
    public static class CompositionTarget
    {
        public static event EventHandler Rendering;
        internal static void OnRendering() => Rendering?.Invoke(null, EventArgs.Empty);
        internal static void Reset() => Rendering = null;
    }

    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
    }

    public class Brush : DependencyObject
    {
        /// <summary>XAML's "#RRGGBB".</summary>
        internal static Brush Parse(string s)
        {
            // Only hex digits parse, so a named colour such as Red throws FormatException here
            // though Silverlight's XAML takes it. Alpha is always 255, so the AA of #AARRGGBB is
            // lost.
            int v = int.Parse(s.TrimStart('#'), NumberStyles.HexNumber);
            return new SolidColorBrush { Color = new Color { A = 255, R = (byte)(v >> 16), G = (byte)(v >> 8), B = (byte)v } };
        }
    }
    public sealed class SolidColorBrush : Brush
    {
        public Color Color { get; set; }
    }

    public class Transform : DependencyObject { }
    public sealed class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }
}

namespace System.Windows.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
    /// <summary>
    /// Only these keys exist here, at Silverlight's values, so Plugin.Run answers "can't read" to
    /// any other key name.
    /// </summary>
    public enum Key { None = 0, Tab = 2, Left = 14, Up = 15, Right = 16, Down = 17 }
    public sealed class KeyEventArgs : RoutedEventArgs
    {
        public Key Key { get; internal set; }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>Run by the plug-in once the handler that posted them has returned.</summary>
        internal static readonly Queue<Action> Posted = new Queue<Action>();
        public void BeginInvoke(Action a) => Posted.Enqueue(a);
    }
}

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }
    public sealed class HtmlWindow
    {
        /// <summary>The page's script is out of reach, so it is written where the browser shows errors.</summary>
        public object Eval(string code)
        {
            Console.Error.WriteLine(code);
            // This always returns null, but Silverlight's Eval returns the script's result.
            return null;
        }
    }
}

namespace System.Windows.Ink
{
    /// <summary>Holds the namespace that the game's files import; nothing uses it.</summary>
    public sealed class Stroke { }
}
