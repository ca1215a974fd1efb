/*
 * Manages a subject-tool object whose init data is kept in a text file and whose content lives in
 * a native document window driven through LearningApi. Load reads the file named by
 * ResourceFileName into InitID and SaveFile writes such text back, while the document methods
 * create, fill, open, save and resize the native window given its handle. Calls wrapped in try
 * blocks log failures at Info level, and those that return a value then give IntPtr.Zero or 0
 * instead.
 */
using System;
using System.Collections.Generic;
using DorlaTo.Model.ResModel;
using DorlaTo.Platform.Core;
using DorlaTo.Model.TeachModel;
using DorlaTo.Model.TeachModel.Object;
using DorlaTo.Common;
using DorlaTo.ICore.Bus;
using DorlaTo.ICore.ITeach;
using log4net;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using DorlaTo.Platform.Core.App;
using System.Windows.Forms;
using DorlaTo.Common.FileHelper;
using DorlaTo.Model.ServerModel;
using System.Drawing;
using Newtonsoft.Json;
using System.Runtime.Remoting.Messaging;
namespace DorlaTo.ModelService.TeachAction.ObjectAction
{
    /// <summary>
    /// 课程编辑器开发提供的学科工具对象
    /// </summary>
    public class SubjectToolObjectAction : ObjectBaseAction
    {
        private static ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        static List<int> _GeometryDtas = new List<int> { 45432, 45433, 45445, 45434, 45435, 45436, 45437, 45444, 45438, 45439, 45440, 45441, 45442, 45443 };
        static List<int> _OtherDtas = new List<int> {};
        public SubjectToolObjectAction()
        {
           
        }

        #region implicit
        /// <summary>
        /// 保存
        /// </summary>
        public override void Save(TeachObjectBase obj)
        {
            base.Save(obj);
        }
        /// <summary>
        /// 保存工具数据到文件
        /// </summary>
        public void SaveFile(string filename, string context)
        {
            // StreamWriter replaces any existing file with the full context string.
            StreamWriter stm = new StreamWriter(filename);
            stm.Write(context);
            stm.Close();
        }
        /// <summary>
        /// 自定义对象加载
        /// </summary>
        /// <param name="obj"></param>
        public override void Load(TeachObjectBase obj)
        {
            base.Load(obj);
            // obj must be a SubjectToolObject; any other type makes the as cast yield null and the
            // next line throw.
            SubjectToolObject toolObj = obj as SubjectToolObject;
            
            //读取文件
            string filename = toolObj.ResourceFileName;
           StreamReader stm = new StreamReader(filename);
            toolObj.InitID = stm.ReadToEnd();
            stm.Close();
            // Marks the object as loaded from file, after InitID has been read.
            toolObj.NewObj = false;
        }


        #endregion implicit

        #region 组合对象工具

        public nint CreateDsfCanvas(nint handle,Rectangle rect )
        {
            nint result = CreateDocment(handle, rect);
            return result;
        }
        /// <summary>
        /// 创建工具对象，
        /// </summary>
        /// <param name="handle">创建的工具窗口句柄</param>
        /// <returns>创建的文档窗口句柄</returns>
        public nint CreateDocment(nint handle, Rectangle rect)
        {
            nint result = IntPtr.Zero;
            try
            {
                // Rectangle edges map directly to RECT; Right and Bottom are derived edges, e.g. a
                // 600x400 rectangle at (10,20) gives right 610 and bottom 420.
                LearningApi.RECT rectTmp;
                rectTmp.left = rect.Left;
                rectTmp.top = rect.Top;
                rectTmp.right = rect.Right;
                rectTmp.bottom = rect.Bottom;
                //设置默认滚动条
                uint createflag = LearningApi.WS_CHILD | LearningApi.WS_VISIBLE | LearningApi.WS_VSCROLL | LearningApi.WS_HSCROLL | LearningApi.WS_TABSTOP | LearningApi.WS_CLIPCHILDREN;
                // Returns the new document window handle; if the call throws, IntPtr.Zero is
                // returned after logging.
                result = LearningApi.DscIF_CreateDocument(handle, rectTmp, createflag, 0);
            }
            catch (Exception e)
            {
                _logger.InfoFormat("学科工具: CreateDocment失败 {0}", e.Message);
            }
            return result;
        }


