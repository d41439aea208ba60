// Stand-in for the partner's sign-in SDK (lantevan.sdk): a plain stand-in that keeps who is
// signed in; the real SDK talks to the partner's desktop components.
namespace lantevan.sdk.sdkContext
{
    public class SDKContext
    {
        /// <summary>Returned by Login when the code or the user id is missing.</summary>
        public const int ErrorMissingCredential = 1001;

        public static SDKContext Instance { get; } = new SDKContext();

        /// <summary>The partner user signed in through the SDK, or null.</summary>
        public string UserId { get; private set; }

        /// <summary>
        /// Signs the partner user in with an authorize code: 0 on success.
        /// </summary>
        public int Login(string code, string userId)
        {
            if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(userId))
            {
                return ErrorMissingCredential;
            }
            UserId = userId;
            return 0;
        }

        public void Logout()
        {
            UserId = null;
        }
    }
}
