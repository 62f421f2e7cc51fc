/*
 * Shows the records in SearchList and filters them by job number, date and result type. The caller
 * sets SearchList before the window loads. Init shows the full list and fills the result combo box
 * with a placeholder at index 0 followed by the ResultTypes entries. Search replaces the list
 * view's items with the records that match every filter given.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using sollazo.Helpers;
using sollazo.Models.Enums;
using sollazo.Models.Models;

namespace Main.jkWindows
{
    /// <summary>
    /// Search.xaml 的交互逻辑
    /// </summary>
    public partial class Search : CustomWindow
    {
        public Search()
        {
            InitializeComponent();
        }

        public ObservableCollection<DataModel> SearchList
        {
            get;
            set;
        }

        private void Search_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any load error is ignored, and the window stays open.
                Init();
            }
            catch (Exception ex)
            {
            }
        }

        private void Search_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                DateTime? date = DatePicker.SelectedDate;
                int result = 0;
                // Index 0 (the placeholder) and -1 (no selection) both leave result at 0, which
                // means any result.
                if(ComboBox.SelectedIndex>0)
                {
                    EnumModel enumModel = ComboBox.SelectionBoxItem as EnumModel;
                    result = enumModel.Value;
                }
                string jobNumber = JobNumberBox.Text.Trim();
                // An empty job number, no date, or a result of 0 each turns off that filter. The
                // date matches by calendar day, so the time of day is ignored.
                var list = SearchList.Where(x =>(string.IsNullOrEmpty(jobNumber) || x.JobNumber.Contains(jobNumber) ) && 
                (!date.HasValue || (x.Date.Year == date.Value.Year && x.Date.Month == date.Value.Month && x.Date.Date == date.Value.Date))
                 && (result==0 || x.Result==result)
                ).ToList();
                // The view now holds a separate list, so later changes to SearchList do not appear
                // until the next search.
                ListView.ItemsSource = list;
            }
            catch (Exception exception)
            {
            }
        }

        private void Init()
        {
            InitControl();
            // A null SearchList shows an empty view, and searches then throw inside the handler
            // and are caught silently.
            ListView.ItemsSource = SearchList;
        }

        private void InitControl()
        {
            BindComboBox();
        }

        private void BindComboBox()
        {
            var list = EnumHelper.GetEnums(typeof(ResultTypes));
            list.Insert(0, new EnumModel() { Value = 0, Text = "请选择" });
            ComboBox.SelectedValuePath = "Value";
            ComboBox.DisplayMemberPath = "Text";
            ComboBox.ItemsSource = list;
        }
    }
}
