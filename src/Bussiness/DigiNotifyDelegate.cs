/*
 * Callback type for DigiNotifyArgs notifications; FeedbackUploader.OnUploadLogs matches it.
 */
namespace DigiBook.Bussiness
{
    public delegate void DigiNotifyDelegate(DigiNotifyArgs args);
}
