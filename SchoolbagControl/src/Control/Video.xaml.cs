/*
 * Plays a video in mediaElement, with play/pause and stop/replay toggles, 10-second seeking, and a
 * close action. Each toggle decides what to do by reading its own button's current label, so the
 * label text acts as the playback state, and both labels and the tooltip are updated together.
 * Close stops playback and then starts MainPage's "HideLVide" storyboard.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SchoolbagControl.Control
{
    /// <summary>
    /// Video.xaml 的交互逻辑
    /// </summary>
    public partial class Video : UserControl
    {
        public Video()
        {
            this.InitializeComponent();
        }

        private void PlayerPause()
        {
            // When the label reads "播放", the media is currently paused, so the method plays it and
            // switches the label and tooltip to their pause texts.
            if (playBtn.Content.ToString() == "播放")
            {
                mediaElement.Play();
                this.playBtn.Content = "暂停";
                this.mediaElement.ToolTip = "点击后暂停";
            }
            else
            {
                mediaElement.Pause();
                this.playBtn.Content = "播放";
                this.mediaElement.ToolTip = "点击后播放";
            }
        }
        /// <summary>
        /// 播放或暂停
        /// </summary>
        private void playBtn_Click(object sender, RoutedEventArgs e)
        {
            // The button and a click on the video both go through PlayerPause, so they share one
            // label-based state.
            this.PlayerPause();
        }
        /// <summary>
        /// 点击播放窗口播放或暂停
        /// </summary>
        private void mediaElement_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            this.PlayerPause();
        }

        private void backBtn_Click(object sender, RoutedEventArgs e)
        {
            // Moves back 10 seconds; for example, a position of 0:25 becomes 0:15.
            mediaElement.Position = mediaElement.Position - TimeSpan.FromSeconds(10);
        }

        private void forwardBtn_Click(object sender, RoutedEventArgs e)
        {
            mediaElement.Position = mediaElement.Position + TimeSpan.FromSeconds(10);
        }

        public void LoadVideo(string url)
        {
            // The URL is treated as relative, and an absolute URI string makes this Uri
            // constructor throw.
            this.mediaElement.Source = new Uri(url, UriKind.Relative);

        }

        /// <summary>
        /// 停止或重新播放
        /// </summary>
        private void Stop()
        {

            // This label is tracked separately from playBtn's. Stop returns the media to its
            // start, so pressing "播放" afterwards replays from the beginning.
            if (stopBtn.Content.ToString() == "播放")
            {
                this.mediaElement.Play();
                this.stopBtn.Content = "停止";
                this.mediaElement.ToolTip = "点击后停止";
            }
            else
            {

                this.mediaElement.Stop();
                this.stopBtn.Content = "播放";
                this.mediaElement.ToolTip = "点击后播放";
            }
        }

        private void stopBtn_Click(object sender, RoutedEventArgs e)
        {
            this.Stop();
        }

        private void shareBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void Close(object sender, MouseButtonEventArgs e)
        {
            MainPage page = MainPage.CurrentPage;
            Storyboard storyboard1 = (Storyboard)page.Resources["HideLVide"];
            // Playback is stopped before the hide animation starts, so the video does not keep
            // playing once hidden.
            mediaElement.Stop();
            storyboard1.Begin();
        }

    }
}
