// Server replacement, 007 part: sign-in, register, real-name check and activation, password
// change and recovery, finding user names. A registered user can log in, a wrong password is
// refused; tickets handed out at login name the user in later calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace SchoolBagServer
{
    public static partial class Server
    {
        /// <summary>Check codes handed out by getCheckCode, by phone or e-mail.</summary>
        static readonly Dictionary<string, string> checkCodes = new Dictionary<string, string>();
        /// <summary>Password recovery: randomId to (userId, serial number sent to the user).</summary>
        static readonly Dictionary<string, KeyValuePair<string, string>> recoveries = new Dictionary<string, KeyValuePair<string, string>>();
        static readonly Random random = new Random();

        static string Digits(int n) => string.Concat(Enumerable.Range(0, n).Select(_ => random.Next(10).ToString()));

        static JObject NewUser(string account, string password)
        {
            var u = new JObject
            {
                ["user_id"] = NewId(), ["account"] = account, ["password"] = password, ["name"] = account,
                ["user_type"] = 144, ["Account_status"] = 0, ["enable_status"] = 0, ["mail"] = "", ["cellphone"] = "",
                ["idcard"] = "", ["org_account"] = "", ["school"] = "", ["classes"] = new JArray(), ["photo"] = "",
            };
            Users[(string)u["user_id"]] = u;
            return u;
        }

        // ---- {UserService}appRequest/?serviceId=auth_*&param=... (UserService.Login/Logout/Logined) ----

        [Route("/appRequest/")]
        [Route("/appRequest")]
        public static object AppRequest(Request r) => Gateway(r, new Dictionary<string, Func<Request, JObject, JToken>>
        {
            ["auth_login"] = AuthLogin,
            ["auth_logout"] = AuthLogout,
            ["auth_heart"] = (q, p) => EnvelopeResult(LoggedIn((string)p["account"]) ? "0" : "1"),
            ["auth_logined"] = (q, p) => EnvelopeResult(LoggedIn((string)p["sybmol"]) ? "0" : "1"),
        });

        static bool LoggedIn(string account)
        {
            JObject u = UserByAccount(account);
            return u != null && tickets.ContainsValue((string)u["user_id"]);
        }

        /// <summary>body.content is 1 (no such user) or 2 (wrong password), else the user's record.</summary>
        static JToken AuthLogin(Request r, JObject p)
        {
            JObject u = UserByAccount((string)p["symbol"]);
            if (u == null) return Envelope(1);
            if ((string)u["password"] != (string)p["pwd"]) return Envelope(2);
            string ticket = Guid.NewGuid().ToString("N");
            tickets[ticket] = (string)u["user_id"];
            string school = (string)u["school"] ?? "";
            JObject sch = OrgOfType(school, "School"), dis = OrgOfType(school, "District"), city = OrgOfType(school, "City"), pro = OrgOfType(school, "Province");
            JObject sem = (Lbox["semesters"] ?? new JArray()).OfType<JObject>().FirstOrDefault();
            var c = new JObject
            {
                ["user_id"] = u["user_id"], ["account"] = u["account"], ["name"] = u["name"], ["user_type"] = u["user_type"],
                ["ticket"] = ticket, ["CASTGC"] = ticket, ["CASPRIVACY"] = "", ["jsessionid"] = ticket,
                ["enable_status"] = u["enable_status"] ?? 0, ["Account_status"] = u["Account_status"] ?? 0,
                ["mail"] = u["mail"] ?? "", ["cellphone"] = u["cellphone"] ?? "", ["idcard"] = u["idcard"] ?? "", ["org_account"] = u["org_account"] ?? "",
                ["semester_name"] = sem == null ? "" : (string)sem["val"],
                ["Province_org_id"] = pro?["id"] ?? "", ["Province_org_name"] = pro?["name"] ?? "",
                ["City_Org_id"] = city?["id"] ?? "", ["City_Org_name"] = city?["name"] ?? "",
                ["district_Org_id"] = dis?["id"] ?? "", ["district_Org_name"] = dis?["name"] ?? "",
                ["School_Org_id"] = sch?["id"] ?? "", ["School_org_name"] = sch?["name"] ?? "", ["School_name"] = sch?["name"] ?? "",
                ["changetype"] = u["changetype"] ?? "3",
                ["photo"] = Expand((string)u["photo"]) ?? "",
                ["uo_password"] = Md5((string)u["password"]),
            };
            return Envelope(c, "auth_login");
        }

        static JToken AuthLogout(Request r, JObject p)
        {
            JObject u = UserByAccount((string)p["account"]);
            string castgc = (string)p["CASTGC"];
            foreach (var t in tickets.Where(t => t.Key == castgc || (u != null && t.Value == (string)u["user_id"])).ToList())
                tickets.Remove(t.Key);
            return Envelope(new JObject { ["CASTGC"] = castgc, ["result"] = "1" });
        }

        // ---- RegisterPage: {UserService}register/..., getCheckCode (JSON body; answers read as root/Flag) ----

        static JObject Flag(string flag, string message = "") => new JObject { ["Flag"] = flag, ["Message"] = message };

        [Route("/register/checkUserName")]
        public static object RegisterCheckUserName(Request r)
        {
            string name = (string)JsonBody(r)["UserName"];
            return UserByAccount(name) != null ? Flag("1", "该用户名已被占用") : Flag("0");
        }

        [Route("/getCheckCode")]
        public static object GetCheckCode(Request r)
        {
            JObject b = JsonBody(r);
            string to = (string)b["PhoneEmail"];
            if (string.IsNullOrEmpty(to)) return Flag("1", "请输入手机号码或电子邮箱");
            if (Users.Values.Any(u => (string)u["cellphone"] == to || (string)u["mail"] == to))
                return Flag("1", (string)b["Type"] == "0" ? "该手机号码已被注册" : "该电子邮箱已被注册");
            string code = Digits(6);
            checkCodes[to] = code;
            Console.WriteLine("check code for " + to + ": " + code);
            JObject f = Flag("0");
            f["Code"] = code;
            return f;
        }

        [Route("/register/registerUser")]
        public static object RegisterUser(Request r)
        {
            JObject b = JsonBody(r);
            string name = (string)b["UserName"], to = (string)b["PhoneEmail"];
            if (UserByAccount(name) != null) return Flag("1", "该用户名已被占用");
            if (to == null || !checkCodes.ContainsKey(to)) return Flag("1", "请先获取验证码");
            if (checkCodes[to] != (string)b["Code"]) return Flag("1", "验证码错误");
            checkCodes.Remove(to);
            JObject u = NewUser(name, (string)b["PassWord"]);
            u[(string)b["Type"] == "0" ? "cellphone" : "mail"] = to;
            JObject f = Flag("0");
            f["UserID"] = u["user_id"];
            return f;
        }

        /// <summary>The real-name roster entry for the number, ID card and name given.</summary>
        static JObject RealName(string no, string idCard, string name) =>
            (Lbox["realnames"] ?? new JArray()).OfType<JObject>().FirstOrDefault(x =>
                (string)x["NO"] == no && string.Equals((string)x["ID"], idCard, StringComparison.OrdinalIgnoreCase) && (string)x["Name"] == name);

        static JObject BoundUser(JObject rn) => Users.Values.FirstOrDefault(u => (string)u["org_account"] == (string)rn["NO"] && (int?)u["Account_status"] == 1);

        [Route("/register/realnameCheck")]
        public static object RegisterRealnameCheck(Request r)
        {
            JObject b = JsonBody(r);
            JObject rn = RealName((string)b["NO"], (string)b["ID"], (string)b["Name"]);
            if (rn == null) return Flag("1", "实名信息不存在");
            if ((string)rn["Type"] != (string)b["Type"]) return Flag("1", "用户类型错误");
            if (BoundUser(rn) != null) return Flag("1", "实名信息已被激活");
            string school = (string)rn["school"];
            var classes = (Lbox["classes"] ?? new JArray()).OfType<JObject>().Where(c => (string)c["school"] == school).ToList();
            var tuitions = (Lbox["tuitions"] ?? new JArray()).OfType<JObject>()
                .Where(t => classes.Any(c => (string)c["TuitionID"] == (string)t["TuitionID"])).ToList();
            JObject f = Flag("0");
            f["SchoolID"] = school;
            f["SchoolName"] = (string)Org(school)?["name"] ?? "";
            f["TuitionList"] = new JArray(tuitions.Select(t => new JObject { ["TuitionID"] = t["TuitionID"], ["TuitionName"] = t["TuitionName"] }));
            f["ClassList"] = new JArray(classes.Select(c => new JObject { ["TuitionID"] = c["TuitionID"], ["ClassID"] = c["class_id"], ["ClassName"] = c["class_name"] }));
            if ((string)b["Type"] == "1")
                f["SubjectList"] = new JArray((Lbox["subjects"] ?? new JArray()).OfType<JObject>()
                    .Where(s => tuitions.Any(t => (string)t["TuitionID"] == (string)s["TuitionID"]))
                    .Select(s => new JObject { ["SubjectID"] = s["SubjectID"], ["SubjectName"] = s["SubjectName"], ["TuitionID"] = s["TuitionID"] }));
            return f;
        }

        /// <summary>Binds the user to the real-name entry: type, school, classes (and subjects), activated.</summary>
        static void Bind(JObject u, JObject rn, IEnumerable<JObject> classes)
        {
            u["user_type"] = (string)rn["Type"] == "1" ? 27 : 26;
            u["school"] = rn["school"];
            u["name"] = rn["Name"];
            u["idcard"] = rn["ID"];
            u["org_account"] = rn["NO"];
            u["classes"] = new JArray(classes);
            u["Account_status"] = 1;
        }

        [Route("/register/eduInfoImperfect")]
        public static object RegisterEduInfoImperfect(Request r)
        {
            JObject b = JsonBody(r);
            JObject u = UserById((string)b["UserID"]);
            if (u == null) return Flag("1", "用户不存在");
            JObject rn = RealName((string)b["NO"], (string)b["ID"], (string)b["Name"]);
            if (rn == null) return Flag("1", "实名信息不存在");
            if (BoundUser(rn) != null && BoundUser(rn) != u) return Flag("1", "实名信息已被激活");
            IEnumerable<JObject> classes = (string)b["Type"] == "0"
                ? new[] { new JObject { ["class_id"] = b["ClassID"] } }
                : (b["ClassSubjectMapList"] ?? new JArray()).OfType<JObject>().Select(m => new JObject { ["class_id"] = m["ClassID"], ["subject_id"] = m["SubjectID"] });
            Bind(u, rn, classes);
            return Flag("0");
        }

        [Route("/foundpw/getUserNames")]
        public static object FoundUserNames(Request r)
        {
            string phone = (string)JsonBody(r)["Phone"];
            var names = Users.Values.Where(u => !string.IsNullOrEmpty(phone) && (string)u["cellphone"] == phone).Select(u => (string)u["account"]).ToList();
            if (names.Count == 0) return Flag("1", "该手机号码未注册");
            Console.WriteLine("user names for " + phone + ": " + string.Join(",", names));
            return Flag("0");
        }

        // ---- HttpUtils posts to serviceURL and userServiceURL (RegisterAndActivationService, UserService, HttpService) ----

        [Route("/service/")]
        [Route("/service")]
        public static object Service(Request r) => Gateway(r, new Dictionary<string, Func<Request, JObject, JToken>>
        {
            ["insertPortalUser"] = InsertPortalUser,
            ["accountVerify"] = (q, p) => Envelope(new JObject { ["result"] = UserByAccount((string)p["account"]) == null ? "1" : "0" }),
            ["emailVerify"] = (q, p) => Envelope(new JObject { ["result"] = Users.Values.Any(u => !string.IsNullOrEmpty((string)p["email"]) && (string)u["mail"] == (string)p["email"]) ? "1" : "0" }),
            ["accountActivation_step1"] = ActivationStep1,
            ["accountActivation_step2"] = ActivationStep2,
            ["user_getUserInfoByOrgAccount"] = UserInfoByOrgAccount,
            ["getProductListBySpaceIDProName"] = ProductListBySpaceIDProName,
        });

        [Route("/userservice/")]
        [Route("/userservice")]
        public static object UserServiceCalls(Request r) => Gateway(r, new Dictionary<string, Func<Request, JObject, JToken>>
        {
            ["user_modifyPwd"] = ModifyPwd,
            ["retrievePassword_genCheckValidateSN"] = GenCheckValidateSN,
            ["retrievePassword_validateClientSN"] = ValidateClientSN,
            ["retrievePassword_updatePW"] = UpdatePW,
        });

        /// <summary>body.content.result: 1 registered, 0 refused (the account is taken).</summary>
        static JToken InsertPortalUser(Request r, JObject p)
        {
            string account = (string)p["account"];
            if (string.IsNullOrEmpty(account) || UserByAccount(account) != null) return EnvelopeResult(0);
            JObject u = NewUser(account, (string)p["pwd"]);
            u["mail"] = p["email"] ?? "";
            u["idcard"] = p["idCard"] ?? "";
            if (!string.IsNullOrEmpty((string)p["realName"])) u["name"] = p["realName"];
            return EnvelopeResult(1);
        }

        /// <summary>result 2: no such real-name entry; 3: already in use; else the classes, semesters (and subjects) to choose from.</summary>
        static JToken ActivationStep1(Request r, JObject p)
        {
            JObject rn = RealName((string)p["orgAccount"], (string)p["idCard"], (string)p["name"]);
            if (rn == null) return Envelope(new JObject { ["result"] = 2 });
            JObject bound = BoundUser(rn);
            if (bound != null && (string)bound["user_id"] != (string)p["userId_P"]) return Envelope(new JObject { ["result"] = 3 });
            string school = (string)rn["school"];
            bool teacher = (string)rn["Type"] == "1";
            var c = new JObject
            {
                ["result"] = 1,
                ["userType"] = teacher ? 27 : 26,
                ["School_org_name"] = (string)Org(school)?["name"] ?? "",
                ["userId"] = string.IsNullOrEmpty((string)p["userId_P"]) ? null : p["userId_P"],
                ["classMapList"] = new JArray((Lbox["classes"] ?? new JArray()).OfType<JObject>().Where(x => (string)x["school"] == school)
                    .Select(x => new JObject { ["classId"] = x["class_id"], ["className"] = x["class_name"], ["nick"] = x["nick"] })),
                ["semesterMapList"] = new JArray((Lbox["semesters"] ?? new JArray()).OfType<JObject>().Select(s => new JObject { ["key"] = s["key"], ["val"] = s["val"] })),
            };
            if (teacher)
                c["subjectMapList"] = new JArray((Lbox["subjects"] ?? new JArray()).OfType<JObject>()
                    .Select(s => new JObject { ["subjectId"] = s["SubjectID"], ["subjectName"] = s["SubjectName"] }));
            return Envelope(c);
        }

        /// <summary>Binds the user (by userId, userId_P or account; a new account is made) to the real-name entry; content.success.</summary>
        static JToken ActivationStep2(Request r, JObject p)
        {
            JObject rn = RealName((string)p["orgAccount"], (string)p["idCard"], (string)p["name"]);
            JObject u = UserById((string)p["userId"]) ?? UserById((string)p["userId_P"]) ?? UserByAccount((string)p["account"]);
            if (rn == null || (BoundUser(rn) != null && BoundUser(rn) != u)) return Envelope(new JObject { ["success"] = false });
            if (u == null)
            {
                if (string.IsNullOrEmpty((string)p["account"]) || (string)p["password"] != (string)p["confirmPassword"]) return Envelope(new JObject { ["success"] = false });
                u = NewUser((string)p["account"], (string)p["password"]);
            }
            var subjects = (p["subjectMapList"] ?? new JArray()).OfType<JObject>().ToList();
            var classes = (p["classIdList"] ?? new JArray()).Select(id =>
            {
                JObject map = subjects.FirstOrDefault(m => (string)m["classId"] == (string)id);
                var c = new JObject { ["class_id"] = (string)id };
                JToken first = map?["subjectIds"]?.FirstOrDefault();
                if (first != null) c["subject_id"] = (string)first;
                return c;
            });
            Bind(u, rn, classes);
            if (!string.IsNullOrEmpty((string)p["mail"])) u["mail"] = p["mail"];
            return Envelope(new JObject { ["success"] = true, ["userId"] = u["user_id"] });
        }

        static JToken UserInfoByOrgAccount(Request r, JObject p)
        {
            JObject u = Users.Values.FirstOrDefault(x => (string)x["org_account"] == (string)p["orgAccount"]);
            if (u == null) return Envelope(null);
            var classes = (u["classes"] ?? new JArray()).OfType<JObject>().ToList();
            JArray subjects = new JArray(classes.Where(c => c["subject_id"] != null).Select(c => (string)c["subject_id"]).Distinct()
                .Select(id => new JObject { ["subject_id"] = id, ["subject_name"] = (string)(Lbox["subjects"] ?? new JArray()).OfType<JObject>().FirstOrDefault(s => (string)s["SubjectID"] == id)?["SubjectName"] }));
            string school = (string)u["school"];
            return Envelope(new JObject
            {
                ["teacherClassInfo"] = new JArray(classes.Select(c => new JObject { ["class_id"] = c["class_id"], ["class_name"] = (string)Class((string)c["class_id"])?["class_name"] })),
                ["studentInfo"] = (int)u["user_type"] == 26 ? subjects : new JArray(),
                ["teacherInfo"] = (int)u["user_type"] == 27 ? subjects : new JArray(),
                ["sysUser"] = new JObject
                {
                    ["user_id"] = int.Parse((string)u["user_id"]), ["Account_status"] = u["Account_status"], ["account"] = u["account"], ["name"] = u["name"],
                    ["mail"] = u["mail"], ["cellphone"] = u["cellphone"], ["org_account"] = u["org_account"], ["user_type"] = u["user_type"],
                    ["School_Org_id"] = int.TryParse(school, out int s) ? s : 0, ["School_org_name"] = (string)Org(school)?["name"],
                },
            });
        }

        /// <summary>content {result: bool, info}.</summary>
        static JToken ModifyPwd(Request r, JObject p)
        {
            JObject u = UserByAccount((string)p["account"]);
            if (u == null) return Envelope(new JObject { ["result"] = false, ["info"] = "用户不存在" });
            if ((string)u["password"] != (string)p["oldPwd"]) return Envelope(new JObject { ["result"] = false, ["info"] = "原密码错误" });
            u["password"] = p["pwd"];
            return Envelope(new JObject { ["result"] = true, ["info"] = "修改成功" });
        }

        /// <summary>Makes a serial number for the user with that e-mail (shown on the server's console as the mail it sends).</summary>
        static JToken GenCheckValidateSN(Request r, JObject p)
        {
            string mail = (string)p["email"];
            JObject u = Users.Values.FirstOrDefault(x => !string.IsNullOrEmpty(mail) && (string)x["mail"] == mail);
            if (u == null) return Envelope(new JObject { ["success"] = false, ["randomId"] = null, ["userId"] = null });
            string randomId = Guid.NewGuid().ToString("N"), sn = Digits(6);
            recoveries[randomId] = new KeyValuePair<string, string>((string)u["user_id"], sn);
            Console.WriteLine("password recovery mail to " + mail + ": " + sn);
            return Envelope(new JObject { ["success"] = true, ["randomId"] = randomId, ["userId"] = u["user_id"] });
        }

        static JToken ValidateClientSN(Request r, JObject p)
        {
            string randomId = (string)p["randomId"];
            bool ok = randomId != null && recoveries.TryGetValue(randomId, out var rec) && rec.Key == (string)p["userId"] && rec.Value == (string)p["clientSN"];
            return Envelope(new JObject { ["success"] = ok, ["randomId"] = randomId, ["userId"] = p["userId"] });
        }

        static JToken UpdatePW(Request r, JObject p)
        {
            string randomId = (string)p["randomId"];
            JObject u = UserById((string)p["userId"]);
            bool ok = u != null && randomId != null && recoveries.TryGetValue(randomId, out var rec) && rec.Key == (string)u["user_id"]
                && !string.IsNullOrEmpty((string)p["password"]) && (string)p["password"] == (string)p["confirmPassword"];
            if (ok)
            {
                u["password"] = p["password"];
                recoveries.Remove(randomId);
            }
            return Envelope(new JObject { ["success"] = ok });
        }
    }
}
