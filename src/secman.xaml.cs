/*
 * A large guard: it starts its blinking once, rotates its body in 60-degree steps and positions
 * its horizontal eye path, as MainPage drives it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace JewelThief
{
    public partial class secman : UserControl
    {
        public secman()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        public void ONSmall()
        {
            // A blink that is already running is left as it is.
            if(blinkOn.GetCurrentState().Equals(ClockState.Stopped))
                blinkOn.Begin();
        }

        public void RotateMan(double eyepos)
        {
            // The angle builds up, so each call turns the guard further.
            rangle.Angle += 60;
            SetEyes(eyepos);
        }

        public void SetEyes(double lpos)
        {
            Canvas.SetLeft(patheyes, lpos);
        }

        ~secman()
        {
        }
    }
}
