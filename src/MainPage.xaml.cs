/*
 * Runs one round of the game: the thief is steered with the arrow keys, Tab takes the ring when it
 * is close enough, and after that the guards catch the thief if it comes near them. Key state is
 * kept in a dictionary that the key handlers on the root visual fill in and the rendering frames
 * read. On each frame the code clamps the thief and pushes it off the two obstacles before moving
 * it, tests guard distances, turns guards at the ends of their patrols and checks the exit. The
 * flags ROB, BUSTED and OVER carry the round's state between these steps, and nothing here clears
 * them, so a new round needs a new page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Collections.Generic;

namespace JewelThief
{
    /// <summary>
    /// Holds the bounds that CollideThief clamps the thief's Canvas.Top and Canvas.Left to;
    /// CheckExit also tests against RIGHT.
    /// </summary>
    class World
    {
        public static int TOP = 0;
        public static int BOT = 467;
        public static int LEFT = 0;
        public static int RIGHT = 640;
        public World(){}
    }

    public partial class MainPage : UserControl
    {
        /// <summary>
        /// Set once the ring is taken; guards only catch the thief while this is true, until the escape.
        /// </summary>
        private bool ROB = false;
        /// <summary>
        /// Set when a guard comes within catch range; it freezes the thief in MoveThief and turns
        /// the exit into the busted message.
        /// </summary>
        private bool BUSTED = false;
        /// <summary>
        /// Set once, at the winning exit, so the finish time is taken only once and CatchThief
        /// stops testing guards.
        /// </summary>
        private bool OVER = false;
        /// <summary>
        /// _sdt is taken when the page loads and _fdt at the winning exit; ts is the difference
        /// between them.
        /// </summary>
        private DateTime _sdt;
        private DateTime _fdt;
        private TimeSpan ts;
        /// <summary>
        /// Holds the latest state of each key code; a key that was never pressed has no entry, and
        /// isDown reads it as not down.
        /// </summary>
        private Dictionary<int,bool> _pressedKeys=new Dictionary<int,bool>();

        /// <summary>
        /// Pixels moved per rendering frame on each axis while an arrow key is held.
        /// </summary>
        private int T_SPEED = 2;

        public MainPage()
        {
            InitializeComponent();
            // Rendering fires once per drawn frame, so it drives the whole game loop.
            System.Windows.Media.CompositionTarget.Rendering += new EventHandler(CompositionTarget_Rendering);
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // The root visual is the StartPage that holds this page, so key events bubbling up
            // through it reach these handlers.
            System.Windows.Application.Current.RootVisual.KeyUp += new KeyEventHandler(RootVisual_KeyUp);
            System.Windows.Application.Current.RootVisual.KeyDown += new KeyEventHandler(RootVisual_KeyDown);

            // These guard visuals stay hidden until CheckRobbery shows them.
            c1.Visibility = Visibility.Collapsed;
            c2.Visibility = Visibility.Collapsed;
            c3.Visibility = Visibility.Collapsed;
            c4.Visibility = Visibility.Collapsed;
            c5.Visibility = Visibility.Collapsed;
            
            ShowMsg("Steal the Ring !\nBest of Luck !!");
            MoveSecMan1();
            InitEyes();

            // The round's timer starts here, so the reported time includes the intro message.
            _sdt = System.DateTime.Now;
        }

        /// <summary>
        /// Starts the show storyboard, sets the text and then starts the hide storyboard at once;
        /// some per-frame callers restart both storyboards on every frame.
        /// </summary>
        private void ShowMsg(string s)
        {
            ShowM.Begin();
            txtTip.Text = s;
            HideMsg();
        }

        private void HideMsg()
        {
            HideM.Begin();
        }

        private void RootVisual_KeyUp(object sender, KeyEventArgs e)
        {
            _pressedKeys[(int)e.Key] = false;
        }

        private void RootVisual_KeyDown(object sender, KeyEventArgs e)
        {
            _pressedKeys[(int)e.Key] = true;
            // The test runs right after the key is recorded, so every Tab press, including
            // auto-repeats, tries the theft again.
            if (isDown(Key.Tab))
            {
                CheckRobbery();
            }
        }

        private void CheckRobbery()
        {
            // The offsets 12.5 and 10 turn the top-left positions into centre points. For example,
            // thief at (100,100) and jewel at (120,120) give centres 17.5 apart on each axis,
            // about 24.7 in all, which is too far.
            double thiefTop =Canvas.GetTop(this.thief) + 12.5;
            double thiefLeft = Canvas.GetLeft(this.thief) + 12.5;
            double tarTop = Canvas.GetTop(this.jewel) + 10;
            double tarLeft = Canvas.GetLeft(this.jewel) + 10;
            double topOffset = thiefTop - tarTop;
            double leftOffset = thiefLeft - tarLeft;
            double stealDist = Math.Sqrt(topOffset * topOffset + leftOffset * leftOffset);
            // 22.5 is 12.5 + 10, so the two centre offsets just touch.
            if (stealDist <= 22.5)
            {
                ROB = true;
                this.jewel.Visibility = Visibility.Collapsed;
                ShowMsg("Quick ! Guards have been alerted. \nEscape now. You have the Ring !");
                this.c1.Visibility = Visibility.Visible;
                this.c2.Visibility = Visibility.Visible;
                this.c3.Visibility = Visibility.Visible;
                this.c4.Visibility = Visibility.Visible;
                this.c5.Visibility = Visibility.Visible;

                // ONSmall starts a guard's blink only if it is stopped, so a repeated theft does
                // not restart it.
                man1.ONSmall();
                man2.ONSmall();
                sman1.ONSmall();
                sman2.ONSmall();
                sman3.ONSmall();
                sman4.ONSmall();
                sman5.ONSmall();
            }
        }

        private bool isDown(Key key)
        {
            if (_pressedKeys.ContainsKey((int)key))
            {
                return _pressedKeys[(int)key];
            }
            return false;
        }

        /// <summary>
        /// sman4 gets its vertical eyes, which matches its up-and-down turning in
        /// SetEyesOfSecurity; the other small guards get horizontal eyes.
        /// </summary>
        private void InitEyes()
        {
            sman1.HideVEyes();
            sman2.HideVEyes();
            sman3.HideVEyes();
            sman4.HideHEyes();
            sman5.HideVEyes();

            sman1.SetEyes(25);
            sman3.SetEyes(25);

            man1.SetEyes(40);
            man2.SetEyes(10);
        }

        /// <summary>
        /// Order matters: the thief is clamped and moved first, so the catch and exit tests see
        /// this frame's position.
        /// </summary>
        void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            CollideThief();
            CatchThief();
            SetEyesOfSecurity();
            CheckExit();
        }

        private void CheckExit()
        {
            double jTop = Canvas.GetTop(this.thief) + 12.5;
            double jLeft = Canvas.GetLeft(this.thief) + 12.5;
            // The exit is the lower-right gap: centre below 419 and past World.RIGHT, reachable
            // because left is clamped at World.RIGHT, 12.5 short of the centre.
            if (jTop > 419)
            {
                if (jLeft > World.RIGHT)
                {
                    // Standing in the exit shows one of these messages on every frame.
                    if (ROB && !BUSTED)
                    {
                        if(!OVER)
                        {
                            // The OVER guard keeps later frames from changing the recorded time.
                            _fdt = System.DateTime.Now;
                            ts = _fdt.Subtract(_sdt);
                            moveman1.Stop();
                            OVER = true;
                        }
                        // The cast truncates, so 75.9 seconds shows as 75.
                        ShowMsg("Congrats ! You are great. You took " + ((int)ts.TotalSeconds).ToString() + " seconds ! Beat your own time.\nRefresh the page to play again");
                    }
                    else
                        if(BUSTED)
                            ShowMsg("You can't exit. You are busted ! \nRefresh the page to Play Again.");
                        else
                            ShowMsg("Can't Exit. Steal the Ring First !");
                }
            }
        }

        /// <summary>
        /// Only the moveman1 storyboard is paused.
        /// </summary>
        private void StopSecs()
        {
            moveman1.Pause();
        }
    
        private void CatchThief()
        {
            // Guards catch only after the theft, and not after the win.
            if (ROB && !OVER)
            {
                BigSecMan(man1);
                BigSecMan(man2);
                SmallSecMan(sman1);
                SmallSecMan(sman2);
                SmallSecMan(sman3);
                SmallSecMan(sman4);
                SmallSecMan(sman5);
            }
        }

        private void SmallSecMan(secmansmall sman)
        {
            // Example: thief centre (100,100) and small guard centre (140,130) are 50 apart, which
            // is within 62.5, so the thief is caught.
            double jTop = Canvas.GetTop(this.thief) + 12.5;
            double jLeft = Canvas.GetLeft(this.thief) + 12.5;
            double smTop = Canvas.GetTop(sman) + 15;
            double smLeft = Canvas.GetLeft(sman) + 15;
            double t = jTop - smTop;
            double l = jLeft - smLeft;
            double catchDist = Math.Sqrt(t * t + l * l);

            // While the thief stays in range, BUSTED and the message are set again on every frame.
            if (catchDist <= 62.5)
            {
                StopSecs();
                BUSTED = true;
                ShowMsg("You are busted !\nRefresh the page to Play Again.");
            }
        }

        private void BigSecMan(secman sman)
        {
            double jTop = Canvas.GetTop(this.thief) + 12.5;
            double jLeft = Canvas.GetLeft(this.thief) + 12.5;
            double smTop = Canvas.GetTop(sman) + 25;
            double smLeft = Canvas.GetLeft(sman) + 25;
            double t = jTop - smTop;
            double l = jLeft - smLeft;
            double catchDist = Math.Sqrt(t * t + l * l);

            // The big guards use the larger range 112.5, with a centre offset of 25 in place of
            // 15.
            if (catchDist <= 112.5)
            {
                StopSecs();
                BUSTED = true;
                ShowMsg("You are busted !\nRefresh the page to Play Again.");
            }

        }

        private void MoveThief()
        {
            if (!BUSTED)
            {
                // The four tests are independent, so two keys held together move diagonally and
                // opposite keys cancel out.
                if (isDown(Key.Up))
                    Canvas.SetTop(this.thief, Canvas.GetTop(this.thief) - T_SPEED);
                if (isDown(Key.Down))
                    Canvas.SetTop(this.thief, Canvas.GetTop(this.thief) + T_SPEED);

                if (isDown(Key.Left))
                    Canvas.SetLeft(this.thief, Canvas.GetLeft(this.thief) - T_SPEED);
                if (isDown(Key.Right))
                    Canvas.SetLeft(this.thief, Canvas.GetLeft(this.thief) + T_SPEED);
            }
        }

        private void CollideThief()
        {
            // These centres are read before the clamping below, so the obstacle tests use the
            // position from before this frame's clamp.
            double jTop = Canvas.GetTop(this.thief) + 12.5;
            double jLeft = Canvas.GetLeft(this.thief) + 12.5;

            //Keep the thief inside the Game World;
            if (Canvas.GetTop(this.thief) < World.TOP)
            {
                Canvas.SetTop(this.thief, World.TOP);
            }
            if (Canvas.GetTop(this.thief) > (World.BOT - 12))
            {
                Canvas.SetTop(this.thief, (World.BOT - 12));
            }
            if (Canvas.GetLeft(this.thief) < World.LEFT)
            {
                Canvas.SetLeft(this.thief, World.LEFT);
            }
            if (Canvas.GetLeft(this.thief) > (World.RIGHT))
            {
                Canvas.SetLeft(this.thief, (World.RIGHT));
            }

            //Collisions with Obstacles
            //Orange Rect1
            if (jTop > 0 && jTop < 415)
            {
                // Example: Left 178 gives centre 190.5, which spans 178 to 203 and overlaps 188 to
                // 218. With Left held the thief snaps to 226, whose span starts past 218; with
                // Right held it snaps to 158, whose span ends at 183.
                if (jLeft + 12.5 > 188 && jLeft - 12.5 < 218)
                {
                    // Left is tested first, so holding both keys pushes the thief to the
                    // right-hand side.
                    if (isDown(Key.Left) && jLeft - 12.5 < 218)
                    {
                        Canvas.SetLeft(this.thief, 226);
                        // Returning skips MoveThief for this frame, so the snap is not undone by
                        // the held key.
                        return;
                    }

                    if (isDown(Key.Right) && jLeft + 12.5 > 188)
                    {
                        Canvas.SetLeft(this.thief, 158);
                        return;
                    }
                }
            }

            //Orange Rect 2
            if (jTop > 94 && jTop < 493)
            {
                if (jLeft + 12.5 > 447 && jLeft - 12.5 < 477)
                {
                    if (isDown(Key.Left) && jLeft - 12.5 < 477)
                    {
                        Canvas.SetLeft(this.thief, 485);
                        return;
                    }

                    if (isDown(Key.Right) && jLeft + 12.5 > 447)
                    {
                        Canvas.SetLeft(this.thief, 417);
                        return;
                    }
                }
            }

            // The thief is moved only when no obstacle snap happened this frame.
            MoveThief();

        }

        /// <summary>
        /// While a guard stays at or past a bound, it turns another 60 degrees on every frame.
        /// </summary>
        private void SetEyesOfSecurity()
        {
            //Big Men
            if (Canvas.GetLeft(man1) <= 67)
                man1.RotateMan(40);

            if (Canvas.GetLeft(man1) >= (370 - 22))
                man1.RotateMan(10);

            if (Canvas.GetLeft(man2) <= 228+12)
                man2.RotateMan(40);

            if (Canvas.GetLeft(man2) >= (570+ 12))
                man2.RotateMan(10);

            //Small Men
            //Small Man 1
            if (Canvas.GetLeft(sman1) <= 10)
            {
                sman1.SetEyes(25);
                sman1.RotateSmallMan();
            }
            if (Canvas.GetLeft(sman1) >= 150)
            {
                sman1.SetEyes(5);
                sman1.RotateSmallMan();
            }

            //Small Man 2
            if (Canvas.GetLeft(sman2) <= 10)
            {
                sman2.SetEyes(25);
                sman2.RotateSmallMan();
            }
            if (Canvas.GetLeft(sman2) >= 150)
            {
                sman2.SetEyes(5);
                sman2.RotateSmallMan();
            }

            //Small Man 3
            if (Canvas.GetLeft(sman3) <= 229 + 12)
            {
                sman3.SetEyes(25);
                sman3.RotateSmallMan();
            }
            if (Canvas.GetLeft(sman3) >= 396 + 12)
            {
                sman3.SetEyes(5);
                sman3.RotateSmallMan();
            }

            //Small Man 4
            if (Canvas.GetTop(sman4) <= 60 + 12)
            {
                // sman4 is tested on Top and moves its vertical eyes, because it patrols up and
                // down.
                sman4.SetVEyes(23);
                sman4.RotateSmallMan();
            }
            if (Canvas.GetTop(sman4) >= 396+12)
            {
                sman4.SetVEyes(6);
                sman4.RotateSmallMan();
            }

            //Small Man 5
            if (Canvas.GetLeft(sman5) <= 487)
            {
                sman5.SetEyes(25);
                sman5.RotateSmallMan();
            }
            if (Canvas.GetLeft(sman5) >= 597)
            {
                sman5.SetEyes(5);
                sman5.RotateSmallMan();
            }
            
        }
        private void MoveSecMan1()
        {
            moveman1.Begin();
        }
    }
}
