using System.Windows.Controls;

namespace DigiBook.Controls
{
    /// <summary>
    /// A text button of the message center ("全部已读", "清空").
    /// </summary>
    public class ImageTextButton : Button
    {
    }

    /// <summary>
    /// An image button, such as the delete button of a student in the personal center.
    /// </summary>
    public class ImageButton : Button
    {
    }
}
