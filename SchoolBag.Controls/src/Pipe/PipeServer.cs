using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace SchoolBag.Controls.Pipe
{
    /// <summary>
    /// 命名管道服务：主界面加载后启动，在本机管道 "SchoolBag.Pipe" 上等待连接。
    /// 仓库里没有连接它的客户端，也没有约定的消息格式，所以它只接收并读完每个连接发来的内容。
    /// </summary>
    public class PipeServer
    {
        public const string PipeName = "SchoolBag.Pipe";
        private const int ServerCount = 2;

        /// <summary>
        /// 启动服务线程（后台线程，不阻止程序退出）
        /// </summary>
        public void StartServers()
        {
            for (int i = 0; i < ServerCount; i++)
            {
                Thread t = new Thread(Serve) { IsBackground = true, Name = PipeName + i };
                t.Start();
            }
        }

        private void Serve()
        {
            while (true)
            {
                using (NamedPipeServerStream server = new NamedPipeServerStream(PipeName, PipeDirection.InOut, ServerCount))
                {
                    server.WaitForConnection();
                    try
                    {
                        using (StreamReader reader = new StreamReader(server))
                        {
                            while (reader.ReadLine() != null) { }
                        }
                    }
                    catch (IOException) { }
                }
            }
        }
    }
}
