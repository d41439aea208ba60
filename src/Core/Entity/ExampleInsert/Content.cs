/*
 * Declares Content, an empty class with no members.
 */
namespace DigiBook.Core.Entity.ExampleInsert
{
    public class Content
    {
    }
}
