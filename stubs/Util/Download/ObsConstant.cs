// Stand-in for the in-house Util library: the object-storage bucket names.
namespace Util.Download
{
    public static class ObsConstant
    {
        public static string ResourceBucketName { get; } = "resource";
        public static string ProductBucketName { get; } = "product";
        public static string ApplicationBucketName { get; } = "application";
        public static string CDNVirtualBucketName { get; } = "cdn";
    }
}
