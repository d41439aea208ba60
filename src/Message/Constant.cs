/*
 * Window message id and the tag/content pair that Sender serializes.
 */
namespace DigiBook.Message
{
    public class Constant
    {
        public static readonly int WM_JSTOCSHARP = 74;
    }
    public class TagContent
    {
        public string tag;
        public string content;
    }
}
