// Stand-in for the in-house Util library: the unified user service (UUAS) client.
namespace Util.Http.Interface
{
    public class UuasApi
    {
        /// <summary>
        /// The start parameter of a launch from the partner platform (a licence login).
        /// </summary>
        public static string mmrrtparameter;
    }
}
