// Stand-in server: every endpoint the program calls, each reply computed from the request and the
// state. Error replies carry the HTTP status also as "code": 400 bad input or wrong password,
// 401 missing/unknown token, 403 refused (licence, restricted), 404 unknown user or id.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandIn.Server
{
    public class Routes
    {
        private readonly Seed state;
        private readonly string baseUrl;
        private readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, KeyValuePair<string, byte[]>> uploads = new Dictionary<string, KeyValuePair<string, byte[]>>();

        /// <summary>The stored uploads (name and bytes), oldest first.</summary>
        public IEnumerable<KeyValuePair<string, byte[]>> Uploads => uploads.Values;

        public Routes(Seed state, string baseUrl)
        {
            this.state = state;
            this.baseUrl = baseUrl;
        }

        public void Handle(Call call)
        {
            string p = call.Path;
            string m = call.Method;
            if (m == "GET" && p == "/public/v1/userEnter") Login(call);
            else if (m == "GET" && p == "/public/v2/userEnter") call.Reply(403, Error(403, "licence login is not accepted"));
            else if (m == "GET" && p == "/public/v1/userEnter/checkNameEmail") CheckNameEmail(call);
            else if (m == "GET" && p == "/public/v1/userEnter/checkRegist") CheckRegist(call);
            else if (m == "POST" && p == "/public/v1/userEnter/clickNextStep") ClickNextStep(call);
            else if (m == "GET" && p == "/public/v1/userEnter/getCurriculumByStage") CurriculumByStage(call);
            else if (m == "PATCH" && p == "/public/v1/userEnter/perfectRegistInfo") PerfectRegistInfo(call);
            else if (m == "PATCH" && p == "/public/v1/userEnter/resetTerminalPassword") ResetPassword(call);
            else if (m == "POST" && p == "/app/api/v1/files/upload") Upload(call);
            else if (m == "GET" && p.StartsWith("/files/")) Download(call);
            else if (m == "GET" && p == "/app/api/v1/versions/versionByterminalType") VersionByTerminalType(call);
            else if (m == "GET" && p == "/app/api/v1/classes") Classes(call);
            else if (m == "GET" && p == "/app/api/v1/classes/students") ClassStudents(call);
            else if (m == "POST" && p == "/app/api/v1/classes/students/delete") DeleteStudent(call);
            else if (m == "GET" && p.StartsWith("/uuas/accounts/")) Account(call, p.Substring("/uuas/accounts/".Length));
            else if (m == "GET" && p == "/uuas/appointStatus") AppointStatus(call);
            else if (m == "GET" && p == "/auth/qsLoginCode") QsLoginCode(call);
            else if (m == "GET" && p == "/book/versionInfo") VersionInfo(call);
            else if (m == "GET" && p == "/book/versionInfoNew") VersionInfoNew(call);
            else if (m == "GET" && p == "/book/versionNo") VersionNo(call);
            else if (m == "GET" && (p == "/edu/v1/checkin" || p == "/edu/v2/checkin")) CheckIn(call);
            else if (m == "GET" && p == "/edu/v2/endpoints") call.Reply(200, Ok(state.EduEndpoints));
            else if (m == "GET" && p == "/msg/notices/unread") UnreadCounts(call);
            else if (m == "GET" && p == "/msg/notices") ListNotices(call);
            else if (m == "POST" && (p == "/msg/notices/read" || p == "/msg/notices/delete")) ChangeNotices(call, p.EndsWith("delete"));
            else if (m == "GET" && p == "/sdk/login") PartnerAuthorize(call);
            else if (m == "POST" && p == "/sdk/login") PartnerLogin(call);
            else if (m == "GET" && p == "/sdk/albumChapters") AlbumChapters(call);
            else call.Reply(404, Error(404, "no such endpoint: " + m + " " + p));
        }

        private static object Ok(object body) => new { code = 200, message = "ok", body };
        private static object Error(int code, string message) => new { code, message };

        private User FindUser(string uuid) => state.Users.FirstOrDefault(u => u.Uuid == uuid);

        private User FindByName(string name) => string.IsNullOrEmpty(name) ? null
            : state.Users.FirstOrDefault(u => u.UserName == name || u.Email == name || u.MobilePhone == name);

        /// <summary>The user of the call's token; replies 401 and gives null when there is none.</summary>
        private User TokenUser(Call call)
        {
            User user = call.Token != null && sessions.TryGetValue(call.Token, out string uuid) ? FindUser(uuid) : null;
            if (user == null)
            {
                call.Reply(401, Error(401, "missing or unknown token"));
            }
            return user;
        }

        private static object Record(User u) => new
        {
            uuid = u.Uuid,
            terminalUserName = u.UserName,
            schoolId = u.SchoolId,
            studySection = u.StudySection,
            userType = u.UserType,
            realName = u.RealName,
            email = u.Email,
            mobilePhone = u.MobilePhone,
            useState = 1,
            registrationType = u.UserType == 1 ? 1 : 2
        };

        #region user enter

        private void Login(Call call)
        {
            User user = FindByName(call.Query["nameOrEmailOrPhone"]);
            if (user == null)
            {
                call.Reply(404, Error(404, "unknown user"));
                return;
            }
            if (user.Password != call.Query["password"])
            {
                call.Reply(400, Error(400, "wrong password"));
                return;
            }
            user.Token = "tk-" + Guid.NewGuid().ToString("N");
            sessions[user.Token] = user.Uuid;
            call.Reply(200, Ok(new { loginSuccess = new { realName = user.RealName, userName = user.UserName, uuid = user.Uuid } }));
        }

        private void CheckNameEmail(Call call)
        {
            User user = FindByName(call.Query["terminalUserName"]);
            string email = call.Query["toEmail"];
            string phone = call.Query["mobilePhone"];
            if (user == null)
            {
                call.Reply(404, Error(404, "unknown user"));
            }
            else if ((!string.IsNullOrEmpty(email) && email != user.Email) || (!string.IsNullOrEmpty(phone) && phone != user.MobilePhone))
            {
                call.Reply(400, Error(400, "e-mail or phone does not belong to the user"));
            }
            else
            {
                call.Reply(200, Ok(new { terminalUser = new { checkNameEmail = Record(user), toEmail = user.Email } }));
            }
        }

        private void CheckRegist(Call call)
        {
            string contact = call.Query["phoneOrEmail"];
            bool nameTaken = FindByName(call.Query["userName"]) != null;
            User owner = FindByName(contact);
            if (string.IsNullOrEmpty(contact))
            {
                call.Reply(400, Error(400, "phone or e-mail missing"));
            }
            else if (call.Query["useType"] == "2" && owner == null)
            {
                call.Reply(404, Error(404, "no user with this phone or e-mail"));
            }
            else if (call.Query["useType"] != "2" && (nameTaken || owner != null))
            {
                call.Reply(400, Error(400, "user name, phone or e-mail already registered"));
            }
            else
            {
                call.Reply(200, Ok(new { registCheck = new { toMobilePhone = contact } }));
            }
        }

        private void ClickNextStep(Call call)
        {
            var form = call.Form;
            if (string.IsNullOrEmpty(form["authCode"]) || string.IsNullOrEmpty(form["userPassword"]))
            {
                call.Reply(400, Error(400, "verification code and password are needed"));
                return;
            }
            User user;
            if (form["userType"] == "2")
            {
                user = FindByName(form["userName"]) ?? FindByName(form["toPhoneEmail"]);
                if (user == null)
                {
                    call.Reply(404, Error(404, "unknown user"));
                    return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(form["userName"]) || FindByName(form["userName"]) != null || FindByName(form["toPhoneEmail"]) != null)
                {
                    call.Reply(400, Error(400, "user name missing or already registered"));
                    return;
                }
                string contact = form["toPhoneEmail"] ?? "";
                user = new User
                {
                    Uuid = "u-" + Guid.NewGuid().ToString("N").Substring(0, 8),
                    UserName = form["userName"],
                    RealName = form["realName"],
                    Email = contact.Contains("@") ? contact : null,
                    MobilePhone = contact.Contains("@") ? null : contact
                };
                state.Users.Add(user);
            }
            user.Password = form["userPassword"];
            call.Reply(200, Ok(new { terminalUser = user.Uuid }));
        }

        private void CurriculumByStage(Call call)
        {
            string stage = call.Query["stage"];
            if (string.IsNullOrEmpty(stage))
            {
                call.Reply(400, Error(400, "stage missing"));
                return;
            }
            call.Reply(200, Ok(new { curriculum = state.Curricula.Where(c => c.Stage == stage).OrderBy(c => c.Sort).ToList() }));
        }

        private void PerfectRegistInfo(Call call)
        {
            var q = call.Query;
            User user = FindUser(q["uuid"]);
            if (user == null)
            {
                call.Reply(404, Error(404, "unknown user"));
                return;
            }
            if (int.TryParse(q["userType"], out int type)) user.UserType = type;
            if (int.TryParse(q["studySection"], out int section)) user.StudySection = section;
            user.SchoolId = q["schoolId"] ?? user.SchoolId;
            user.Grade = q["grade"] ?? user.Grade;
            user.CurriculumIds = q["curriculumIds"] ?? user.CurriculumIds;
            call.Reply(200, Ok(new { }));
        }

        private void ResetPassword(Call call)
        {
            User user = FindByName(call.Form["terminalUserName"]);
            if (user == null)
            {
                call.Reply(404, Error(404, "unknown user"));
            }
            else if (string.IsNullOrEmpty(call.Form["newPassword"]))
            {
                call.Reply(400, Error(400, "new password missing"));
            }
            else
            {
                user.Password = call.Form["newPassword"];
                call.Reply(200, Ok(new { terminalUser = Record(user) }));
            }
        }

        #endregion

        #region files and versions

        private void Upload(Call call)
        {
            if (!call.Files.TryGetValue("file", out var file) || file.Value.Length == 0)
            {
                call.Reply(400, Error(400, "no file part"));
                return;
            }
            string id = Guid.NewGuid().ToString("N");
            uploads[id] = file;
            string suffix = Path.GetExtension(file.Key).TrimStart('.');
            call.Reply(200, Ok(new
            {
                info = new
                {
                    fileName = Path.GetFileNameWithoutExtension(file.Key),
                    size = file.Value.Length,
                    suffix,
                    url = baseUrl + "/files/" + id + "/" + Uri.EscapeDataString(file.Key)
                }
            }));
        }

        /// <summary>GET /files/{id}/{name}: the bytes of an upload.</summary>
        private void Download(Call call)
        {
            string[] parts = call.Path.Split('/');
            if (parts.Length < 3 || !uploads.TryGetValue(parts[2], out var file))
            {
                call.Reply(404, Error(404, "no such file"));
                return;
            }
            call.Send(200, "application/octet-stream", file.Value);
        }

        private List<VersionEntry> Versions(string terminalType) => state.Versions
            .Where(v => v.TerminalType == (terminalType ?? "PC"))
            .OrderBy(v => new Version(v.VersionNumber)).ToList();

        /// <summary>The versions newer than the query's "version"; null (after a 400) if it is not one.</summary>
        private List<VersionEntry> NewerVersions(Call call)
        {
            if (!Version.TryParse(call.Query["version"] ?? "", out Version current))
            {
                call.Reply(400, Error(400, "version missing or malformed"));
                return null;
            }
            return Versions(call.Query["terminalType"]).Where(v => new Version(v.VersionNumber) > current).ToList();
        }

        private static long UnixTime(string time) =>
            (long)(DateTime.Parse(time) - new DateTime(1970, 1, 1)).TotalSeconds;

        private void VersionByTerminalType(Call call)
        {
            VersionEntry latest = Versions(call.Query["terminalType"]).LastOrDefault();
            if (latest == null)
            {
                call.Reply(404, Error(404, "no version for this terminal type"));
                return;
            }
            call.Reply(200, Ok(new
            {
                info = new
                {
                    versionNumber = latest.VersionNumber,
                    uuid = latest.Uuid,
                    terminalType = latest.TerminalType,
                    downLinks = latest.DownloadLink,
                    updatePerson = latest.UpdatePerson,
                    updateDescribe = latest.UpdateDescribe,
                    updateTime = UnixTime(latest.UpdateTime),
                    IsUpdate = latest.ForcedUpdate
                }
            }));
        }

        private void VersionInfo(Call call)
        {
            List<VersionEntry> newer = NewerVersions(call);
            if (newer == null) return;
            VersionEntry latest = Versions(call.Query["terminalType"]).Last();
            call.Reply(200, new
            {
                code = "200",
                message = "ok",
                data = new
                {
                    uuid = latest.Uuid,
                    versionNumber = latest.VersionNumber,
                    terminalType = latest.TerminalType,
                    downloadLink = latest.DownloadLink,
                    updateDescribe = latest.UpdateDescribe,
                    // Forced when any version the client skips is forced.
                    forcedUpdate = newer.Any(v => v.ForcedUpdate) ? "1" : "0",
                    updatePerson = latest.UpdatePerson,
                    updateTime = latest.UpdateTime,
                    isDeleted = "0"
                }
            });
        }

        private void VersionInfoNew(Call call)
        {
            List<VersionEntry> newer = NewerVersions(call);
            if (newer == null) return;
            call.Reply(200, new
            {
                code = "200",
                message = "ok",
                data = new
                {
                    ifIncremental = 0,
                    ifUpdate = newer.Count > 0 ? 1 : 0,
                    isMandatory = newer.Any(v => v.ForcedUpdate) ? 1 : 0,
                    // A full update (ifIncremental 0) lists only the newest version.
                    downloadMes = newer.Skip(newer.Count - 1).Select((v, i) => new
                    {
                        downloadLink = v.DownloadLink,
                        targetNumber = i + 1,
                        targetVersion = v.VersionNumber,
                        updateDescribe = v.UpdateDescribe
                    }).ToList()
                }
            });
        }

        private void VersionNo(Call call)
        {
            List<VersionEntry> newer = NewerVersions(call);
            if (newer == null) return;
            VersionEntry latest = Versions(call.Query["terminalType"]).Last();
            call.Reply(200, new
            {
                code = 200,
                createTime = latest.UpdateTime,
                version = latest.VersionNumber,
                url = latest.DownloadLink,
                isUpdate = newer.Any(v => v.ForcedUpdate)
            });
        }

        #endregion

        #region UUAS, auth, classes, edu

        private void Account(Call call, string uuid)
        {
            User user = FindUser(Uri.UnescapeDataString(uuid));
            if (user == null || user.Token == null)
            {
                call.Reply(404, Error(404, user == null ? "unknown user" : "the user has not signed in"));
                return;
            }
            call.Reply(200, Ok(new
            {
                uuid = user.Uuid,
                userName = user.UserName,
                token = user.Token,
                userType = user.UserType,
                isClassAudited = user.IsClassAudited
            }));
        }

        private void AppointStatus(Call call)
        {
            User user = TokenUser(call);
            if (user == null) return;
            call.Reply(200, Ok(new { serviceRunning = state.AppointServiceRunning, needAppoint = state.AppointServiceRunning && user.NeedAppoint }));
        }

        private void QsLoginCode(Call call)
        {
            if (TokenUser(call) == null) return;
            if (FindUser(call.Query["uuid"]) == null)
            {
                call.Reply(404, Error(404, "unknown user"));
                return;
            }
            call.Reply(200, Ok(new { code = "qs-" + Guid.NewGuid().ToString("N").Substring(0, 12) }));
        }

        private object Student(string uuid)
        {
            User u = FindUser(uuid);
            return new { uuid, realName = u?.RealName, terminalUserName = u?.UserName, headPortrait = u?.HeadPortrait };
        }

        private void Classes(Call call)
        {
            User teacher = TokenUser(call);
            if (teacher == null) return;
            call.Reply(200, Ok(new
            {
                list = state.Classes.Where(c => c.TeacherId == teacher.Uuid).Select(c => new
                {
                    classId = c.ClassId,
                    appClass = new { gradeBy = c.GradeBy, clazzBy = c.ClazzBy },
                    student = c.Students.Select(Student).ToList()
                }).ToList()
            }));
        }

        private void ClassStudents(Call call)
        {
            User teacher = TokenUser(call);
            if (teacher == null) return;
            ClassInfo clazz = state.Classes.FirstOrDefault(c => c.ClassId == call.Query["classId"] && c.TeacherId == teacher.Uuid);
            if (clazz == null)
            {
                call.Reply(404, Error(404, "no such class of this teacher"));
                return;
            }
            call.Reply(200, Ok(new { content = new { student = clazz.Students.Select(Student).ToList() } }));
        }

        private void DeleteStudent(Call call)
        {
            User teacher = TokenUser(call);
            if (teacher == null) return;
            string id = call.Query["studentId"];
            var classes = state.Classes.Where(c => c.TeacherId == teacher.Uuid && c.Students.Contains(id)).ToList();
            if (classes.Count == 0)
            {
                call.Reply(404, Error(404, "no such student in this teacher's classes"));
                return;
            }
            classes.ForEach(c => c.Students.Remove(id));
            call.Reply(200, Ok(new { }));
        }

        private void CheckIn(Call call)
        {
            if (TokenUser(call) == null) return;
            User user = FindUser(call.Query["uuid"]);
            if (user == null)
            {
                call.Reply(404, Error(404, "unknown user"));
            }
            else if (user.Restricted)
            {
                call.Reply(403, new { code = 403, message = "check-in is restricted for this user", body = new { restricted = true } });
            }
            else
            {
                call.Reply(200, Ok(new { restricted = false }));
            }
        }

        #endregion

        #region messages

        private IEnumerable<Notice> NoticesOf(User user) => state.Notices.Where(n => n.Receiver == user.Uuid);

        private void UnreadCounts(Call call)
        {
            User user = TokenUser(call);
            if (user == null) return;
            string only = call.Query["attribution"];
            var counts = new Dictionary<string, int>();
            foreach (string type in new[] { "0", "1", "2" }.Where(t => string.IsNullOrEmpty(only) || t == only))
            {
                counts[type] = NoticesOf(user).Count(n => n.IsRead == 0 && n.Attribution.ToString() == type);
            }
            call.Reply(200, new { code = 200, data = counts });
        }

        private void ListNotices(Call call)
        {
            User user = TokenUser(call);
            if (user == null) return;
            if (!int.TryParse(call.Query["attribution"], out int type) || !int.TryParse(call.Query["page"], out int page)
                || !int.TryParse(call.Query["limit"], out int limit) || page < 1 || limit < 1)
            {
                call.Reply(400, Error(400, "attribution, page and limit are needed"));
                return;
            }
            var all = NoticesOf(user).Where(n => n.Attribution == type).OrderByDescending(n => n.SendTime).ToList();
            var items = all.Skip((page - 1) * limit).Take(limit).Select(n => new
            {
                id = n.Id,
                attribution = n.Attribution,
                content = n.Content,
                remark = n.Remark,
                senderName = n.SenderName,
                isRead = n.IsRead,
                sendTime = n.SendTime,
                ncid = n.Receiver + ":" + n.Id
            }).ToList();
            call.Reply(200, new { code = 200, count = items.Count.ToString(), limit = limit.ToString(), page = page.ToString(), total = all.Count.ToString(), data = items });
        }

        /// <summary>Reads or deletes one notice (id), or all of a type (no id).</summary>
        private void ChangeNotices(Call call, bool delete)
        {
            User user = TokenUser(call);
            if (user == null) return;
            string id = call.Query["id"];
            List<Notice> target;
            if (!string.IsNullOrEmpty(id))
            {
                target = NoticesOf(user).Where(n => n.Id == id).ToList();
                if (target.Count == 0)
                {
                    call.Reply(404, Error(404, "no such notice"));
                    return;
                }
            }
            else if (int.TryParse(call.Query["type"], out int type))
            {
                target = NoticesOf(user).Where(n => n.Attribution == type).ToList();
            }
            else
            {
                call.Reply(400, Error(400, "id or type is needed"));
                return;
            }
            foreach (Notice notice in target)
            {
                if (delete) state.Notices.Remove(notice);
                else notice.IsRead = 1;
            }
            call.Reply(200, Error(200, target.Count + (delete ? " deleted" : " read")));
        }

        #endregion

        #region partner

        private User PartnerUser(string id) => string.IsNullOrEmpty(id) ? null
            : state.Users.FirstOrDefault(u => u.Partner && (u.Uuid == id || u.UserName == id));

        private void PartnerAuthorize(Call call)
        {
            User user = PartnerUser(call.Query["user_id"]);
            if (call.Query["client_id"] != state.ClientId)
            {
                call.Reply(400, new { statusCode = "400", msg = "unknown client" });
                return;
            }
            if (user == null)
            {
                call.Reply(404, new { statusCode = "404", msg = "unknown partner user" });
                return;
            }
            call.Reply(200, new
            {
                statusCode = "200",
                msg = "ok",
                dataMap = new
                {
                    authorize_code = "ac-" + Guid.NewGuid().ToString("N").Substring(0, 16),
                    s_create_time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                    expires_in = 7200,
                    user_id = user.Uuid,
                    client_id = state.ClientId
                }
            });
        }

        private void PartnerLogin(Call call)
        {
            User user = PartnerUser(call.Form["username"]);
            if (user == null || user.Password != call.Form["password"])
            {
                call.Reply(400, new { state = "400", msg = "wrong user name or password" });
                return;
            }
            call.Reply(200, new
            {
                state = "200",
                msg = "ok",
                result = new
                {
                    code = "ac-" + Guid.NewGuid().ToString("N").Substring(0, 16),
                    ticket = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString(),
                    userid = user.Uuid
                }
            });
        }

        private void AlbumChapters(Call call)
        {
            Book book = state.Books.FirstOrDefault(b => b.BookId == call.Query["bookId"]);
            if (book == null)
            {
                call.Reply(404, Error(404, "no such book"));
                return;
            }
            call.Reply(200, Ok(new
            {
                albumChapters = book.Chapters.Select(c => new
                {
                    id = c.Id,
                    parentId = c.ParentId,
                    chapterType = "1",
                    bookId = book.BookId,
                    name = c.Name,
                    status = "1",
                    isDeleted = "0",
                    startPage = c.StartPage,
                    endPage = c.EndPage,
                    chapterNo = c.ChapterNo
                }).ToList()
            }));
        }

        #endregion
    }
}
