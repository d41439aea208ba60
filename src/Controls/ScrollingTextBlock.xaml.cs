/*
 * Shows one line of text centred in a panel and, while the pointer is over the text, narrows the
 * panel to make room for a button, shows that button, tints the background and, if the text is too
 * wide, scrolls it by animating its left margin. SetAnimation builds two margin animations only on
 * the first mouse enter, and adds just the backward one to the shared storyboard. Sb_Completed
 * then swaps the two each time the storyboard finishes and restarts it, so the text moves back and
 * forth. Mouse leave stops the storyboard and restores the width, centring and padding saved on
 * Loaded. Pressing the button raises Btclicks with this control.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace DigiBook.Controls {
    /// <summary>
    /// ScrollingTextBlock.xaml 的交互逻辑
    /// </summary>
    public partial class ScrollingTextBlock : UserControl {
        /// <summary>
        /// Holds at most one of the two margin animations at a time; Sb_Completed swaps which one.
        /// </summary>
        Storyboard sb = new Storyboard();

        ThicknessAnimation taForward = new ThicknessAnimation();

        ThicknessAnimation taBackward = new ThicknessAnimation();

        /// <summary>
        /// Set on the first call and never cleared, so the animations keep the widths measured on
        /// the first mouse enter.
        /// </summary>
        private bool iSAnimation;

        /// <summary>
        /// Left padding captured on Loaded and restored on mouse leave, undoing what
        /// TbContent_MouseEnter sets.
        /// </summary>
        private double tbPadding;

        public delegate void Btclick(ScrollingTextBlock s);

        public event Btclick Btclicks;

        public ScrollingTextBlock() {
            InitializeComponent();
            this.DataContext = this;
        }

        private void TbContent_MouseEnter(object sender, MouseEventArgs e) {
            this.spControl.Width = this.GridMain.Width - this.btn.Width;
            this.spControl.HorizontalAlignment = HorizontalAlignment.Left;

            // Space left for the text once the button is placed, ignoring its current left
            // padding. Example: grid 300, text 280 wide with padding 30, button 40 gives 300 - 250
            // - 40 = 10.
            double padding = this.GridMain.Width - (this.tbContent.ActualWidth - this.tbContent.Padding.Left) - this.btn.Width;
            padding = padding < 0 ? 0 : padding;
            // Padding changes only when text plus button overflow the grid; in the example 300 -
            // 280 - 40 = -20, so padding becomes 10.
            if ((this.GridMain.Width - this.tbContent.ActualWidth - this.btn.Width) < 0) {
                this.tbContent.Padding = new Thickness(padding, 0, 0, 0);
            }
            SetAnimation();
            this.spControl.Width = this.GridMain.Width - this.btn.Width;
            this.spControl.HorizontalAlignment = HorizontalAlignment.Left;
            this.btn.Visibility = Visibility.Visible;
            spControl.Background = Brushes.SkyBlue;
            sb.Begin();
        }

        private void Scrollingtb_Loaded(object sender, RoutedEventArgs e) {
            spControl.Width = GridMain.Width;
            tbContent.HorizontalAlignment = HorizontalAlignment.Center;
            // Removing first keeps a single handler if Loaded fires more than once.
            sb.Completed -= Sb_Completed;
            sb.Completed += Sb_Completed;
            tbPadding = tbContent.Padding.Left;
        }

        private void SetAnimation() {
            if (this.iSAnimation) {
                return;
            }

            this.iSAnimation = true;

            tbContent.Margin = new Thickness(0);
            // Negative when the text is wider than the grid; its size divided by 30 gives the
            // duration, i.e. 30 px per second. Example: grid 300, text 450 gives -150 and 5
            // seconds.
            double width = this.GridMain.Width - this.tbContent.ActualWidth;
            double scrollSeconds = width;

            if (width <= 0) {
                scrollSeconds = scrollSeconds * -1;
            }

            scrollSeconds = scrollSeconds / 30;
            // Scrolling is set up only when the text exceeds grid plus button; with a 40 button,
            // 450 - 300 - 40 = 110.
            if ((tbContent.ActualWidth - GridMain.Width - btn.Width) > 0) {
                taBackward.From = new Thickness(0, 0, 0, 0);
                // In the example the margin runs from 0 to -165, moving the text left so its end
                // shows with 15 px to spare.
                taBackward.To = new Thickness(width - 15, 0, 0, 0);
                taBackward.Duration = TimeSpan.FromSeconds(scrollSeconds);
                Storyboard.SetTarget(taBackward, tbContent);
                Storyboard.SetTargetProperty(taBackward,
                    new PropertyPath(TextBlock.MarginProperty));

                taForward.From = new Thickness(width, 0, 0, 0);
                // Returns from -150 to a 15 px left margin.
                taForward.To = new Thickness(15, 0, 0, 0);
                taForward.Duration = TimeSpan.FromSeconds(scrollSeconds);
                Storyboard.SetTarget(taForward, tbContent);
                Storyboard.SetTargetProperty(taForward,
                    new PropertyPath(TextBlock.MarginProperty));
                // Only the backward leg starts; Sb_Completed brings in the forward one.
                sb.Children.Add(taBackward);
            }
        }

        private void Sb_Completed(object sender, EventArgs e) {
            if (sb.Children.Contains(taBackward)) {
                sb.Children.Remove(taBackward);
                sb.Children.Add(taForward);
                sb.Begin();
            } else if (sb.Children.Contains(taForward)) {
                sb.Children.Remove(taForward);
                sb.Children.Add(taBackward);
                sb.Begin();
            }
        }

        private void TbContent_MouseLeave(object sender, MouseEventArgs e) {
            // Stopping removes the animated margin, so the text returns to its unanimated
            // position.
            sb.Stop();
            spControl.Background = Brushes.White;
            spControl.Width = GridMain.Width;
            tbContent.HorizontalAlignment = HorizontalAlignment.Center;
            btn.Visibility = Visibility.Collapsed;
            tbContent.Padding = new Thickness(tbPadding, 0, 0, 0);
        }

        private void Btn_pmlbd(object sender, MouseButtonEventArgs e) {
            Btclicks(this);
        }
    }
}
