using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;

namespace JewelThief
{
    /// <summary>
    /// Bounces a guard inside a box by one pixel per step on each axis.
    /// </summary>
    public class moveman : MainPage
    {
        private int _top;
        private int _bot;
        private int _left;
        private int _right;
        private int _topPos;
        private int _leftPos;
        private int _topInc=1;
        private int _leftInc=1;
        private secman _sm;
        public moveman(secman sm, int top, int bot, int left, int right,int toppos,int leftpos)
        {
            _sm = sm;
            _top = top;
            _bot = bot;
            _left = left;
            _right = right;
            _topPos = toppos;
            _leftPos = leftpos;
        }

        public void move()
        {
            // The step reverses only after a bound is crossed by one pixel.
            if (_topPos < _top) _topInc = -_topInc;
            if (_topPos > _bot) _topInc = -_topInc;
            if (_leftPos < _left) _leftInc = -_leftInc;
            if (_leftPos > _right) _leftInc = -_leftInc;
            _topPos = _topPos + _topInc;
            _leftPos= _leftPos + _leftInc;
            // Setting the guard's position here requires it to be on a Canvas.
            Canvas.SetTop(_sm, _topPos);
            Canvas.SetLeft(_sm, _leftPos);
        }

    }
}
