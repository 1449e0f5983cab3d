// Each test drives the stand-in plug-in the way the launcher does (Plugin.Run); they share the
// one plug-in of the process, so they run one after another, as the tests of one class do.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using JewelThief;
using StandIn;
using Xunit;

public class GameTests
{
    /// <summary>
    /// From the start at 20,20, at two pixels a frame: 192 frames down, then 149 right to left 318
    /// (20 + 298), which Caught_ checks, then 93 up and a Tab beside the ring.
    /// </summary>
    private const string ToTheRing = "press Down\nframes 192\nrelease Down\npress Right\nframes 149\nrelease Right\npress Up\nframes 93\nrelease Up\npress Tab\nrelease Tab";
    /// <summary>
    /// Right for 45 and then 116 frames adds 322 to the left of 318, which ends at 640, where
    /// Exit_IsRefused places the thief. Down is still held at the end.
    /// </summary>
    private const string ToTheExit = "press Right\nframes 45\nrelease Right\nframes 170\npress Up\nframes 69\nrelease Up\npress Right\nframes 116\nrelease Right\npress Down\nframes 170";

    private static string Run(string commands)
    {
        string output = "";
        foreach (var line in commands.Split('\n')) output += Plugin.Run(line);
        return output;
    }

    private static MainPage Play(string commands = "")
    {
        Plugin.Start(new App());
        Run("click btnPlay\n" + commands);
        // After the btnPlay click, the root UserControl's Content must be the MainPage or the cast
        // throws. Plugin.Start first drops the rendering, storyboard and dispatcher state the last
        // test left.
        return (MainPage)((UserControl)Plugin.App.RootVisual).Content;
    }

    /// <summary>
    /// FindName looks only in the scope's own names, so a guard's parts are reached through the
    /// guard, as in Find(Find(page, "man1"), "body"). A name that is not there gives null.
    /// </summary>
    private static T Find<T>(FrameworkElement scope, string name) => (T)scope.FindName(name);
    private static UIElement Thief(MainPage page) => Find<UIElement>(page, "thief");
    private static string Tip(MainPage page) => Find<TextBlock>(page, "txtTip").Text;

    private static void Place(MainPage page, double left, double top)
    {
        Canvas.SetLeft(Thief(page), left);
        Canvas.SetTop(Thief(page), top);
    }

    [Fact]
    public void Open_ShowsTheStartPageWithItsGuardAndThePlayButton()
    {
        Plugin.Start(new App());
        string screen = Run("show");
        // Show prefixes the children of a named UserControl with its name and a dot, as in
        // sman2.patheyes.
        Assert.Contains("sman2.patheyes 25,8 shown", screen);
        Assert.Contains("sman2.pathVeyes 8,23 hidden", screen);
        Assert.Contains("btnPlay 293,240 shown", screen);
    }

    [Fact]
    public void Play_StartsAGameWithTheTipThePatrolAndTheGuardsEyes()
    {
        var page = Play();
        string screen = Run("show");
        foreach (var c in new[] { "c1", "c2", "c3", "c4", "c5" })
            Assert.Equal(Visibility.Collapsed, Find<UIElement>(page, c).Visibility);
        Assert.Contains("txtTip 230,440 shown \"Steal the Ring !\\nBest of Luck !!\"", screen);
        Assert.Contains("man1.patheyes 40,15", screen);
        Assert.Contains("sman4.pathVeyes 8,23 shown", screen);
        // Lefts print with up to two decimals (0.##), so a fractional position such as 137.25
        // shows in full.
        Assert.Contains("man1 137.25,425", Run("frames 60\nshow"));
    }

    [Fact]
    public void Move_HeldArrowsMoveTheThiefTwoPixelsAFrameAndOppositeOnesCancel()
    {
        var page = Play("press Right\nframes 10");
        // Ten frames right at two pixels from left 20 give 40. With Left also held the two arrows
        // cancel, so the thief stays at 40. Then Left alone plus Down for five frames give left 30
        // and top 20 + 10 = 30.
        Assert.Equal(40, Canvas.GetLeft(Thief(page)));
        Run("press Left\nframes 10");
        Assert.Equal(40, Canvas.GetLeft(Thief(page)));
        Run("release Right\npress Down\nframes 5");
        Assert.Equal(30, Canvas.GetLeft(Thief(page)));
        Assert.Equal(30, Canvas.GetTop(Thief(page)));
    }