        /// <summary>
        /// 创建学科工具内部对象
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="toolid"></param>
        public void CreateObject(nint handle, uint toolid)
        {
            try
            {
                // Selects the tool command, then simulates a press at (100,100), a small move and
                // a release at (300,300), i.e. a mouse drag across the window.
                LearningApi.DscIF_OnCommand(handle, toolid, 0, 0);
                LearningApi.SendMessage(handle, LearningApi.WM_LBUTTONDOWN, 0, (int)LearningApi.MAKELPARAM(100, 100));
                LearningApi.SendMessage(handle, LearningApi.WM_MOUSEMOVE, 0, (int)LearningApi.MAKELPARAM(101, 101));
                LearningApi.SendMessage(handle, LearningApi.WM_LBUTTONUP, 0, (int)LearningApi.MAKELPARAM(300, 300));
            }
            catch (Exception e)
            {
                _logger.InfoFormat("学科工具: CreateObject失败 {0}", e.Message);
            }
        }
        /// <summary>
        /// Passes the native command state through unchanged; exceptions are not caught here.
        /// </summary>
        public uint CheckCmdState(nint handle, uint toolid)
        {
            return LearningApi.DscIF_GetCommandState(handle, toolid);
        }
        public void CreateElement(nint browser, string cmdstr)
        {
            // Only lpData is filled; the structure goes by reference with message 1125 to the
            // browser window.
            SENDDATASTRUCT sds = default(SENDDATASTRUCT);
            sds.lpData = cmdstr;
            LearningApi.SendMessage(browser, 1125, 0, ref sds);
        }
        /// <summary>
        /// For action "add" and args ["a","b"] this gives {"action":"add","arguments":["a","b"]}.
        /// </summary>
        string makeEditMsg(string action, string[] args)
        {
            var dict = new Dictionary<string, object>();
            dict.Add("action", action);
            dict.Add("arguments", args);
            return JsonConvert.SerializeObject(dict);
        }

        public void CreateObject(nint handle, uint toolid, Size size, bool needed = false)
        {
            try
            {
            }
            catch (Exception e)
            {
                _logger.InfoFormat("学科工具: CreateObject失败 {0}", e.Message);
            }
        }
        /// <summary>
        /// 加载增加自定义处理
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public uint OpenDocument(nint hwnd, string szFileName)
        {
            // Stays 0 when the native open call throws.
            uint ret = 0;
            try
            {
                ret = LearningApi.DscIF_OpenDocument(hwnd, szFileName);
            }
            catch (Exception e)
            {
                _logger.InfoFormat("学科工具: OpenDocument失败 {0}", e.Message);
            }
            return ret;
        }
        /// <summary>
        /// 保存增加自定义处理
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="szFileName"></param>
        /// <returns></returns>
        public uint SaveDocument(nint hwnd, string szFileName)
        {
            // Stays 0 when the native save call throws.
            uint ret = 0;
            try
            {
                ret = LearningApi.DscIF_SaveDocument(hwnd,szFileName) ;
            }
            catch (Exception e)
            {
                _logger.InfoFormat("学科工具: SaveDocument失败 {0}", e.Message);
            }
            return ret;
        }

        /// <summary>
        /// 学科工具不支持控件大小变更消息，处理方式
        /// 1:在DscIF_CreateDocument初始化文档时设置文档大小，context.TagSize.Width =600， context.TagSize.Height = 400; 此时控件大小不变
        /// 2：用户行为
        /// 3：初始化文档时不设置文档大小，浏览器会自动触发DscIF_KeyEvent，调用ControlWrapper的DrawableArea
        /// </summary>
        /// <param name="handle"></param>
        /// <param name="plocation"></param>
        /// <param name="size"></param>
        public void AdjustSize(nint handle, Point plocation, Size size)
        {
            // Position and size come straight from the arguments in a single call; no size message
            // is sent to the tool.
            LearningApi.SetWindowPos(handle, 0,
            plocation.X, plocation.Y,
            size.Width, size.Height,
            68);
        }

        #endregion 组合对象工具
    }
}
