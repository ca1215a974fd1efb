/*
 * StaticData supplies fixed sample results in place of service replies: a signed-in user with
 * organizations, spaces, apps and classes, a list of blackboard notices, activation, registration
 * and validation answers, paged app-market listings and resource entries. The methods share no
 * fields and keep no state between calls, so they can be called in any order and any number of
 * times. Only the two market methods read their arguments, and then only PageIndex, PageSize and,
 * for the search, KeyWord. The ticket, organization and space parameters are accepted but never
 * read, and the ActivationInfo passed to Activation, Register and Validate is never read either,
 * so a null argument does not change the result.
 */
using SchoolbagControl.Model.ServiceData;
using SchoolbagControl.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// Sample data for the client. Almost every method builds its data anew on each call;
    /// Activation, Register and Validate are instance methods, the rest are static.
    /// </summary>
    public class StaticData
    {
        #region 根据账号密码获取登录空间
        /// <summary>
        /// 获取当前App用户
        /// </summary>
        /// <returns></returns>
        public static UsersInfo GetUserInfo()
        {
            // Builds a new object graph on every call, so a caller can change the result without
            // affecting later calls.
            UsersInfo model = new UsersInfo();
            //组织机构空间
            model.OrganInfo = new UserOrganizationscs()
            {
                Organization=new List<Organization>()
                {
                    new Organization()
                    {
                          // This organization has OrganType.Province, which is the type
                          // DefaultOrgan selects further down.
                          Name="教育厅",
                          ID="01",
                          OrganType=OrganType.Province,
                          ImgURI="",
                          Spaces= new List<Space>()
                          {
                              new Space(){
                                   // Web and exe entries go into this List<AppProduct> alongside
                                   // plain AppProduct items. Code that needs Height, Width, Url or
                                   // AppFullFileName has to check the runtime type of each entry.
                                   Apps=new List<AppProduct>(){
                                       new AppProduct{
                                           
                                           // Every app in this space sets SpaceID "11" and
                                           // OrganiztionId "01" to match the space and
                                           // organization that contain it. New apps added here
                                           // need the same pair.
                                           Name="黑板",
                                           ID="3450BAE1-803A-43CB-BC5E-88klj1208826",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                           ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=032df51c8694a4c20a23e02b3acc1ad5/aa64034f78f0f7367a6658120b55b319ebc4130c.jpg",
                                            FileName=""
                                       },
                                       new AppProduct{     
                                           Name="我的教案",
                                           ID="108A028A-97EB-4E40-82A5-483C6BF3E43D",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                           ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=032df51c8694a4c20a23e02b3acc1ad5/aa64034f78f0f7367a6658120b55b319ebc4130c.jpg",
                                            FileName=""
                                       },
                                       new AppProduct{
                                           
                                           Name="我的资源",
                                           ID="CA96DFDD-16E8-46DA-888F-6325jkl507B2",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                           ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=032df51c8694a4c20a23e02b3acc1ad5/aa64034f78f0f7367a6658120b55b319ebc4130c.jpg",
                                            FileName=""
                                       },
                                       new AppProduct{
                                          
                                           Name="消息",
                                           ID="B2A8296F-24B7-4950-AD11-2FB17169067e",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                            ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=de60246f500fd9f9a01752691115d52a/0df431adcbef76097eae928c2fdda3cc7cd99e7f.jpg",
                                            FileName=""
                                       },
                                       new AppProduct{
                                           
                                           Name="作业",
                                           ID="368A0609-2D4E-4860-9173-A522B7EF8DDD",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                           ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=de60246f500fd9f9a01752691115d52a/0df431adcbef76097eae928c2fdda3cc7cd99e7f.jpg",
                                            FileName=""
                                       },

                                        new AppProduct{
                                           
                                           Name="作业本",
                                           ID="368A0609-2D4E-4860-9173-A522B7EF8DDD",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                           ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=de60246f500fd9f9a01752691115d52a/0df431adcbef76097eae928c2fdda3cc7cd99e7f.jpg",
                                            FileName=""
                                       },

                                       #region web

                                        new WebPageAppInfo
                                        {
                                            Name = "WEB",
                                            ID = "1141",
                                            SpaceID = "11",
                                            OrganiztionId = "01",
                                            ImgURI = "http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                            FileName = "",
                                            Height = 500,
                                            Width = 800,
                                            Url = "http://www.baidu.com"

                                        },
                                        new WebPageAppInfo
                                        {
                                            Name = "课外阅读",
                                            ID = "14",
                                            SpaceID = "11",
                                            OrganiztionId = "01",
                                            ImgURI = "http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                            FileName = "",
                                             Height = 500,
                                            Width = 800,
                                            Url = "http://www.baidu.com"
                                        },

                                        #endregion
                                       new AppProduct{
                                           
                                           Name="课程表",
                                           ID="58DB76E8-FB8A-4C87-A386-2EE17E96C777",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                           ImgURI="http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                            FileName=""
                                       },
                                       new AppProduct{
                                           
                                           Name="教师黑板",
                                           ID="4580BAE1-803A-43CB-BC5E-880BE8A18827",
                                           SpaceID="11",
                                           OrganiztionId="01",
                                           ImgURI="http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                            FileName=""
                                       },
                                       #region exe

                                         new ExeAppInfo
                                        {
                                            Name = "QQ",
                                            ID = "115",
                                            SpaceID = "11",
                                            OrganiztionId = "01",
                                            ImgURI = "http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                            FileName = "http://dldir1.qq.com/qqfile/qq/QQ2013/2013Beta5/6970/QQ2013Beta5.exe",
                                             AppFullFileName="http://dldir1.qq.com/qqfile/qq/QQ2013/2013Beta5/6970/QQ2013Beta5.exe"

                                        },
                                        new ExeAppInfo
                                        {
                                            Name = "驱动精灵",
                                            ID = "116",
                                            SpaceID = "11",
                                            OrganiztionId = "01",
                                            ImgURI = "http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                            FileName = " http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U.exe",
                                            AppFullFileName="http://files.example/bag/FileSave/驱动.zip"
                                        },
                                        #endregion
                                       }, 
                                       SpaceType=SpaceType.Common,
                                       ID="11",
                                       ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=de60246f500fd9f9a01752691115d52a/0df431adcbef76097eae928c2fdda3cc7cd99e7f.jpg",
                                       Name="名师空间",
                              },
                                new Space(){
                                   Apps=new List<AppProduct>(){
                                       #region MyRegion
                                       new AppProduct{
                                          
                                           // Apps in space "12" of organization "01" carry SpaceID
                                           // "12" and OrganiztionId "01", matching their
                                           // container.
                                           Name="教育",
                                           ID="12",
                                           SpaceID="12",
                                           OrganiztionId="01",
                                           ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=032df51c8694a4c20a23e02b3acc1ad5/aa64034f78f0f7367a6658120b55b319ebc4130c.jpg",
                                            FileName=""
                                       },
                                       new AppProduct{
                                          
                                           Name="驾校联系",
                                           ID="13",
                                           SpaceID="12",
                                           OrganiztionId="01",
                                           ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=de60246f500fd9f9a01752691115d52a/0df431adcbef76097eae928c2fdda3cc7cd99e7f.jpg",
                                            FileName=""
                                       },
                                       #endregion
                                       }, SpaceType=SpaceType.Nomal,
                                       ID="12",
                                       ImgURI="http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                       Name="个性空间",
                              },
                             new Space(){
                                   SpaceType=SpaceType.Nomal,
                                       Name="我的空间",
                                       ID="13",
                                        ImgURI="http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                              }


                          }
                    },
                    new Organization(){
                          Name="滨海市教育局",
                          ID="11",
                          OrganType=OrganType.City, 
                           ImgURI="",
                          Spaces= new List<Space>(){
                             new Space(){
                                // Organization "11" has one space, and it holds three plain
                                // AppProduct entries with no web or exe entries, so runtime type
                                // checks for WebPageAppInfo or ExeAppInfo find nothing in it. Each
                                // of the two organizations has exactly one space with
                                // SpaceType.Common: "11" in organization "01" and "111" here.
                                // Organization "01" also has two Nomal spaces, and space "13" is
                                // the only space in either organization whose initializer sets no
                                // Apps list.
                                Apps = new List<AppProduct>(){
                                   new AppProduct{
                                       // Apps in organization "11" use SpaceID "111" and IDs
                                       // "1111" to "1113". Keep those container IDs when adding
                                       // entries here.
                                       Name="黑板",
                                       ID="1111",
                                       SpaceID="111",
                                       OrganiztionId="11",
                                         ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=032df51c8694a4c20a23e02b3acc1ad5/aa64034f78f0f7367a6658120b55b319ebc4130c.jpg",
                                                FileName="" },
                                  new AppProduct{
                                      Name="消息",
                                      ID="1112",
                                      SpaceID="111",
                                       OrganiztionId="11",
                                         ImgURI="http://f.hiphotos.baidu.com/album/w%3D2048/sign=de60246f500fd9f9a01752691115d52a/0df431adcbef76097eae928c2fdda3cc7cd99e7f.jpg",
                                                FileName="" },
                                  new AppProduct{
                                      Name="作业",
                                      ID="1113",
                                      SpaceID="111",     
                                      OrganiztionId="11",
                                     ImgURI="http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg",
                                            FileName=""  }
                                },SpaceType=SpaceType.Common, 
                                ID = "111", 
                                ImgURI = "http://g.hiphotos.baidu.com/album/w%3D2048/sign=b12c205c9f2f07085f052d00dd1cb999/472309f79052982244f40bd0d6ca7bcb0b46d4d9.jpg", 
                                Name = "名师空间"}
                        }
                    }

                },
                DefaultOrgan = OrganType.Province
            };
            //用户信息
            UserEntity user = new UserEntity()
            {
                ID = "7453",
                Account = "123456",
                Name = "李四-教师",
                UserTicket = "bbcc",
                UserType = UserType.Teacher,
                UserClasses = new List<UserClasses>() 
                 {
                     new UserClasses()
                     { 
                         // Tickets built with Guid.NewGuid() change on every call. Only fixed
                         // tickets such as "bbcc" and "ddgg" stay the same between calls, so don't
                         // keep or compare generated tickets across calls.
                         ID="cls1",
                         Name="鸿鹄班级",
                         AllTeachers = new List<UserEntity>()
                         {
                             new UserEntity()
                             {
                                 // The logged-in user (ID "7453", account "123456", ticket "bbcc")
                                 // also appears in the member lists of both classes, so a lookup
                                 // by ID finds the current user inside a class. In cls2 that ID is
                                 // listed under both AllTeachers and AllStudents.
                                 Account="tea1",
                                 UserType=UserType.Teacher,
                                 ID="tea1",
                                 Name="长得去",
                                 UserTicket="bbbbbbb"
                             },
                              new UserEntity()
                             {
                                 ID="7453",
                                 UserType=UserType.Teacher,
                                 Account="123456",
                                 Name="李四-教师",
                                 UserTicket="bbcc"
                             },
                             new UserEntity()
                             {
                                 Account="tea1",
                                 UserType=UserType.Teacher,
                                 ID="tea1",
                                 Name="长得去",
                                 UserTicket="bbbbbbb"
                             }
                         },
                         AllStudents = new List<UserEntity>()
                         {
                             new UserEntity()
                             {
                                    // Student accounts stu1 to stu4 each use the same string for
                                    // Account and ID.
                                    Account="stu1",
                                 UserType=UserType.Student,
                                 ID="stu1",
                                 Name="彤彤",
                                 UserTicket=Guid.NewGuid().ToString()
                             },
                              new UserEntity()
                             {
                                  Account="stu2",
                                 UserType=UserType.Student,
                                 ID="stu2",
                                 Name="蛋蛋",
                                 UserTicket=Guid.NewGuid().ToString()
                             },
                               new UserEntity()
                             {
                                ID="xueshen1",
                                 Account="123456",
                                 Name="张三",
                                 UserType=UserType.Student,
                                 UserTicket="ddgg"
                             }
                         }
                     },
                      new UserClasses()
                     { 
                         ID="cls2",
                         Name="元力班级",
                          AllTeachers = new List<UserEntity>()
                         {
                             new UserEntity()
                             {
                                  // This teacher's Account and ID differ, unlike the student
                                  // entries, so a search must use the field it is keyed on and not
                                  // swap one value for the other. Account "123456" occurs for more
                                  // than one entry across both classes and under both user types.
                                  // In cls1 it belongs to the teacher with ID "7453" and to the
                                  // student with ID "xueshen1", so matching on Account alone can
                                  // return either; ID or ticket separates them.
                                  Account="tea3",
                                 UserType=UserType.Teacher,
                                 ID="tea4",
                                 Name="嗯嗯",
                                 UserTicket=Guid.NewGuid().ToString()
                             },
                                new UserEntity()
                             {
                                ID="laoshi2",
                                Account="123d456",
                                 Name="李四34",
                                 UserTicket=Guid.NewGuid().ToString(),
                                 UserType=UserType.Teacher
                             },
                               new UserEntity()
                             {
                                ID="7453",
                                Account="123456",
                                 Name="李四",
                                 UserTicket="bbcc"
                             }
                         },
                         AllStudents = new List<UserEntity>()
                         {
                             new UserEntity()
                             {
                                 // Each class lists three teachers and three students, so
                                 // cls2.AllStudents.Count is 3. In cls2 the entry with ID "7453"
                                 // is the last item of both lists, and a search that stops at the
                                 // first match in AllTeachers never reaches its student copy.
                                 Account="stu3",
                                 UserType=UserType.Student,
                                 ID="stu3",
                                 Name="哪里",
                                 UserTicket=Guid.NewGuid().ToString()
                             },
                              new UserEntity()
                             {
                                 Account="stu4",
                                 UserType=UserType.Student,
                                 ID="stu4",
                                 Name="咳咳",
                                 UserTicket=Guid.NewGuid().ToString()
                             },
                              new UserEntity()
                             {
                                 ID="7453",
                                  UserType=UserType.Student,
                                 Account="123456",
                                 Name="李四",
                                 UserTicket="bbcc"
                             }
                         }
                     }
                 }
            };
            // Attaching the user to the model here lets callers read OrganInfo and UserInfo from
            // one object.
            model.UserInfo = user;
            // A new header is built on each call and only State is assigned, so any other
            // ResponseHeader members keep whatever defaults that type gives them.
            ResponseHeader header = new ResponseHeader();
            // The header is set to Success so callers that check State before reading the data
            // take the success path.
            header.State = MsgState.Success;
            // Callers read the outcome through model.ResHerder.State, spelled as the property is
            // named. Attaching the header last does not change the result, because nothing in this
            // method reads it before the return.
            model.ResHerder = header;
            // The model reaches the caller with OrganInfo, UserInfo and ResHerder all set. Worked
            // count for space "11" of organization "01": six plain apps, then two WebPageAppInfo,
            // then two more plain apps, then two ExeAppInfo, so
            // Organization[0].Spaces[0].Apps.Count is 12, and only the entries at indices 6, 7, 10
            // and 11 carry the subtype fields. Organization[1].Spaces[0].Apps.Count is 3.
            return model;
        }
        #region 黑板
        /// <summary>
        /// Builds fourteen notices with ShareID "11" to "24", in that order. In the SendTime
        /// format, ':' is the culture's time separator, not a literal colon, and the hyphens are
        /// literal. A parser must use the same format and culture. With an invariant-culture colon,
        /// 14:05:09 prints its time part as "14-05-09" after the ':'.
        /// </summary>
        public static List<GetBlackboard> GetBlackboardMoth()
        {
            // Each entry calls DateTime.Now on its own, so entries built across a second boundary
            // can carry different SendTime values.
            List<GetBlackboard> modelByMoth = new List<GetBlackboard>()
            {
                new GetBlackboard
                {
                    // All fourteen notices set Flag to BooleanType.Yes, so filtering on Flag keeps
                    // every entry. SendTime is text, not a DateTime. Because every entry uses the
                    // same format in the same culture, with year first and two-digit 24-hour
                    // fields, ordinal string order matches time order. For example, a time part of
                    // "09-59-59" sorts before "10-00-00".
                    Title="fuck",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="11"
                },
                new GetBlackboard
                {
                    Title="fuck1",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="12"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="13"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="14"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="15"
                },
                new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="16"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="17"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="18"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="19"
                },
                new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="20"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="21"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="22"
                },
                 new GetBlackboard
                {
                    Title="fuck2",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="23"
                },
                new GetBlackboard
                {
                    Title="fuck3",
                    SendTime=DateTime.Now.ToString("yyyy-MM-dd:HH-mm-ss"),
                    Flag=BooleanType.Yes,
                    ShareID="24"
                }
            };
            // The returned list holds the same notice objects as modelByMoth, in the same order.
            List<GetBlackboard> board_Return = new List<GetBlackboard>();
            // The loop walks modelByMoth by position, so board_Return keeps ShareID "11" at index
            // 0 and "24" at index 13.
            foreach (var item in modelByMoth)
            {
                // Nothing is filtered or changed on the way, so the result has the same fourteen
                // entries as the initializer list.
                board_Return.Add(item);
            }
            // modelByMoth is local and is not returned, so the caller holds the only reference to
            // the returned list. Adding or removing entries there cannot affect later calls, which
            // build everything again.
            return board_Return;
        }

        #endregion
        #endregion
        #region 激活注册验证
        /// <summary>
        /// Instance method, unlike most members, so callers need a StaticData object. It always
        /// reports MsgState.Success, whatever ActivationInfo is passed.
        /// </summary>
        public ResponseHeader Activation(ActivationInfo ai)
        {
            // Builds a new header on each call, so callers can change State without affecting
            // other calls.
            return new ResponseHeader()
            {
                State =  MsgState.Success 
            };
        }
        /// <summary>
        /// Instance method that always reports MsgState.Success, whatever ActivationInfo is passed.
        /// </summary>
        public ResponseHeader Register(ActivationInfo ai)
        {
            // ai is never dereferenced, so a null or empty ActivationInfo still yields a Success
            // header, exactly as Activation does.
            return new ResponseHeader()
            {
                State = MsgState.Success
            };
        }
        /// <summary>
        /// Instance method that returns organization "001" with a teacher user type and new class
        /// and lesson lists on each call.
        /// </summary>
        public UserValidate Validate(ActivationInfo ai)
        {
            // The organization, class list and lesson list are new on each call and do not depend
            // on ai. Every class after the first has Id "031" and the same name, and every lesson
            // has ID "00" and the same name. Selecting by ID therefore can't tell those entries
            // apart, and only list position distinguishes them. ActivaInit returns the same shape
            // with distinct class and lesson IDs and organization "001" under a different name.
            return new UserValidate()
            {
                UserOrgan = new Organization() { ID = "001", Name = "星光实验学校" },
                UserClasses = new List<ViewModel.Classes>()
                {
                    new ViewModel.Classes(){Name="初一二班",Id="012"},new ViewModel.Classes(){Name="初三二班",Id="031"},
                     new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                                                           new ViewModel.Classes(){Name="初三二班",Id="031"},
                },
                UserType = UserType.Teacher,
                UserLessones = new List<ViewModel.LessonInfo>()
                {
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"},
                    new ViewModel.LessonInfo(){ID="00",Name="语文"}
                }
            };
        }

        /// <summary>
        /// 激活前初使化
        /// </summary>
        /// <returns></returns>
        public static UserValidate ActivaInit()
        {
            // Lesson IDs are strings, "001" to "009" and then "0010" to "0013". Compare them as
            // text, not numbers. An ordinal sort by ID puts "0010" to "0013" between "001" and
            // "002".
            return new UserValidate()
            {
                UserOrgan = new Organization() { ID = "001", Name = "待验证" },
                UserClasses = new List<ViewModel.Classes>()
                {
                    new ViewModel.Classes(){Name="初一一班",Id="012"},new ViewModel.Classes(){Name="初一二班",Id="0311"},
                     new ViewModel.Classes(){Name="初一三班",Id="0312"},
                     new ViewModel.Classes(){Name="初二一班",Id="0313"},
                     new ViewModel.Classes(){Name="初二二班",Id="0314"},
                     new ViewModel.Classes(){Name="初二三班",Id="0315"},
                     new ViewModel.Classes(){Name="初三一班",Id="0316"},
                     new ViewModel.Classes(){Name="初三二班",Id="0317"}
                },
                UserType = UserType.Teacher,
                UserLessones = new List<ViewModel.LessonInfo>()
                {
                      new ViewModel.LessonInfo(){ID="001",Name="语文"},
                     new ViewModel.LessonInfo(){ID="002",Name="数学"},
                    new ViewModel.LessonInfo(){ID="003",Name="英语"},
                    new ViewModel.LessonInfo(){ID="004",Name="物理"},
                    new ViewModel.LessonInfo(){ID="005",Name="化学"},
                    new ViewModel.LessonInfo(){ID="006",Name="政治"},
                    new ViewModel.LessonInfo(){ID="007",Name="历史"},
                    new ViewModel.LessonInfo(){ID="008",Name="地理"},
                    new ViewModel.LessonInfo(){ID="009",Name="美术"},
                    new ViewModel.LessonInfo(){ID="0010",Name="音乐"},
                    new ViewModel.LessonInfo(){ID="0011",Name="生物"},
                    new ViewModel.LessonInfo(){ID="0012",Name="信息"},
                    new ViewModel.LessonInfo(){ID="0013",Name="体育"}
                }
            };
        }
        #endregion
        #region 老师端应用包市场
        /// <summary>
        /// PageIndex is 1-based. With the three sample entries and PageSize 2, page 1 returns QQ
        /// and 驱动, page 2 returns only google, and page 3 is empty.
        /// </summary>
        public static AppsearchEntity GetSeacherApp(string UserTicket, string OrganiztionId, string SpaceID, int PageIndex, int PageSize, string KeyWord)
        {
            // Every call builds a new list, and the paging below replaces it with a page-sized
            // copy, so nothing carries over between calls.
            var a = new AppsearchEntity()
            {
                AppsearchItemEntityList = new List<AppsearchItemEntity>()
                {
                       new AppsearchItemEntity
                       {
                           // The AppType 3 entries provide a download address in FileName. The
                           // AppType 1 entry leaves FileName unset and provides WebURL, Height and
                           // Width instead.
                           AppType=3,
                           Assess="5",
                           Author="张三",
                           Description="该软件相当的强大",
                           DownloadedIts=10,
                           FileName="http://softdownload.hao123.com/hao123-soft-online-bcs/soft/Q/2013-07-23_QQ2013Beta6.exe",
                           HasDownload=false,
                           ID="1",
                           ImgURI="http://soft.hao123.com/uploads/2013/0601/NTBjNThkMTQ5ZTI5NmVlZjM3Zjc5MzRmNTlhNmNmZjI=.png",
                           Name="QQ",
                           OrganiztionId="01",
                           SpaceID="13",
                           Size=10,
                           Version="1.1.0",
                       }
                       ,
                      new AppsearchItemEntity
                          {
                              AppType=3,
                           Assess="5",
                           Author="驱动",
                           Description="该软件相当的强大",
                           DownloadedIts=10,
                           FileName="http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U2.exe",
                           HasDownload=false,
                           ID="2",
                           ImgURI="http://imgad0.pconline.com.cn/ivy/image/20136/18/13715491239570.jpg",
                           Name="驱动",
                           OrganiztionId="01",
                           SpaceID="12",
                           Size=10,
                           Version="1.1.0"
                          }
                          ,
                          new AppsearchItemEntity
                          {
                              AppType=1,
                              Assess="5",
                           Author="王五",
                           Description="该软件相当的强大",
                           DownloadedIts=10,
                        
                           HasDownload=false,
                           ID="1",
                           ImgURI="http://www.google.com.hk/logos/doodles/2013/rosalind_franklins_93rd_birthday-2002005-hp.jpg",
                           Name="google",
                           OrganiztionId="01",
                           SpaceID="12",
                           Size=10,
                           Version="1.1.0",
                           WebURL="http://www.google.com.hk/",
                           Height=700,
                           Width=1000
                          }
                }
            };
            // Only null or "" skips the filter. A whitespace KeyWord still filters, and no sample
            // name here contains a space, so it yields an empty list.
            if (string.IsNullOrEmpty(KeyWord))
            {
                // Skip treats a negative count as zero, so PageIndex 0 or below returns the first
                // page. Take with PageSize 0 or below returns an empty list.
                a.AppsearchItemEntityList = a.AppsearchItemEntityList.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
            }
            else
            {
                // The filter runs before paging, so PageIndex and PageSize count only matching
                // entries. String.Contains is ordinal and case-sensitive: "QQ" and "goo" match,
                // but "qq" and "Goo" do not. With KeyWord "驱", PageIndex 1 and PageSize 10, one
                // entry comes back, and PageIndex 2 gives an empty list.
                a.AppsearchItemEntityList = (a.AppsearchItemEntityList.Where(m => m.Name.Contains(KeyWord)).Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList());
            }
            // Only the list on the entity built at the top is replaced, and this method sets no
            // other AppsearchEntity members. In the paging above, (PageIndex - 1) * PageSize is
            // int arithmetic. In the default unchecked context, a large product wraps around. For
            // example, PageIndex 1073741825 with PageSize 2 gives 1073741824 * 2, which wraps to
            // -2147483648, and Skip treats that as zero, so the first page comes back. With
            // KeyWord "o", only the third entry's name contains it, so PageIndex 1 with any
            // positive PageSize returns one entry.
            return a;
        }

        /// <summary>
        /// 应用包市场最新应用
        /// </summary>
        /// <param name="UserTicket"></param>
        /// <param name="OrganiztionId"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <returns></returns>
        public static AppsearchEntity GetLoastApp(string UserTicket, string OrganiztionId, string SpaceID, int PageIndex, int PageSize)
        {
            // Same three entries as the search market, except that the QQ entry has SpaceID "12".
            var a = new AppsearchEntity()
            {
                AppsearchItemEntityList = new List<AppsearchItemEntity>()
                {
                       new AppsearchItemEntity
                       {
                           // All three entries here carry SpaceID "12" and OrganiztionId "01". The
                           // SpaceID and OrganiztionId arguments are not read, so passing any
                           // other space or organization still returns these same entries. The two
                           // AppType 3 entries supply FileName, and the AppType 1 entry supplies
                           // WebURL, Height and Width instead.
                           AppType=3,
                           Assess="5",
                           Author="张三",
                           Description="该软件相当的强大",
                           DownloadedIts=10,
                           FileName="http://softdownload.hao123.com/hao123-soft-online-bcs/soft/Q/2013-07-23_QQ2013Beta6.exe",
                           HasDownload=false,
                           ID="1",
                           ImgURI="http://soft.hao123.com/uploads/2013/0601/NTBjNThkMTQ5ZTI5NmVlZjM3Zjc5MzRmNTlhNmNmZjI=.png",
                           Name="QQ",
                           OrganiztionId="01",
                           SpaceID="12",
                           Size=10,
                           Version="1.1.0",
                       }
                       ,
                      new AppsearchItemEntity
                          {
                              AppType=3,
                           Assess="5",
                           Author="驱动",
                           Description="该软件相当的强大",
                           DownloadedIts=10,
                           FileName="http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U2.exe",
                           HasDownload=false,
                           ID="2",
                           ImgURI="http://imgad0.pconline.com.cn/ivy/image/20136/18/13715491239570.jpg",
                           Name="驱动",
                           OrganiztionId="01",
                           SpaceID="12",
                           Size=10,
                           Version="1.1.0"
                          }
                          ,
                          new AppsearchItemEntity
                          {
                              AppType=1,
                              Assess="5",
                           Author="王五",
                           Description="该软件相当的强大",
                           DownloadedIts=10,
                        
                           HasDownload=false,
                           ID="1",
                           ImgURI="http://www.google.com.hk/logos/doodles/2013/rosalind_franklins_93rd_birthday-2002005-hp.jpg",
                           Name="google",
                           OrganiztionId="01",
                           SpaceID="12",
                           Size=10,
                           Version="1.1.0",
                           WebURL="http://www.google.com.hk/",
                           Height=700,
                           Width=1000
                          }
                }
            };

            // Uses the same 1-based paging as GetSeacherApp but never filters. PageIndex 1 with
            // PageSize 3 returns all three entries.
            a.AppsearchItemEntityList = a.AppsearchItemEntityList.Skip((PageIndex - 1) * PageSize).Take(PageSize).ToList();
            // Worked paging: PageIndex 2 with PageSize 2 skips 2 and takes 2, leaving only the
            // third entry. PageIndex 1 with PageSize 0 gives an empty list. PageIndex 3 with
            // PageSize -1 computes Skip(-2), which acts as zero, then Take(-1), which returns
            // nothing, so the list is empty too.
            return a;
        } 
        #endregion
        #region 应用包资源库

        /// <summary>
        /// Returns five resource entries, all with Image, Attach, ID "111" and SortID "5024".
        /// </summary>
        public static List<AppResourceInfo> Getrose()
        {

            // Every field set in these five initializers is the same from entry to entry,
            // including Title and the empty Description, so the entries differ only by their
            // position in the list and their object identity.
            List<AppResourceInfo> model = new List<AppResourceInfo>
                 {
                      
                                         new AppResourceInfo  { Title = "fuck",Description="",Image="http://www.google.com.hk/logos/doodles/2013/rosalind_franklins_93rd_birthday-2002005-hp.jpg",ID="111", SortID = "5024", Attach = "http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U2.exe" },
                              new AppResourceInfo   {     Title = "fuck",Description="",Image="http://www.google.com.hk/logos/doodles/2013/rosalind_franklins_93rd_birthday-2002005-hp.jpg", ID="111", SortID = "5024" ,Attach = "http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U2.exe"},
                              new AppResourceInfo   {    Title = "fuck",Description="",Image="http://www.google.com.hk/logos/doodles/2013/rosalind_franklins_93rd_birthday-2002005-hp.jpg", ID="111", SortID = "5024" ,Attach = "http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U2.exe"},
                              new AppResourceInfo  {     Title = "fuck",Description="",Image="http://www.google.com.hk/logos/doodles/2013/rosalind_franklins_93rd_birthday-2002005-hp.jpg", ID="111", SortID = "5024" ,Attach = "http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U2.exe"},
                              new AppResourceInfo   {     Title = "fuck",Description="",Image="http://www.google.com.hk/logos/doodles/2013/rosalind_franklins_93rd_birthday-2002005-hp.jpg", ID="111", SortID = "5024" ,Attach = "http://liveupdate6.drivergenius.com/InstallCountSoftSet.aspx?softid=10&uri=http://file.mydrivers.com/DG2013SP2_1200U2.exe"}    
              };
            // The copy holds the same AppResourceInfo objects as model, in the same order.
            List<AppResourceInfo> model1 = new List<AppResourceInfo>();
            // The loop visits model in index order, so model1 gets the five entries in the order
            // they were declared.
            foreach (AppResourceInfo item in model)
            {
                // Each entry is appended without filtering, so model1.Count is 5, the same as
                // model.
                model1.Add(item);
            }
            // model stays local and is not returned, so the caller's list is separate from it. A
            // new list is built on each call, so changing the returned list does not affect later
            // calls.
            return model1;

        }
        #endregion 
    }

}
