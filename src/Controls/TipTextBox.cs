/*
 * A templated control that shows TipText while it is empty. Text binds two-way by default, so a
 * binding on it writes back without Mode=TwoWay. Once the template is applied, the TextChanged
 * event of the template's TextBox named "Content" is raised again as this control's TextChanged,
 * with this control as the sender.
 */
using System.Windows;
using System.Windows.Controls;

namespace DigiBook.Controls
{
    /// <summary>
    /// A text box that shows TipText while it is empty. Its template (App.xaml) holds the
    /// TextBox named Content.
    /// </summary>
    public class TipTextBox : Control
    {
        public static readonly DependencyProperty TipTextProperty =
            DependencyProperty.Register("TipText", typeof(string), typeof(TipTextBox), new FrameworkPropertyMetadata(""));
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(TipTextBox), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public event TextChangedEventHandler TextChanged;

        public string TipText
        {
            get { return (string)GetValue(TipTextProperty); }
            set { SetValue(TipTextProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // If the template has no TextBox named Content, this control's TextChanged is never
            // raised.
            if (GetTemplateChild("Content") is TextBox content)
            {
                // The inner event arguments are passed on unchanged; only the sender is replaced.
                content.TextChanged += (s, e) => TextChanged?.Invoke(this, e);
            }
        }
    }
}
