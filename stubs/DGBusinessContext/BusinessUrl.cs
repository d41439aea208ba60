// Stand-in for the in-house DGBusinessContext library: the addresses of the web modules and the
// partner sign-in, read from App.config (keys "BusinessUrl.<name>").
using System.Configuration;

namespace DGBusinessContext
{
    public static class BusinessUrl
    {
        private static string Get(string name)
        {
            return ConfigurationManager.AppSettings["BusinessUrl." + name];
        }

        public static string CourseManagement => Get("CourseManagement");
        public static string Edu_1_GroupMgm => Get("Edu_1_GroupMgm");
        public static string Edu_1_HomeWork => Get("Edu_1_HomeWork");
        public static string Edu_1_TechApp => Get("Edu_1_TechApp");
        /// <summary>
        /// Starts from App.config; the program stores the current edu 2.0 address here.
        /// </summary>
        public static string Edu_2_HomeWork { get; set; } = Get("Edu_2_HomeWork");
        public static string Edu_2_TechApp { get; set; } = Get("Edu_2_TechApp");
        public static string MyClass => Get("MyClass");
        public static string PersonnalCenter => Get("PersonnalCenter");
        public static string SdkServerLogin => Get("SdkServerLogin");
        public static string SubjectTraining => Get("SubjectTraining");
        public static string Teachertraining => Get("Teachertraining");
        public static string TechApp_Appoint => Get("TechApp_Appoint");
    }
}