    [Fact]
    public void Move_TheWorldsEdgesHoldTheThiefWithinAStep()
    {
        // Thirty frames up and left from 20,20 would reach -40,-40 if nothing stopped the thief,
        // but it is held between -2 and 0.
        var page = Play("press Up\npress Left\nframes 30");
        Assert.InRange(Canvas.GetLeft(Thief(page)), -2, 0);
        Assert.InRange(Canvas.GetTop(Thief(page)), -2, 0);
        // From 600,420, thirty frames down and right would reach 660,480, but the thief is held
        // near 640 and 455.
        Place(page, 600, 420);
        Run("release Up\nrelease Left\npress Down\npress Right\nframes 30");
        Assert.InRange(Canvas.GetLeft(Thief(page)), 640, 642);
        Assert.InRange(Canvas.GetTop(Thief(page)), 455, 457);
    }

    [Theory]
    [InlineData(150, "Right", 158)]
    [InlineData(230, "Left", 226)]
    [InlineData(410, "Right", 417)]
    [InlineData(490, "Left", 485)]
    public void Move_WallsPushTheThiefBackToTheSideItCameFrom(double left, string arrow, double pushedTo)
    {
        var page = Play();
        Place(page, left, 200);
        var lefts = new List<double>();
        Run("press " + arrow);
        for (int i = 0; i < 40; i++)
        {
            Run("frames 1");
            lefts.Add(Canvas.GetLeft(Thief(page)));
        }
        // Because the arrow stays held, the test asks only that the push-back left shows up in
        // some frame and that the fortieth frame ends within 10 of it.
        Assert.Contains(pushedTo, lefts);
        Assert.InRange(lefts[39], pushedTo - 10, pushedTo + 10);
    }

    [Fact]
    public void Steal_TabBesideTheRingTakesItAndSetsEveryGuardBlinking()
    {
        var page = Play(ToTheRing);
        Assert.Equal(Visibility.Collapsed, Find<UIElement>(page, "jewel").Visibility);
        Assert.StartsWith("Quick ! Guards have been alerted.", Tip(page));
        foreach (var c in new[] { "c1", "c2", "c3", "c4", "c5" })
            Assert.Equal(Visibility.Visible, Find<UIElement>(page, c).Visibility);
        foreach (var guard in new[] { "man1", "man2", "sman1", "sman2", "sman3", "sman4", "sman5" })
            Assert.Equal(ClockState.Active, Find<Storyboard>(Find<FrameworkElement>(page, guard), "blinkOn").GetCurrentState());
        var body = Find<UIElement>(Find<FrameworkElement>(page, "man1"), "body");
        Run("frames 5");
        double blink = body.Opacity;
        Run("press Tab\nrelease Tab");
        // A second Tab after the theft leaves the body's opacity where it stood five frames into
        // the blink.
        Assert.Equal(blink, body.Opacity);
    }

    [Fact]
    public void Steal_TabFurtherThanTwentyTwoAndAHalfFromTheRingDoesNothing()
    {
        var page = Play();
        // The thief is placed at 335.5,232.5, where Tab must leave the jewel shown and c1
        // collapsed.
        Place(page, 330 - 12.5 + 18, 230 - 12.5 + 15);
        Run("press Tab");
        Assert.Equal(Visibility.Visible, Find<UIElement>(page, "jewel").Visibility);
        Assert.Equal(Visibility.Collapsed, Find<UIElement>(page, "c1").Visibility);
    }

    [Fact]
    public void Patrol_GuardsTurnAndLookTheNewWayAtEachEnd()
    {
        var page = Play("frames 239");
        // At frame 239 man1 still faces 0. Frame 240 turns it to 60 and moves its eyes from 40,15
        // to 10,15. Another 240 frames turn it to 120, with the eyes back at 40,15.
        Assert.Contains("man1.rangle angle 0", Run("show"));
        string screen = Run("frames 1\nshow");
        Assert.Contains("man1 348,425", screen);
        Assert.Contains("man1.rangle angle 60", screen);
        Assert.Contains("man1.patheyes 10,15", screen);
        Assert.Contains("sman4.rsangle angle 60", screen);
        Assert.Contains("sman4.pathVeyes 8,6", screen);
        screen = Run("frames 240\nshow");
        Assert.Contains("man1.rangle angle 120", screen);
        Assert.Contains("man1.patheyes 40,15", screen);
    }

