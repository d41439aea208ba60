// TEMPORARY compile-only placeholders (not committed)
namespace DigiBook.Utils {
  public static class EduRequest { public static void RefreshEduEndpoint(out string e){e="";} public static bool EduLogin(string u, out string e){e="";return true;} public static bool EduLogin_2(string u, out string e){e="";return true;} }
  public static class Internet { public static bool IsNetworkAlive(){return true;} }
}
namespace Util.AppConfig { public static class AppConfigManager { public class C { public string TechAppRectrictedPage {get;set;} } public static C AppConfig {get;} = new C(); } }
namespace DGBusinessContext { public static class BusinessUrl { public static string CourseManagement, Edu_1_GroupMgm, Edu_1_HomeWork, Edu_1_TechApp, Edu_2_HomeWork, Edu_2_TechApp, MyClass, PersonnalCenter, SdkServerLogin, SubjectTraining, Teachertraining, TechApp_Appoint; } }
namespace Util.Http { public static class HttpEngineX {} }
namespace DigiBook.Utils { public static class RestManager { public static TResp CallRest<TReq, TResp>(TReq r, TResp t) { return default(TResp); } public static DigiBook.Entity.UserInfo User { get; set; } } }
namespace DigiBook.LANTEVAN.Utils {
  class AccountUtils { public static void Load(){} public static void Update(string a, string b, string c){} public static void Delete(DigiBook.Entity.LoginInfoModel m){} }
  class LANTEVANHandler { public static bool LoginByProvincePId(string p){return false;} }
  class SdkHandler { public static int login(){return 0;} public static void logout(){} }
}
