// Stand-in for Silverlight's storyboards: the DoubleAnimations that the game's XAML uses, on a
// clock that the plug-in (Plugin.cs) advances by one frame, 1/60 s, at a time.
using System.Collections.Generic;
using System.Windows.Controls;

namespace System.Windows.Media.Animation
{
    public enum ClockState { Active, Filling, Stopped }

    public struct RepeatBehavior
    {
        public static RepeatBehavior Forever => new RepeatBehavior { IsForever = true };
        internal bool IsForever { get; private set; }
        /// <summary>
        /// Only "Forever" parses here; Silverlight also accepts an iteration count such as 3x or a
        /// time span.
        /// </summary>
        internal static RepeatBehavior Parse(string s) => s == "Forever" ? Forever : throw new FormatException(s);
    }

    public abstract class Timeline : DependencyObject
    {
        internal string targetName;
        internal PropertyPath targetProperty;
        public bool AutoReverse { get; set; }
        public TimeSpan? BeginTime { get; set; } = TimeSpan.Zero;
        public Duration Duration { get; set; }
        public RepeatBehavior RepeatBehavior { get; set; }
    }

    public sealed class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }

        /// <summary>Sets the target to its value at the given time; false once it has ended.</summary>
        internal bool Apply(object target, double seconds)
        {
            double t = seconds - BeginTime.Value.TotalSeconds, d = Duration.TimeSpan.TotalSeconds;
            double span = AutoReverse ? 2 * d : d;
            if (t < 0) return true;
            bool running = RepeatBehavior.IsForever || t < span;
            t = RepeatBehavior.IsForever ? t % span : Math.Min(t, span);
            double progress = d == 0 ? 1 : t <= d ? t / d : (span - t) / d;
            // From and To must both be set here, or Value throws; Silverlight instead uses the
            // property's current value for a missing one.
            Xaml.Set(target, targetProperty.Path.Trim('(', ')'), From.Value + (To.Value - From.Value) * progress, null);
            return running;
        }
    }

    public sealed class TimelineCollection : List<Timeline> { }

    public sealed class Storyboard : Timeline
    {
        /// <summary>Begun storyboards in the order of their last Begin: a later one wins a shared property.</summary>
        private static readonly List<Storyboard> begun = new List<Storyboard>();
        /// <summary>The element whose XAML declared it, where TargetName is looked up.</summary>
        internal FrameworkElement scope;
        private int frames;
        private bool paused;
        private ClockState state = ClockState.Stopped;

        public TimelineCollection Children { get; } = new TimelineCollection();
        public static void SetTargetName(Timeline element, string name) => element.targetName = name;
        public static void SetTargetProperty(Timeline element, PropertyPath path) => element.targetProperty = path;

        public void Begin()
        {
            begun.Remove(this);
            begun.Add(this);
            frames = 0;
            paused = false;
            state = ClockState.Active;
            Apply();
        }
        public void Pause() => paused = true;
        /// <summary>
        /// Stopping leaves animated values where they are; Silverlight's Stop returns them to their
        /// unanimated values.
        /// </summary>
        public void Stop()
        {
            begun.Remove(this);
            state = ClockState.Stopped;
        }
        public ClockState GetCurrentState() => state;

        internal static void Tick()
        {
            foreach (var storyboard in begun.ToArray())
            {
                if (!storyboard.paused) storyboard.frames++;
                storyboard.Apply();
            }
        }
        private void Apply()
        {
            bool running = false;
            foreach (DoubleAnimation animation in Children)
                running |= animation.Apply(scope.FindName(animation.targetName), frames / 60.0);
            if (!running) state = ClockState.Filling;
        }
        internal static void Reset() => begun.Clear();
    }
}
