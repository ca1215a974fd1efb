/*
 * View model for one entry in an app search list. SetApp fills the labels, icon and installed
 * status from a search result, while setting FunctionID takes the icon and name from a function
 * table. The detail command slides a detail panel in on the main page and runs GetDe on a worker
 * thread through the delegate's BeginInvoke, storing the fetched product in m_AppInfo.
 * GetBindResCallBack then marshals Detail onto the main page's dispatcher. Detail either hides the
 * panel and shows an error box, or hands the result to the panel's view model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SchoolbagControl.Common;
using SchoolbagControl.Model;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Model.Impl;

namespace SchoolbagControl.ViewModel
{
    /// <summary>
    ///  搜索列表项
    /// </summary>
    public class SearchListItemViewModel : NotificationObject
    {
        public static SearchListItemViewModel searchListItemViewModel { get; set; }
        
      
        private delegate void AppStoreGetDetailHander();
      

        /// <summary>
        /// Static, so every item shares it, and a detail request from any item replaces the
        /// delegate stored by an earlier one.
        /// </summary>
        private static AppStoreGetDetailHander GetDetailData;

        #region Ui绑定属性

        private string _LbNameContent;

        public string LbNameContent
        {
            get { return _LbNameContent; }
            set
            {
                _LbNameContent = value;
                RaisePropertyChanged("LbNameContent");
            }

        }

        private string _Label1Content;

        public string Label1Content
        {
            get { return _Label1Content; }
            set
            {
                _Label1Content = value;
                RaisePropertyChanged("Label1Content");
            }

        }

        private string _Label2Content;

        public string Label2Content
        {
            get { return _Label2Content; }
            set
            {
                _Label2Content = value;
                RaisePropertyChanged("Label2Content");
            }

        }

        private string _LbztContent;

        public string LbztContent
        {
            get { return _LbztContent; }
            set
            {
                _LbztContent = value;
                RaisePropertyChanged("LbztContent");
            }
        }

        private string _AppID;

        public string AppID
        {
            get { return _AppID; }
            set
            {
                _AppID = value;
                RaisePropertyChanged("AppID");
            }
        }

        private SolidColorBrush _LbztForeground;

        public SolidColorBrush LbztForeground
        {
            get { return _LbztForeground; }
            set
            {
                _LbztForeground = value;
                RaisePropertyChanged("LbztForeground");
            }
        }

        private ImageSource _ImgSource;

        public ImageSource ImgSource
        {
            get { return _ImgSource; }
            set
            {
                _ImgSource = value;
                RaisePropertyChanged("ImgSource");
            }
        }


        /// <summary>
        /// 使用App
        /// </summary>
        private AppsearchItemEntity _AppInfo;

        /// <summary>
        /// Unlike the other bound properties, setting this raises no change notification. It is the
        /// query that GetDe passes to the product lookup.
        /// </summary>
        public AppsearchItemEntity AppInfo
        {
            get { return _AppInfo; }
            set
            {
                _AppInfo = value;

            }
        }

        #endregion

        private string m_FunctionID;
      /// <summary>
      /// Receives the product detail fetched by GetDe, kept apart from AppInfo. Detail reads it
      /// after the asynchronous call completes.
      /// </summary>
      private AppsearchItemEntity m_AppInfo;

      public string FunctionID
      {
          set
          {
              // SetFunction runs before the field is stored, so if it throws, m_FunctionID keeps
              // its previous value.
              SetFunction(value);
              m_FunctionID = value;
          }
          get
          {
              return m_FunctionID;
          }


      }

      

        #region 桌面右键需要

        private void EventInit()
        {

            // The ?? keeps an existing command, so calling EventInit again does not replace it.
            GetDetailCommand = GetDetailCommand ?? new RelayCommand(() =>
            {
                GetDetail();
            });


                  
        }

        /// <summary>
        /// 查看详细命令
        /// </summary>
        public RelayCommand GetDetailCommand { set; get; }

        #endregion

        public SearchListItemViewModel()
        {
            // Init puts placeholder texts in place. SetApp or FunctionID later overwrite them.
            Init();

            EventInit();
        }

      private void Init()
      {
          LbNameContent = "应用名称";
          Label1Content = "版本:1.0";
          Label2Content = "大小:1.5M";
      }


      /// <summary>
      /// 根据应用代号设置ui
      /// </summary>
      /// <param name="functionid"></param>
      private void SetFunction(string functionid)
      {
          try
          {
              // Icon errors are swallowed so a bad path leaves the previous image. The name lookup
              // below is outside the try, so its failure reaches the caller.
              string imgpath = CommonHelp.GetAppImageByAppID(functionid);

              ImgSource = new BitmapImage(new Uri(imgpath));
          }
          catch (Exception ex)
          {
              
              
          }

          LbNameContent = FunctionManager.AllFunction[functionid].Name;
      }


        /// <summary>
        ///  安装App
        /// </summary>
        /// <param name="Appinfo"></param>
      public void SetApp(AppsearchItemEntity Appinfo)
      {
          try
          {
              AppInfo = Appinfo;
              LbNameContent = Appinfo.Name;
              Label1Content = "版本:" + Appinfo.Version;
              Label2Content ="大小："+ CommonHelp.ByteConversionGBMBKB(Appinfo.Size);
              AppID = Appinfo.ID;

              string path = CommonHelp.GetAppStroeImageURL(Appinfo.ImgURI);

              ImgSource = new BitmapImage(new Uri(path));

              // The status compares this app's ID with the apps of the current space. A match
              // shows 已安装 in green, otherwise 未安装 in blue. If the lookup throws, the catch logs it
              // and the labels already set remain.
              if (DataCacheHelper.AllSpaces[DataCacheHelper.SpaceID].Apps.Exists(m => m.ID == Appinfo.ID))
              {
                  LbztContent = "已安装";
                  LbztForeground = new SolidColorBrush(Colors.Green);
              }
              else
              {
                  LbztContent = "未安装";
                  LbztForeground = new SolidColorBrush(Colors.Blue);
              }

          }
          catch (Exception ex)
          {
              CommonHelp.Log("安装App", ex);

          }
      }

        #region 功能方法

       
      /// <summary>
      /// 获取详细
      /// </summary>
      private void GetDetail()
      {
          try
          {
              // The first key frame of the ShowAppD storyboard is set to the detail panel's
              // current left offset, so the slide-in starts from where the panel now sits.
              Storyboard story = (Storyboard)DataCacheHelper.CurrentMainPage2.Resources["ShowAppD"];
              ((DoubleAnimationUsingKeyFrames)story.Children[0]).KeyFrames[0].Value = DataCacheHelper.CurrentMainPage2.GetUserControlLeft(DataCacheHelper.CurrentMainPage2.AppD);
              story.Begin();
              GetDetailData = new AppStoreGetDetailHander(GetDe);
              // GetDe runs asynchronously, and GetBindResCallBack is called when it finishes, off
              // the UI thread.
              GetDetailData.BeginInvoke(new AsyncCallback(GetBindResCallBack), null);
              




          }
          catch (Exception ex)
          {
              CommonHelp.Log("查看详细", ex);
              
          }
          
        
        
      }

      public void GetBindResCallBack(IAsyncResult result)
      {
          try
          {
              if (result.IsCompleted)
              {
                  // Invoke is required because Detail touches UI objects owned by the main page's
                  // dispatcher thread.
                  DataCacheHelper.CurrentMainPage2.Dispatcher.Invoke(new Action(Detail));
              }
          }
          catch (Exception ex)
          {
              
          }
      }

      private void GetDe()
      {
          try
          {
              // A new service instance is created on each fetch.
              IUser _user=new UserService();
              // Cleared first, so on failure m_AppInfo stays null.
              m_AppInfo = null;
              m_AppInfo = _user.Product_getProductInfo(AppInfo); 
          }
          catch (Exception ex)
          {
              
             
          }
      }

      private void Detail()
      {
          try
          {
              // If AppD's DataContext is another type, the as-cast gives null. The assignment
              // below would then throw, and the catch swallows it.
              AppInfoDetailViewModel _App = DataCacheHelper.CurrentMainPage2.AppD.DataContext as AppInfoDetailViewModel;
              if (m_AppInfo == null)
              {
                  // The fetch failed: the slid-in panel goes back and the user is told.
                  ((Storyboard)DataCacheHelper.CurrentMainPage2.Resources["HideAppD"]).Begin();
                  new SchoolbagControl.Control.WinBox("获取数据失败", "提示", 1, 2, "确 定", "取 消", 61, 61).ShowDialog();
                  return;
              }
              // ImgURI is converted with GetAppStroeImageURL, as SetApp does for its own icon,
              // before the entity goes to the detail view model.
              m_AppInfo.ImgURI = CommonHelp.GetAppStroeImageURL(m_AppInfo.ImgURI);
              _App.App = m_AppInfo;
              // The static AppItem records this entry as the one whose details are shown.
              AppInfoDetailViewModel.AppItem=this;
          }
          catch (Exception ex)
          {
              
              
          }
      }

        #endregion
    }
}