    [Fact]
    public void Caught_AGuardInReachAfterTheTheftBustsTheThief()
    {
        var page = Play(ToTheRing + "\nframes 200");
        Assert.Equal("You are busted !\nRefresh the page to Play Again.", Tip(page));
        double man1 = Canvas.GetLeft(Find<UIElement>(page, "man1"));
        Run("press Left\nframes 30");
        // Once the thief is busted, 30 frames of Left move neither man1 nor the thief, who stays
        // at 318, where ToTheRing left it.
        Assert.Equal(man1, Canvas.GetLeft(Find<UIElement>(page, "man1")));
        Assert.Equal(318, Canvas.GetLeft(Thief(page)));
    }

    [Fact]
    public void Exit_WithTheRingCongratulatesAndStopsThePatrol()
    {
        var page = Play(ToTheRing + "\n" + ToTheExit);
        Assert.Matches(@"^Congrats ! You are great\. You took \d+ seconds !", Tip(page));
        Assert.Equal(ClockState.Stopped, Find<Storyboard>(page, "moveman1").GetCurrentState());
        // Down is still held from ToTheExit. After the win, 80 frames of Left leave the
        // congratulation in place.
        Run("release Down\npress Left\nframes 80");
        Assert.StartsWith("Congrats !", Tip(page));
    }

    [Fact]
    public void Exit_IsRefusedWithoutTheRingAndWhenBusted()
    {
        var page = Play();
        Place(page, 640, 420);
        Run("frames 1");
        Assert.Equal("Can't Exit. Steal the Ring First !", Tip(page));
        // Play starts a fresh App, so this case has the theft and the capture but nothing from the
        // first case.
        page = Play(ToTheRing + "\nframes 200");
        Place(page, 640, 420);
        Run("frames 1");
        Assert.Equal("You can't exit. You are busted ! \nRefresh the page to Play Again.", Tip(page));
    }

    [Fact]
    public void Tips_AreShownThenHiddenByShowMAndHideM()
    {
        var page = Play("frames 180");
        Assert.Contains("txtTip 230,440 shown", Run("show"));
        Assert.Contains("txtTip 230,440 hidden", Run("frames 30\nshow"));
    }

    [Fact]
    public void Errors_AreReportedToThePageAndTheGameGoesOn()
    {
        var page = Play("press Right");
        var pageErrors = new StringWriter();
        var stderr = Console.Error;
        Console.SetError(pageErrors);
        EventHandler fault = (sender, e) => throw new InvalidOperationException("fault in a frame");
        // Multicast handlers run in the order they were added, so game handlers already subscribed
        // still run in the frame where this one throws. Guard then hands the exception to
        // App.OnUnhandled.
        CompositionTarget.Rendering += fault;
        Run("frames 1");
        CompositionTarget.Rendering -= fault;
        Run("frames 1");
        Console.SetError(stderr);
        Assert.StartsWith("throw new Error(\"Unhandled Error in Silverlight Application fault in a frame", pageErrors.ToString());
        // 24 is 20 plus two frames of two pixels, so the frame that threw and the next one both
        // moved the thief.
        Assert.Equal(24, Canvas.GetLeft(Thief(page)));
    }

    [Fact]
    public void Moveman_BouncesItsGuardInsideItsBoxAPixelAStep()
    {
        var guard = new secman();
        var mover = new moveman(guard, 0, 2, 10, 11, 1, 10);
        var steps = new List<string>();
        for (int i = 0; i < 6; i++)
        {
            mover.move();
            steps.Add(Canvas.GetTop(guard) + "," + Canvas.GetLeft(guard));
        }
        // Each entry is top,left after one move(). Both change by one a step; top turns back after
        // 3, and left turns back after 12 and again after 9.
        Assert.Equal(new[] { "2,11", "3,12", "2,11", "1,10", "0,9", "-1,10" }, steps);
    }
}
