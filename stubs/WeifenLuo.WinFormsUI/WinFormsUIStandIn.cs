// Stand-in for the maker's in-house WinForms controls (WeifenLuo.WinFormsUI.*), not in the
// repository: the progress interface that 004's DAO actions report to, and plain player forms
// for audio and video resources (a player engine is not rebuilt: the forms show the file and
// hand it to the system's player).
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Controls.ProgressBar
{
    /// <summary>分段进度：EnterSubSection(n) 后 SetPos(0..n)，LeaveSubSection 回到上一段。</summary>
    public interface IProgress
    {
        void EnterSubSection(int count);
        void SetDescription(string description);
        void SetPos(int pos);
        void LeaveSubSection();
    }
}

namespace WeifenLuo.WinFormsUI.AudioVideoCtl
{
    /// <summary>播放窗体：显示文件名，"播放"把文件交给系统的播放器。</summary>
    public class FrmVlcPlayerBase : Form
    {
        readonly Label label = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        readonly Button play = new Button { Dock = DockStyle.Bottom, Text = "播放" };
        string fileName;

        public FrmVlcPlayerBase()
        {
            Size = new Size(480, 160);
            Controls.Add(label);
            Controls.Add(play);
            play.Click += (s, e) => Process.Start(fileName);
        }

        public void InitialData(string file)
        {
            fileName = file;
            label.Text = System.IO.Path.GetFileName(file);
            Text = label.Text;
        }
    }

    public class FrmVlcAudioPlayer : FrmVlcPlayerBase
    {
    }

    public class FrmVlcVideoPlayer : FrmVlcPlayerBase
    {
    }
}
