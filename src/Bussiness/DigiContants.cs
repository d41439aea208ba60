/*
 * Static getters that look a value up on every read instead of storing it; the key comes from
 * DGBusinessContext.SecurContext and most bucket names from Util.Download.ObsConstant.
 */
namespace DigiBook.Bussiness
{
    public class DigiContants
    {
        public static string BookIndexPathEncKey
        {
            get
            {
                return DGBusinessContext.SecurContext.GetPdfKey();
            }
        }

        public static string ResourceBucketName { get { return Util.Download.ObsConstant.ResourceBucketName; } }
        public static string ProductBucketName { get { return Util.Download.ObsConstant.ProductBucketName; } }
        public static string ApplicationBucketName { get { return Util.Download.ObsConstant.ApplicationBucketName; } }
        public static string CDNVirtualBucketName { get { return Util.Download.ObsConstant.CDNVirtualBucketName; } }
        /// <summary>
        /// Unlike the other bucket names, this one is a fixed literal rather than read from
        /// ObsConstant.
        /// </summary>
        public static string LogFilesBucketName { get { return "feedback-log"; } }
    }
   
}
