using System.Collections.Generic;

namespace DigiBook.Entity
{
    /// <summary>
    /// UserInfo
    /// </summary>
    public class UserInfo
    {
        /// <summary>
        /// 账号
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string UUID { get; set; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string RealName { get; set; }
    }

    /// <summary>
    /// TeachInfos starts as an empty list, so it can be iterated without a null check. StudentInfo
    /// has no default and stays null unless set.
    /// </summary>
    public class UserDetailInfo
    {
        /// <summary>
        /// 全局唯一id
        /// </summary>
        public string Uuid { get; set; }

        /// <summary>
        /// 账号
        /// </summary>
        public string Account { get; set; }

        /// <summary>
        /// 真实姓名
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 头像
        /// </summary>
        public string HeadPortrait { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        public string SchoolID { get; set; }
        /// <summary>
        /// 学校名称
        /// </summary>
        public string SchoolName { get; set; }

        /// <summary>
        /// 学科
        /// </summary>
        public string[] Subjects { get; set; }

        /// <summary>
        /// 性别 （true-男）
        /// </summary>
        public bool Gender { get; set; }

        /// <summary>
        /// 电子邮箱
        /// </summary>
        public string Email { get; set; }

        /// <summary>
        /// 手机
        /// </summary>
        public string Phone { get; set; }

        /// <summary>
        /// Defaults to 1 (student). The setter does no range check, so values outside 1-4 are
        /// stored as given.
        /// </summary>
        private int userType = 1;

        /// <summary>
        /// 用户类型 1-学生 2-教师 3-校园及区域管理员 4-家长
        /// </summary>
        public int UserType
        {
            get { return userType; }
            set
            {
                userType = value;
            }
        }

        /// <summary>
        /// 学生特有数据
        /// </summary>
        public StudentInfo StudentInfo { get; set; }

        /// <summary>
        /// 教师特有数据
        /// </summary>
        public List<TeachInfo> TeachInfos { get; set; } = new List<TeachInfo>();

        /// <summary>
        /// 省
        /// </summary>
        public string ProvinceName { get; set; }

        /// <summary>
        /// 城市
        /// </summary>
        public string CityName { get; set; }

        /// <summary>
        /// 区域
        /// </summary>
        public string CountryName { get; set; }

        /// <summary>
        /// 是否启用
        /// </summary>
        public int UseState { get; set; }
    }

    /// <summary>
    /// One class and subject taught by a teacher, as one entry of UserDetailInfo.TeachInfos.
    /// </summary>
    public class TeachInfo
    {
        /// <summary>
        /// 学校ID
        /// </summary>
        public string SchoolId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClassBy { get; set; }

        /// <summary>
        /// 学科名称
        /// </summary>
        public string Subject { get; set; }
        /// <summary>
        /// 学科ID
        /// </summary>
        public string SubjectId { get; set; }

        /// <summary>
        ///     年级ID 
        /// </summary>
        public int GradeBy { get; set; }
        /// <summary>
        /// The index equals the grade id: 0-9 give numerals and 10-12 give the senior-high names.
        /// </summary>
        private static readonly string[] CaseList = new[] { "零", "一", "二", "三", "四", "五", "六", "七", "八", "九", "高一", "高二", "高三" };       

        /// <summary>
        /// Turns a grade id into its label. Examples: 3 gives CaseList[3] plus 年级, and 11 gives 高二
        /// alone.
        /// </summary>
        public static string CaseGrade(int gradeBy)
        {

            string strCaseGrade = "";

            if (gradeBy < 0)
            {
                // Negative ids map to index 1, not 0.
                strCaseGrade = CaseList[1];
            }
            else if (gradeBy > CaseList.Length - 1)
            {
                // Ids above 12 clamp to the last entry.
                strCaseGrade = CaseList[CaseList.Length - 1];
            }
            else
            {
                // Senior-high names already read as grades, so they return without the 年级 suffix.
                if (gradeBy > 9)
                    return CaseList[gradeBy];
                strCaseGrade = CaseList[gradeBy];

            }

            return strCaseGrade + "年级";
        }

        public override string ToString()
        {
            // A full-width space separates the class from the subject. A null ClassBy or Subject
            // concatenates as empty.
            return CaseGrade(GradeBy) + ClassBy + "　" + Subject;
        }
    }

    /// <summary>
    /// 学生
    /// </summary>
    public class StudentInfo
    {
        /// <summary>
        /// 班级ID
        /// </summary>
        public string ClazzId { get; set; }

        /// <summary>
        /// 班级名称
        /// </summary>
        public string ClazzBy { get; set; }

        /// <summary>
        /// 班主任ID
        /// </summary>
        public string HeadTeacherId { get; set; }

        /// <summary>
        /// 学校ID
        /// </summary>
        public string SchoolId { get; set; }

        /// <summary>
        /// 学位ID
        /// </summary>
        public int StageBy { get; set; }

        /// <summary>
        /// 年级ID
        /// </summary>
        public int GradeBy { get; set; }
    }
}
