// Stand-in server: the state it starts from (StandInSeed.json) and changes by requests.
using Newtonsoft.Json;
using System.Collections.Generic;

namespace StandIn.Server
{
    public class Seed
    {
        public string ClientId { get; set; }
        public bool AppointServiceRunning { get; set; }
        public List<User> Users { get; set; }
        public List<ClassInfo> Classes { get; set; }
        public List<Notice> Notices { get; set; }
        public List<VersionEntry> Versions { get; set; }
        public List<Book> Books { get; set; }
        public List<Curriculum> Curricula { get; set; }
        public EduEndpoints EduEndpoints { get; set; }
    }

    public class User
    {
        public string Uuid { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string RealName { get; set; }
        public string Email { get; set; }
        public string MobilePhone { get; set; }
        /// <summary>0 = student, 1 = teacher.</summary>
        public int UserType { get; set; }
        public string SchoolId { get; set; }
        public int StudySection { get; set; }
        public string Grade { get; set; }
        public string CurriculumIds { get; set; }
        public string HeadPortrait { get; set; }
        public bool IsClassAudited { get; set; }
        /// <summary>Check-in at the edu services is refused.</summary>
        public bool Restricted { get; set; }
        public bool NeedAppoint { get; set; }
        /// <summary>Known to the partner platform.</summary>
        public bool Partner { get; set; }
        /// <summary>Set by a login.</summary>
        [JsonIgnore]
        public string Token { get; set; }
    }

    public class ClassInfo
    {
        public string ClassId { get; set; }
        public string TeacherId { get; set; }
        public int GradeBy { get; set; }
        public string ClazzBy { get; set; }
        public List<string> Students { get; set; }
    }

    public class Notice
    {
        public string Id { get; set; }
        public string Receiver { get; set; }
        /// <summary>0 notice, 1 teaching, 2 interaction.</summary>
        public int Attribution { get; set; }
        public string Content { get; set; }
        public string Remark { get; set; }
        public string SenderName { get; set; }
        public string SendTime { get; set; }
        public int IsRead { get; set; }
    }

    public class VersionEntry
    {
        public string Uuid { get; set; }
        public string VersionNumber { get; set; }
        public string TerminalType { get; set; }
        public string DownloadLink { get; set; }
        public string UpdateDescribe { get; set; }
        public bool ForcedUpdate { get; set; }
        public string UpdatePerson { get; set; }
        public string UpdateTime { get; set; }
    }

    public class Book
    {
        public string BookId { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }
        public List<Chapter> Chapters { get; set; }
    }

    public class Chapter
    {
        public string Id { get; set; }
        public string ParentId { get; set; }
        public string Name { get; set; }
        public int StartPage { get; set; }
        public int EndPage { get; set; }
        public int ChapterNo { get; set; }
    }

    public class Curriculum
    {
        public string Uuid { get; set; }
        public string Name { get; set; }
        public int Sort { get; set; }
        public string Grade { get; set; }
        public string Stage { get; set; }
    }

    public class EduEndpoints
    {
        public string TechApp { get; set; }
        public string HomeWork { get; set; }
    }
}
