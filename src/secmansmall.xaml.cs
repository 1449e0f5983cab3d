/*
 * A small guard: it has two eye paths, one horizontal and one vertical, and only one is shown at a
 * time. It rotates in 60-degree steps and blinks once started.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace JewelThief
{
    public partial class secmansmall : UserControl
    {
        public secmansmall()
        {
            // Required to initialize variables
            InitializeComponent();
        }

        public void ONSmall()
        {
            if (blinkOn.GetCurrentState().Equals(ClockState.Stopped))
                blinkOn.Begin();
        }

        /// <summary>
        /// HideHEyes shows the vertical eyes and HideVEyes shows the horizontal ones, so the one
        /// called last decides which are visible.
        /// </summary>
        public void HideHEyes()
        {
            patheyes.Visibility = Visibility.Collapsed;
            pathVeyes.Visibility = Visibility.Visible;
        }
        public void HideVEyes()
        {
            patheyes.Visibility = Visibility.Visible;
            pathVeyes.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Rotation leaves the eyes alone, so callers set the eye position separately.
        /// </summary>
        public void RotateSmallMan()
        {
            rsangle.Angle += 60;
        }

        public void SetEyes(double lpos)
        {
            Canvas.SetLeft(patheyes, lpos);
        }

        public void SetVEyes(double vtop)
        {
            // This moves only the vertical eye path, so it has a visible effect only after
            // HideHEyes.
            Canvas.SetTop(pathVeyes, vtop);
        }

        ~secmansmall()
        {
        }
    }
}
