using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace JewelThief
{
    /// <summary>
    /// Bounces a guard inside a box by one pixel per step on each axis; _x is the top coordinate
    /// and _y the left one.
    /// </summary>
    public class moveman : MainPage
    {
        private int _top;
        private int _bot;
        private int _left;
        private int _right;
        private int _x;
        private int _y;
        private int _xinc=1;
        private int _yinc=1;
        private secman _sm=new secman();
        public moveman(secman sm, int top, int bot, int left, int right,int xpos,int ypos)
        {
            _sm = sm;
            _top = top;
            _bot = bot;
            _left = left;
            _right = right;
            _x = xpos;
            _y = ypos;
        }

        public void move()
        {
            // _x is compared with top and bottom, _y with left and right; the step reverses only
            // after a bound is crossed by one pixel.
            if (_x < _top) _xinc = -_xinc;
            if (_x > _bot) _xinc = -_xinc;
            if (_y < _left) _yinc = -_yinc;
            if (_y > _right) _yinc = -_yinc;
            _x = _x + _xinc;
            _y= _y + _yinc;
            // Setting the guard's position here requires it to be on a Canvas.
            Canvas.SetTop(_sm, _x);
            Canvas.SetLeft(_sm, _y);
        }

    }
}
