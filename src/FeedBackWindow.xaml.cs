/*
 * Runs a modal feedback dialog that collects an email, a phone number, feedback text and a
 * feedback type. Open creates at most one window at a time and clears the static reference once it
 * closes. Shut closes it and returns focus to the main window. On confirm, empty fields get red
 * borders, and the email and phone are checked against patterns. Valid input closes the dialog, is
 * sent through DigiNotifier as a dictionary, and a progress message is shown.
 */
using DigiBook.Bussiness;
using DigiBook.Controls;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DigiBook
{
    /// <summary>
    /// FeedBackWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FeedBackWindow : Window
    {
        /// <summary>
        /// Non-null only while a dialog is showing; Open and Shut use it to keep a single window.
        /// </summary>
        private static FeedBackWindow _instance;

        /// <summary>
        /// If called while a dialog already exists, no second window is made; the existing one is
        /// re-centred, restored and brought forward.
        /// </summary>
        public static void Open(Window owner)
        {
            if (_instance == null)
            {
                _instance = new FeedBackWindow();
                _instance.Owner = owner;
                _instance.ShowDialog();
                _instance = null;
            }

            // ShowDialog blocks until the dialog closes, through Shut or any other close; the
            // closed window is dropped, so _instance is null here and the rest is skipped.
            if (_instance == null) return;

            _instance.setCenter();
            _instance.WindowState = WindowState.Normal;
            _instance.Activate();
            _instance.Visibility = Visibility.Visible;

        }

        public void setCenter()
        {
            // Centres on the primary screen from the window's own size; e.g. screen width 1920 and
            // Width 600 give Left 660.
            Left = (SystemParameters.PrimaryScreenWidth - this.Width) / 2;
            Top = (SystemParameters.PrimaryScreenHeight - this.Height) / 2;
        }

        public FeedBackWindow()
        {
            InitializeComponent();
        }

        public static void Shut()
        {
            if (_instance == null) return;

            // Hidden before Close, then the main window is activated so focus returns to it.
            _instance.Visibility = Visibility.Hidden;
            _instance.Close();
            _instance = null;
            MainWindowNew.Instance.Activate();
            
        }

        private void Label_MouseDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        private void close_btnClick(object sender, RoutedEventArgs e)
        {
            Shut();
        }

        private void Confirm_btnClick(object sender, RoutedEventArgs e)
        {
            // Cleared first because the checks below append to it with +=.
            ErrTips.Text = string.Empty;

            if (string.IsNullOrEmpty(feedbackeamil.Text) || string.IsNullOrEmpty(feedbackphone.Text)|| string.IsNullOrEmpty(feedback.Text))
            {
                // The null event args are unused; each call only re-runs the border check so empty
                // boxes turn red.
                TextBox_TextChanged(feedback, null); TextBox_TextChanged(feedbackeamil, null); TextBox_TextChanged(feedbackphone, null);
                return;
            }
          
            Regex emailRegex = new Regex(@"^[a-zA-Z0-9_-]+@[A-Za-z0-9\u4e00-\u9fa5]+(\.[a-zA-Z0-9_-]+)+$");

            if (!emailRegex.IsMatch(feedbackeamil.Text.Trim()))
                ErrTips.Text += "邮箱和";
            // Requires a three-character prefix from the list followed by exactly 8 digits, so
            // "13812345678" matches.
            Regex phoneRegex = new Regex(@"^((13[0-9])|(15[^4])|(166)|(17[0-8])|(18[0-9])|(19[8-9])|(147)|(145))\d{8}$");

            if (!phoneRegex.IsMatch(feedbackphone.Text.Trim()))
                ErrTips.Text += "联系电话和";

            if (!string.IsNullOrEmpty(ErrTips.Text.Trim()))
            {
                // Each failed check appends a label ending in 和; dropping that last character and
                // adding the suffix turns "邮箱和联系电话和" into "邮箱和联系电话的格式有误".
                ErrTips.Text = ErrTips.Text.Remove(ErrTips.Text.Length - 1, 1) + "的格式有误";
                return;
            }

            string text = feedback.Text.Trim();

            // The dialog closes before notifying, and the field values below are still read from
            // its controls.
            Shut();
            //上传日志
            DigiNotifier.Notify(DigiNotifyTags.UploadFeedbackLogsStart,
            new Dictionary<string, object>() {
                    {"content",text.Trim() },
                    {"email",feedbackeamil.Text.Trim()},
                    {"telephone",feedbackphone.Text.Trim() },
                    {"type",getSelType() }
            }); 
           CommonHelper.CreateMessage("正在提交您的反馈意见.....", null, 0);
        }


        /// <summary>
        /// Reaches the inner TextBox named "Content" through the TipTextBox's template root. Empty
        /// text gives a red border, otherwise grey (224,224,224). Phone and email are cut to 50
        /// characters, feedback to 500.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            var tipTextBox = sender as TipTextBox;
            var templateRoot = System.Windows.Media.VisualTreeHelper.GetChild(tipTextBox, 0) as FrameworkElement;

            var textBox = templateRoot.FindName("Content") as System.Windows.Controls.TextBox;
            if (tipTextBox == feedbackphone)
            {
                BdPhone.BorderBrush = string.IsNullOrEmpty(textBox.Text) ? (new SolidColorBrush(Colors.Red)) : new SolidColorBrush(Color.FromRgb(224,224,224));
                if (textBox.Text.Length > 50)
                {
                    textBox.Text = textBox.Text.Substring(0, 50);
                }
            }
            if (tipTextBox == feedbackeamil)
            {
                BdMail.BorderBrush = string.IsNullOrEmpty(textBox.Text) ? (new SolidColorBrush(Colors.Red)) : new SolidColorBrush(Color.FromRgb(224, 224, 224));
                if (textBox.Text.Length > 50)
                {
                    textBox.Text = textBox.Text.Substring(0, 50);
                }
            }
            if (tipTextBox == feedback)
            {
                BdFeedback.BorderBrush = string.IsNullOrEmpty(textBox.Text) ? (new SolidColorBrush(Colors.Red)) : new SolidColorBrush(Color.FromRgb(224, 224, 224));
                if (textBox.Text.Length > 500)
                {
                    textBox.Text = textBox.Text.Substring(0, 500);
                }
            }
        }
        /// <summary>
        /// Returns the Tag of the first checked radio button in feedbackType, or "2" when none is
        /// checked.
        /// </summary>
        private string getSelType()
        {
            foreach (var child in feedbackType.Children)
            {
                RadioButton radio = child as RadioButton;
                if (radio != null)
                {
                    if (radio.IsChecked == true)
                    {
                        return radio.Tag?.ToString();
                    }
                }
            }
            return "2";
        }

        private void OnFeedBackTypeSelected(object sender, RoutedEventArgs e)
        {
            RadioButton radio = sender as RadioButton;
            if (radio != null)
            {
                var tag = radio.Tag?.ToString();
                // Tag "1" gets the problem-description prompt; any other tag gets the
                // general-feedback prompt.
                if (tag == "1")
                {
                    feedback.TipText = "请描述您遇到的问题以便我们更快地为您解决";
                }
                else
                {
                    feedback.TipText = "请输入您的反馈，我们将为您不断改进";
                }
            }
        }
    }

    
}
