/*
 * Lists the teacher's classes and closes the panel. On load it deserializes a JSON array embedded
 * in the code, holding four class entries, into App.TClass and binds that list to TClassList1.
 * Closing plays the main page's HideTcl storyboard. It then re-enables every child of MainGrid
 * except wfhost and clears each one's Effect.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media.Animation;
using SchoolbagControl.SBService;
using Newtonsoft.Json;

namespace SchoolbagControl.Control
{
    public partial class TClassList : UserControl
    {
        public TClassList()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            string te = "[{\"ClassName\":\"2010级小(06)班\",\"ClassMasterName\":\"Test\",\"CourseName\":\"数学                  \",\"ClassCode\":\"000055\"},{\"ClassName\":\"2003级小(01)班\",\"ClassMasterName\":\"Test\",\"CourseName\":\"数学                  \",\"ClassCode\":\"000030\"},{\"ClassName\":\"2010级小(05)班\",\"ClassMasterName\":\"Test\",\"CourseName\":\"数学                  \",\"ClassCode\":\"000073\"},{\"ClassName\":\"2003级小(02)班\",\"ClassMasterName\":\"Test\",\"CourseName\":\"数学                  \",\"ClassCode\":\"000033\"}]";
            // App.TClass is replaced on every Loaded event, so the shared list always holds these
            // four entries after the panel loads.
            App.TClass = JsonConvert.DeserializeObject<List<Teacher_Class>>(te);
            TClassList1.ItemsSource = App.TClass;
        }

        private void ViewClassDetail(object sender, MouseButtonEventArgs e)
        {

        }

        private void hide()
        {
            var mp = MainPage.CurrentPage;
            var sb = (Storyboard)mp.Resources["HideTcl"];
            sb.Begin();

            foreach (UIElement ui in mp.MainGrid.Children)
            {
                // wfhost is skipped, so its IsEnabled and Effect are left as they are.
                if (ui == mp.wfhost)
                    continue;
                ui.IsEnabled = true;
                ui.Effect = null;
            }
            
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            hide();
        }
    }
}
