/*
 * Shows one button per cached space in a panel on a TablePlate, marks the current space and picks
 * each button's image through a chain of fallbacks. The constructor stores the newest instance in
 * the static Plate property, and the static InitSpace reads it, so a TablePlate must be
 * constructed before InitSpace runs. InitSpace rebuilds the panel from DataCacheHelper.AllSpaces
 * under a shared lock, then asks AppsContent.AppContent to initialise its apps.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using SchoolbagControl.Model.Data;
using SchoolbagControl.Common;
using SchoolbagControl.Control.View;
using System;
namespace SchoolbagControl.Control
{
    public partial class TablePlate : UserControl
    {
        /// <summary>
        /// Static handle to a TablePlate; each construction overwrites it, so it holds the most
        /// recently created instance.
        /// </summary>
        static public TablePlate Plate
        {
            get;
            set;
        }

        public TablePlate()
        {
            InitializeComponent();
            TablePlate.Plate = this;  //快捷访问实例
        }
        /// <summary>
        /// Shared by every caller of InitSpace so that two rebuilds of the button panel cannot
        /// interleave their Clear and Add calls.
        /// </summary>
        public static object objLock = new object();
        private void TablePlate_Loaded(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Clears and refills the panel with one TablePlateBtn per entry of AllSpaces, in the
        /// dictionary's enumeration order. Any exception, a null Plate included, ends the rebuild
        /// and is logged, leaving the buttons added so far and skipping InitApps.
        /// </summary>
        public static void InitSpace()
        {
            try
            {
                lock (objLock)
                {
                    Plate.TablePlateBtns.Children.Clear();
                    TablePlateBtn btn = null;
                    foreach (Space space in DataCacheHelper.AllSpaces.Values)
                    {
                        btn = new TablePlateBtn();
                        btn.bttext.Text = space.Name;
                        btn.Tag = space.ID;
                        btn.bttext.ToolTip = space.Name;
                        // The name is "space" followed by the ID, so ID "_1" gives space_1, while
                        // the Tag keeps the raw ID.
                        btn.Name = "space" + space.ID;
                        // The current space shows its bottom border and hides the select element;
                        // every other space shows select instead.
                        if (space.ID == DataCacheHelper.SpaceID)
                        {
                            btn.bottmborder.Visibility = Visibility.Visible;
                            btn.select.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            btn.bottmborder.Visibility = Visibility.Collapsed;
                            btn.select.Visibility = Visibility.Visible;
                        }
                        // The image comes from ImgURI first; a null or malformed URI makes new Uri
                        // throw, which falls into the local-file fallbacks.
                        try
                        {
                            btn.BtnImgBrush.ImageSource = new BitmapImage(new Uri(space.ImgURI));
                        }
                        catch
                        {
                            try
                            {
                                // The space with ID "_1" takes the Personal icon; any other space
                                // looks up its organisation by ID and uses the icon for its
                                // OrganType, with Personal for any unlisted type.
                                if (space.ID == "_1")
                                {
                                    btn.BtnImgBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\Img\Main\Personal.png"));
                                }
                                else
                                {
                                    // If no organisation matches, Find returns null and reading
                                    // OrganType throws, which lands in the catch below.
                                    switch (DataCacheHelper.UserOrgan.Organization.Find(m => m.ID == space.ID).OrganType)
                                    {
                                        case OrganType.Province:
                                            btn.BtnImgBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\Img\Main\Province.png"));
                                            break;
                                        case OrganType.City:
                                            btn.BtnImgBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\Img\Main\City.png"));
                                            break;
                                        case OrganType.District:
                                            btn.BtnImgBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\Img\Main\District.png"));
                                            break;
                                        case OrganType.School:
                                            btn.BtnImgBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\Img\Main\School.png"));
                                            break;
                                        default:
                                            btn.BtnImgBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\Img\Main\Personal.png"));
                                            break;
                                    }
                                }
                            }
                            catch
                            {
                                // Last resort when the organisation lookup or any image above
                                // throws.
                                btn.BtnImgBrush.ImageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\imgs\bigicon.png"));
                            }
                        }
                        btn.Height = 120;
                        btn.VerticalAlignment = VerticalAlignment.Bottom;
                        Plate.TablePlateBtns.Children.Add(btn);
                    }
                    // Runs only after every button was added without an exception, still inside
                    // the lock.
                    AppsContent.AppContent.InitApps();
                }
            }
            catch (Exception ex)
            {
                CommonHelp.Log("绑定空间", ex);
            }
        }
        private void btn_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
