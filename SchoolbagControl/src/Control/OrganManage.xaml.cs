/*
 * Panel for switching the current organization. When it loads it lists the organizations in
 * App.userOrgan that have at least one space, and picking one passes its id to change. The close
 * button and a left click on the list both ask MainPage.CurrentPage to hide the panel.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using SchoolbagControl.Common;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using SchoolbagControl.SBService;
using DorlaTo.ImpEntity;


namespace SchoolbagControl.Control
{
    /// <summary>
    /// 机构切换
    /// </summary>
    public partial class OrganManage : UserControl
    {
        public OrganManage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(OrganManage_Loaded);
        }

        void OrganManage_Loaded(object sender, RoutedEventArgs e)
        {
            lv.SelectionChanged += new SelectionChangedEventHandler(lv_SelectionChanged);
            // With no organization data the method returns here, so the list keeps whatever
            // ItemsSource it already had.
            if (App.userOrgan == null || App.userOrgan.OrganizationList == null || App.userOrgan.OrganizationList.Count == 0) return;

            List<Organization> orgList = new List<Organization>();

            foreach (Organization org in App.userOrgan.OrganizationList)
            {
                // Organizations whose Spaces is null or empty are left out of the list.
                if (org.Spaces != null && org.Spaces.Count > 0)
                {
                    orgList.Add(org);
                }
            }

            lv.ItemsSource = orgList;
        }

        void lv_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
            // AddedItems is empty when the selection is cleared, so only a newly chosen item
            // reaches change, and only the first added one.
            System.Collections.IList list = e.AddedItems;
            if (list.Count > 0)
            {
                Organization org = list[0] as Organization;
                if (org == null) return;
                
                change(org.id);
            }

        }

        private void BtnCloseWindow_Click_1(object sender, RoutedEventArgs e)
        {
            MainPage.CurrentPage.HideOrganManage(sender, null);
        }

        //机构切换
        private void change(string organID)
        {
        }
        
        

        /// <summary>
        /// A left click on the list hides the panel in the same way the close button does.
        /// </summary>
        private void lv_MouseLeftButtonDown_1(object sender, MouseButtonEventArgs e)
        {
            MainPage.CurrentPage.HideOrganManage(null, null);
        }
    }
}
