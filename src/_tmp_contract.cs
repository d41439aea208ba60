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
  class LANTEVANHandler { public static bool LoginByProvincePId(string p){return false;} }
  class SdkHandler { public static int login(){return 0;} public static void logout(){} }
}
namespace DigiBook.Utils {
  public static class MsgReq { public static void InitHeaders(System.Action<System.Exception> a){} public static DigiBook.Entity.Msg.NoticeUnread FetchNoticeUnreadCount(string s){return null;} public static DigiBook.Entity.Msg.NoticeList ListNotices(string a,int p,int s){return null;} public static DigiBook.Entity.Msg.ReadResp ReadNotice(string id,string t){return null;} public static DigiBook.Entity.Msg.DeleteResp DeleteNotice(string id,string t){return null;} }
  public static class HttpUtils { public static DigiBook.Models.Commodity.Book.VersionCheck.Version GetVersionNo(){return null;} }
}
namespace DigiBook.Models.MyClass {
  public class List { public class Request { public Response RespType{get;set;} } public class Response : DigiBook.Models.ResponseBase<Response.B> { public class B { public System.Collections.Generic.List<List> List{get;set;} } public class List { public string ClassId{get;set;} public A AppClass{get;set;} public System.Collections.Generic.List<string> Student{get;set;} } public class A { public int GradeBy{get;set;} public string ClazzBy{get;set;} } } }
  public class Students { public class Request { public string ClassId{get;set;} public Response RespType{get;set;} } public class Response : DigiBook.Models.ResponseBase<Response.B> { public class B { public C Content{get;set;} } public class C { public System.Collections.Generic.List<Student> Student{get;set;} } public class Student { public string RealName{get;set;} public string TerminalUserName{get;set;} public string HeadPortrait{get;set;} public string Uuid{get;set;} } } }
  public class DeleteStudent { public class Request { public string StudentId{get;set;} public Response RespType{get;set;} } public class Response {} }
}
namespace Util.DB { public static class DBEngineX {} }
