/*
 * Plain jewel control; its only behaviour is to build its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace JewelThief
{
    public partial class jewel : UserControl
    {
        public jewel()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
