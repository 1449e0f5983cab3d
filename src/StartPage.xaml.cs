/*
 * Title screen that serves as the app's root visual; on load it sets one guard's eyes, and playing
 * starts the game.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace JewelThief
{
    public partial class StartPage : UserControl
    {
        public StartPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(StartPage_Loaded);
        }

        private void StartPage_Loaded(object sender, RoutedEventArgs e)
        {
            // HideVEyes runs last, so this guard is shown with its horizontal eyes.
            sman2.HideHEyes();
            sman2.HideVEyes();
        }

        private void playnow(object sender, RoutedEventArgs e)
        {
            // The page stays the root visual while MainPage becomes its content.
            this.Content = new MainPage();
        }
    }
}
