/*
 * No-argument callback raised when the refresh button restores the browser.
 */
namespace DigiBook.convertHelper
{
    public delegate void Btn_Refreshclick();
}
