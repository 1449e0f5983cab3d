/*
 * Plain thief control; its only behaviour is to build its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace JewelThief
{
    public partial class thief : UserControl
    {
        public thief()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
