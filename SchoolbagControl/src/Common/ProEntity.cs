/*
 * Backs a download-progress display: a shared collection of ProAppInfo and a command that opens
 * the owning MainPage's progress manager when the collection has items.
 */
using System.Collections.ObjectModel;

namespace SchoolbagControl.Common
{
    public class ProEntity:NotificationObject
    {
        #region 下载进度展示

        /// <summary>
        /// The backing field is static, so every ProEntity shares one collection, and the setter
        /// replaces it for all instances.
        /// </summary>
        private static ObservableCollection<ProAppInfo> progresss = new ObservableCollection<ProAppInfo>();

        public ObservableCollection<ProAppInfo> Progresss
        {
            get
            {
                return progresss;
            }
            set
            {
                progresss = value;
                this.RaisePropertyChanged("Progresss");
            }
        }

        #endregion

        public MainPage page { get; set; }
        
        public ProEntity(MainPage page)
        {
            this.page = page;
            progressCommand = new RelayCommand(progressManager);
        }
       
        public ProEntity()
        {
            progressCommand = new RelayCommand(progressManager);
        }

        #region 下载进度



        private void progressManager(object obj)
        {
            if (Progresss.Count > 0)
            {
                page.ShowProManage(null, null);
            }
        }

        public RelayCommand progressCommand { get; set; }

        #endregion
    }
}
