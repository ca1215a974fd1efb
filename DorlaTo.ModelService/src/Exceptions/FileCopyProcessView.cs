/*
 * Progress dialog that, once shown, turns each given file into a resource through ResourceAction
 * on the UI thread. It collects the results in ResourceBases, re-raises each add event to its own
 * subscribers, and then closes itself with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DorlaTo.Model.ResModel;
using DorlaTo.ModelService.ResAction;
using DorlaTo.ModelService.ServiceEventArgs;

namespace DorlaTo.Exceptions.FileCopy
{
    /// <summary>
    /// 复制资源文件的进度窗口：显示后逐个复制文件并建立资源，完成后关闭。
    /// 结果在 ResourceBases 里。
    /// </summary>
    public class FileCopyProcessView : Form
    {
        readonly string[] fileList;
        readonly ResourceParam resourceParam;
        readonly Label label = new Label { Dock = DockStyle.Top, Height = 24 };
        /// <summary>
        /// Scaled to 0..1000 so progress finer than whole percents shows; the Progress callback
        /// maps onto this range.
        /// </summary>
        readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Top, Maximum = 1000 };

        public event EventHandler<ResourceEventArgs> AfterCreateResourceHandler;

        public List<ResourceBase> ResourceBases { get; private set; }

        public FileCopyProcessView(string[] fileList, ResourceParam resourceParam)
        {
            this.fileList = fileList;
            this.resourceParam = resourceParam;
            ResourceBases = new List<ResourceBase>();
            Text = "复制文件";
            Size = new Size(400, 100);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Controls.Add(bar);
            // Added after the bar, so WinForms docks it first and the file name sits above the
            // bar.
            Controls.Add(label);
            // Work starts on Shown rather than in the constructor, so the window is visible before
            // copying begins.
            Shown += (s, e) => CopyAll();
        }

        void CopyAll()
        {
            var action = new ResourceAction();
            // Forwards each add notification with this dialog as sender, and only when someone has
            // subscribed.
            action.AfterAddResourceHandler += (s, e) => { if (AfterCreateResourceHandler != null) AfterCreateResourceHandler(this, e); };
            action.Progress = (total, done) =>
            {
                // Example: done 3 of total 8 gives 375; a total of zero or less shows 0. DoEvents
                // lets the window repaint during the synchronous copy.
                bar.Value = total <= 0 ? 0 : (int)(done * 1000 / total);
                Application.DoEvents();
                return true;
            };
            foreach (string file in fileList)
            {
                label.Text = System.IO.Path.GetFileName(file);
                // One entry per input file, in fileList order; the label shows the file currently
                // being processed.
                ResourceBases.Add(action.CreateResourceModel(file, resourceParam));
            }
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
