/*
 * Drives a serial-connected measuring device from a WPF window. On Loaded it creates a 100 ms
 * timer, the result collections and the port list, subscribes to ComHelper's status and data
 * events, and sends Command.Init. The status reply fills the Com config section and the radio
 * buttons, and only after that do the radio buttons send setting commands back through Command and
 * ComHelper.Send. Readings arrive in two ways: in Single trigger mode the DataReceived event adds
 * numbered rows to DataList and a clone of each to SearchList, while in Auto mode the timer polls
 * ComHelper.Data and only refreshes the readout and the High/Pass/Low colours. The flags
 * _isInited, _isReceivedStatus and _isClickSingle, together with the trigger byte in _config, are
 * shared by all these paths and decide which of them act.
 */
using sollazo.Comms;
using sollazo.Helpers;
using sollazo.Models.Enums;
using sollazo.Models.Models;
using Main.Helpers;
using Main.jkWindows;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DataGrid = System.Windows.Controls.DataGrid;
using Timer = System.Windows.Forms.Timer;

namespace Main
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : CustomWindow
    {
        /// <summary>
        /// 数据显示
        /// </summary>
        private ObservableCollection<DataModel> DataList { get; set; }

        /// <summary>
        /// 数据查找
        /// </summary>
        private ObservableCollection<DataModel> SearchList { get; set; }

        /// <summary>
        /// 参数配置读取
        /// </summary>
        private ComConfig _config = ConfigHelper<AppConfig>.Instance.Com;

        /// <summary>
        /// 定时查询结果
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// 记录连接
        /// </summary>
        private bool _isInited = false;

        /// <summary>
        /// 是否读设备状态
        /// </summary>
        private bool _isReceivedStatus = false;

        /// <summary>
        /// 是否设置串口
        /// </summary>
        private bool _isSettingCom = false;

        /// <summary>
        /// 记录点单触发
        /// </summary>
        private bool _isClickSingle = false;

        public MainWindow()
        {
            // Only builds the XAML tree here; the timer, collections, port list and serial
            // handlers are set up later by Init from MainWindow_OnLoaded.
            InitializeComponent();
        }

        /// <summary>
        /// 窗体加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // A failure during setup is logged and swallowed, so the window stays open; if
                // Init throws before _isInited is set, every handler gated on that flag ignores
                // input.
                Init();
            }
            catch (Exception ex)
            {
                Log4NetHelper.Error("MainWindow.MainWindow_OnLoaded", ex);
            }
        }

        /// <summary>
        /// 窗体按键
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MainWindow_OnKeyUp(object sender, KeyEventArgs e)
        {
            // While Alt is held, WPF reports the key as Key.System and puts the real key in
            // SystemKey, hence the SystemKey test. Modifiers must equal Alt exactly, so Ctrl+Alt+X
            // does not match. Alt+X, Alt+Y and Alt+Z open the same dialogs as the three settings
            // buttons.
            if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.X)
            {
                SetDirectRead();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Y)
            {
                SetPercentage();
            }
            else if (e.KeyboardDevice.Modifiers == ModifierKeys.Alt && e.SystemKey == Key.Z)
            {
                SetNorminal();
            }
        }

        /// <summary>
        /// 隐藏扩展按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToolBar_OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // OverflowGrid and MainPanelBorder are part names looked up in the ToolBar's
                // template: hiding the first removes the overflow area, and zeroing the margin of
                // the second reclaims its space. A missing part only skips its step, and any other
                // failure, such as a sender that is not a ToolBar, is swallowed.
                var toolBar = sender as ToolBar;
                var overflowGrid = toolBar.Template.FindName("OverflowGrid", toolBar) as FrameworkElement;
                if (overflowGrid != null)
                    overflowGrid.Visibility = Visibility.Collapsed;
                var mainPanelBorder = toolBar.Template.FindName("MainPanelBorder", toolBar) as FrameworkElement;
                if (mainPanelBorder != null)
                    mainPanelBorder.Margin = new Thickness();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 串口设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboPorts_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Three early exits: before Init finishes, so InitCombo's own selection does not
                // prompt; while a change is already being handled, because restoring
                // ComboPorts.Text below raises this event again; and for the placeholder item at
                // index 0.
                if (!_isInited) return;
                if (_isSettingCom) return;
                if (ComboPorts.SelectedIndex == 0) return;
                _isSettingCom = true;
                // The port currently returned by AppSettingsHelper.Com is kept so that a declined
                // change can put the box back to it.
                var com = AppSettingsHelper.Com("");
                var result = MessageBox.Show("设置串口需要重启应用程序，确认要修改吗？", "确认", MessageBoxButton.YesNo, MessageBoxImage.Question);
                if (result != MessageBoxResult.Yes)
                {
                    ComboPorts.Text = com;
                    return;
                }
                com = ComboPorts.SelectedItem as string;
                // The new port is only stored; nothing here reopens the serial connection, which
                // is why the user is told to restart.
                AppSettingsHelper.Com(com);
                MessageBox.Show("请重启应用程序使设置生效", "提示", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            catch (Exception ex)
            {
            }
            finally
            {

                // Cleared in finally so that an exception or the early return after No cannot
                // leave later selections permanently ignored.
                _isSettingCom = false;
            }
        }

        /// <summary>
        /// 电阻量程设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DirectReadSettings_OnClick(object sender, RoutedEventArgs e)
        {
            SetDirectRead();
        }

        /// <summary>
        /// 上下限范围设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PercentageSettings_OnClick(object sender, RoutedEventArgs e)
        {
            SetPercentage();
        }

        /// <summary>
        /// 标称值范围设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NorminalSettings_OnClick(object sender, RoutedEventArgs e)
        {
            SetNorminal();
        }

        /// <summary>
        /// 清零设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Clear_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // CheckCanSend stays false until the first device status reply has been applied,
                // so the IsChecked changes made in ComHelper_InitDataReceived do not echo commands
                // back to the device. The button's Tag carries the setting as a hex string;
                // HexStrToByte turns it into the byte that is both remembered in _config and
                // passed to Command.SetClear.
                if (!CheckCanSend()) return;
                var obj = sender as RadioButton;
                if (obj == null || obj.Tag == null) return;
                var tagStr = obj.Tag.ToString();
                _config.Clear = UtilHelper.HexStrToByte(tagStr);
                var sendBytes = Command.SetClear(_config.Clear);
                ComHelper.Send(sendBytes);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 分选设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FenXuan_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same pattern as Clear_OnChecked, also used by the XunXiang, Display, Speed and
                // Way handlers: the Tag hex string becomes the byte stored in _config and sent
                // with the matching Command method.
                if (!CheckCanSend()) return;
                var obj = sender as RadioButton;
                if (obj == null || obj.Tag == null) return;
                var tagStr = obj.Tag.ToString();
                _config.FenXuan = UtilHelper.HexStrToByte(tagStr);
                var sendBytes = Command.SetFenXuan(_config.FenXuan);
                ComHelper.Send(sendBytes);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 寻向设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void XunXiang_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckCanSend()) return;
                var obj = sender as RadioButton;
                if (obj == null || obj.Tag == null) return;
                var tagStr = obj.Tag.ToString();
                _config.XunXiang = UtilHelper.HexStrToByte(tagStr);
                var sendBytes = Command.SetXunXiang(_config.XunXiang);
                ComHelper.Send(sendBytes);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 显示设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Display_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckCanSend()) return;
                var obj = sender as RadioButton;
                if (obj == null || obj.Tag == null) return;
                var tagStr = obj.Tag.ToString();
                _config.Display = UtilHelper.HexStrToByte(tagStr);
                var sendBytes = Command.SetDisplay(_config.Display);
                ComHelper.Send(sendBytes);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 速度设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Speed_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckCanSend()) return;
                var obj = sender as RadioButton;
                if (obj == null || obj.Tag == null) return;
                var tagStr = obj.Tag.ToString();
                _config.Speed = UtilHelper.HexStrToByte(tagStr);
                var sendBytes = Command.SetSpeed(_config.Speed);
                ComHelper.Send(sendBytes);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 方式设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Way_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckCanSend()) return;
                var obj = sender as RadioButton;
                if (obj == null || obj.Tag == null) return;
                var tagStr = obj.Tag.ToString();
                _config.Way = UtilHelper.HexStrToByte(tagStr);
                var sendBytes = Command.SetWay(_config.Way);
                ComHelper.Send(sendBytes);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 触发设置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Trigger_OnChecked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckCanSend()) return;
                var obj = sender as RadioButton;
                if (obj?.Tag == null) return;
                var tagStr = obj.Tag.ToString();
                _config.Trigger = UtilHelper.HexStrToByte(tagStr);
                // The timer polls ComHelper.Data only in Auto mode, so it is switched on for Auto
                // and off for every other trigger byte before the new mode is sent.
                _timer.Enabled = false;
                if (_config.Trigger == (byte)TriggerState.Auto) _timer.Enabled = true;
                else _timer.Enabled = false;
                var sendBytes = Command.SetTrigger(_config.Trigger);
                ComHelper.Send(sendBytes);
                // In Auto mode a second frame is sent by emptying the list returned by
                // Command.SetTrigger, after its first Send, and refilling it with Constant.Header,
                // Constant.Single and Constant.Endian.
                if (_config.Trigger == (byte)TriggerState.Auto)
                {
                    sendBytes.Clear();
                    sendBytes.Add(Constant.Header);
                    sendBytes.Add(Constant.Single);
                    sendBytes.Add(Constant.Endian);
                    ComHelper.Send(sendBytes);
                }
                // _isClickSingle gates ComHelper_DataReceived. It is cleared for every mode, and
                // for Single it becomes true only after Thread.Sleep(1000) has blocked this UI
                // event thread for a second, so a reading that arrives during that second is
                // dropped.
                _isClickSingle = false;
                if (_config.Trigger == (byte)TriggerState.Single)
                {
                    Thread.Sleep(1000);
                    _isClickSingle = true;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 单次测量
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Single_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A manual measurement is refused in Auto mode. Setting _isClickSingle before
                // sending lets ComHelper_DataReceived accept the reply; that handler never clears
                // the flag, so later Single-mode readings are recorded too until Trigger_OnChecked
                // resets it.
                if (_config.Trigger == (byte)TriggerState.Auto) return;
                _isClickSingle = true;
                var sendBytes = Command.Single();
                ComHelper.Send(sendBytes);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 测量数据保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Save_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Errors from writing, for example when the file cannot be opened for writing, are
                // shown to the user here rather than swallowed as in most handlers.
                var dlg = new System.Windows.Forms.SaveFileDialog { Filter = "CSV文件|*.csv|Excel文件|*.xls;*.xlsx" };
                var result = dlg.ShowDialog();
                if (result != System.Windows.Forms.DialogResult.OK) return;
                var fileName = dlg.FileName;
                Save(fileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "错误", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Open_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                var dlg = new System.Windows.Forms.OpenFileDialog { Filter = "CSV文件|*.csv|Excel文件|*.xls;*.xlsx", Multiselect = false };
                var result = dlg.ShowDialog();
                if (result != System.Windows.Forms.DialogResult.OK) return;
                var fileName = dlg.FileName;
                // Hands the chosen path to Process.Start; any failure is swallowed.
                Process.Start(fileName);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 删除选中数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Delete_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // SearchList holds clones, not the objects shown in ListView, so its matching
                // entry is found by Number. Numbers are unique within DataList because each new
                // row takes the current maximum plus 1. Only the first match is removed.
                if (ListView.SelectedIndex < 0) return;
                var model = ListView.SelectedItem as DataModel;
                if (model == null) return;
                DataList.Remove(model);
                var item = SearchList.FirstOrDefault(x => x.Number == model.Number);
                if (item != null) SearchList.Remove(item);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Clear_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both lists are cleared together, so the next reading is numbered from 1 again.
                DataList.Clear();
                SearchList.Clear();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 数据搜索
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Search_OnClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // The dialog receives the SearchList collection itself, so it searches the clones
                // kept by ComHelper_DataReceived as trimmed by Delete_OnClick and Clear_OnClick.
                var window = new Search
                {
                    Owner = this,
                    SearchList = SearchList
                };
                window.ShowDialog();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 窗体初始化
        /// </summary>
        private void Init()
        {
            // Order matters. The timer must exist before the status handler can switch it, and the
            // collections must exist before any reading is inserted. Both handlers are attached
            // before Command.Init is sent so that its reply is not missed. _isInited is set just
            // before that send, which opens the gates in the data, timer and port handlers.
            InitTimer();
            InitControl();
            InitCom();
            _isInited = true;
            var sendBytes = Command.Init();
            ComHelper.Send(sendBytes);
        }

        /// <summary>
        /// 串口通讯初始化
        /// </summary>
        private void InitCom()
        {
            ComHelper.DataReceived += ComHelper_DataReceived;
            ComHelper.InitDataReceived += ComHelper_InitDataReceived;
        }

        /// <summary>
        /// 读取设备状态成功
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComHelper_InitDataReceived(object sender, sollazo.Models.Models.DeviceStatusModel e)
        {
            try
            {
                // The reported ranges and modes are written into the Com section of the shared
                // AppConfig; the trigger byte stored there decides which of the two reading paths
                // works.
                var config = ConfigHelper<AppConfig>.Instance.Com;
                config.DirectReadMax_Value = e.ResistanceMax;
                config.DirectReadMax_Unit = e.ResistanceMaxUnit;
                config.DirectReadMin_Value = e.ResistanceMin;
                config.DirectReadMin_Unit = e.ResistanceMinUnit;
                config.PercentageMax_Value = e.PercentageMax;
                config.PercentageMin_Value = e.PercentageMin;
                config.Norminal_Value = e.Norminal;
                config.Norminal_Unit = e.NorminalUnit;
                config.Clear = e.Clear;
                config.FenXuan = e.Fenxuan;
                config.XunXiang = e.XunXiang;
                config.Display = e.Display;
                config.Speed = e.Speed;
                config.Way = e.Way;
                config.Trigger = e.Trigger;
                // A device already in Single mode is treated as armed, so its readings are
                // accepted without pressing Single first.
                if (e.Trigger == (byte)TriggerState.Single)
                {
                    _isClickSingle = true;
                }
                // Controls and the timer are touched inside Dispatcher.Invoke so that the handler
                // can run on whichever thread ComHelper raises it from. Example: PercentageMin -5
                // and PercentageMax 5 display as "-5.00%-5.00%".
                this.Dispatcher.Invoke(() =>
                {
                    PercentageBlock.Text = $"{e.PercentageMin:F2}%-{e.PercentageMax:F2}%";
                    NorminalBlock.Text = $"{e.Norminal}{e.NorminalUnit.GetEnumDescriptionByValue(typeof(RUnitTypes))}";

                    // Each radio pair is set to match the device value: the first button is
                    // checked by default, and the second replaces it for one value (Clear Off,
                    // Fenxuan and XunXiang Off, Display Percent, Speed Slow, Way Up, Trigger
                    // Auto). Because _isReceivedStatus is still false on the first reply, these
                    // changes send no commands; on later replies it is already true, so they
                    // would.
                    ClearOn.IsChecked = true;
                    if (e.Clear == (byte)ClearState.Off) ClearOff.IsChecked = true;

                    FenxuanOn.IsChecked = true;
                    if (e.Fenxuan == (byte)FunctionState.Off) FenxuanOff.IsChecked = true;

                    XunxiangOn.IsChecked = true;
                    if (e.XunXiang == (byte)FunctionState.Off) XunxiangOff.IsChecked = true;

                    DisplayOn.IsChecked = true;
                    if (e.Display == (byte)DisplayState.Percent) DisplayOff.IsChecked = true;

                    SpeedOn.IsChecked = true;
                    if (e.Speed == (byte)SpeedState.Slow) SpeedOff.IsChecked = true;

                    WayOn.IsChecked = true;
                    if (e.Way == (byte)WayState.Up) WayOff.IsChecked = true;

                    TriggerOn.IsChecked = true;
                    if (e.Trigger == (byte)TriggerState.Auto) TriggerOff.IsChecked = true;

                    if (e.Trigger == (byte)TriggerState.Auto) _timer.Enabled = true;
                    else _timer.Enabled = false;
                });
                // Set only after the controls are updated, so CheckCanSend opens no earlier than
                // that; an exception above leaves it false and keeps all radio settings blocked.
                _isReceivedStatus = true;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 读取测量数据成功
        /// </summary>
        /// <param name="e"></param>
        private void ComHelper_DataReceived(sollazo.Comms.DataReceivedEventArgs e)
        {
            try
            {
                // Three gates: setup has finished, a measurement is armed through _isClickSingle,
                // and the trigger mode is Single. In Auto mode readings are handled by _timer_Tick
                // instead.
                if (!_isInited) return;
                if (!_isClickSingle) return;
                if (_config.Trigger != (byte)TriggerState.Single) return;
                this.Dispatcher.Invoke(() =>
                {
                    // Number = highest existing Number + 1, so deleting rows never reuses a larger
                    // number; e.g. with 1, 2 and 5 left the next is 6. An empty list starts at 1.
                    // It is worked out on the UI thread, which also deletes and clears rows.
                    var number = 1;
                    if (DataList.Any()) number = DataList.Max(x => x.Number) + 1;
                    e.Data.Number = number;
                    // Each row records the job number typed at the moment the reading arrives, and
                    // the symbol R, or % when the display mode is Percent. The Str fields hold the
                    // enum descriptions of the raw bytes for display in the grid.
                    e.Data.JobNumber = JobNumberBox.Text;
                    e.Data.Symbol = "R";
                    if (_config.Display == (byte) DisplayState.Percent) e.Data.Symbol = "%";
                    e.Data.StrUnitType = ((RUnitTypes)e.Data.UnitType).GetEnumDescription();
                    e.Data.StrResult = ((ResultTypes) e.Data.Result).GetEnumDescription();
                    e.Data.StrState = ((MeasureState) e.Data.State).GetEnumDescription();
                    // New rows go to the top of the grid, while SearchList keeps arrival order and
                    // receives a clone rather than the same object; Delete_OnClick therefore
                    // matches the two by Number.
                    DataList.Insert(0, e.Data);
                    SearchList.Add(e.Data.Clone());
                    DataBlock.Text = e.Data.Data + e.Data.StrUnitType;
                    // Only High, Pass and Low repaint the indicators; any other result byte leaves
                    // the previous colours in place.
                    if (e.Data.Result == (byte) ResultTypes.High) //超上限
                    {
                        HighBlock.Background = new SolidColorBrush(Colors.Red);
                        PassBlock.Background = new SolidColorBrush(Colors.White);
                        LowBlock.Background = new SolidColorBrush(Colors.White);
                    }
                    else if (e.Data.Result == (byte) ResultTypes.Pass) //合格
                    {
                        HighBlock.Background = new SolidColorBrush(Colors.White);
                        PassBlock.Background = new SolidColorBrush(Colors.GreenYellow);
                        LowBlock.Background = new SolidColorBrush(Colors.White);
                    }
                    else if (e.Data.Result == (byte) ResultTypes.Low) //超下限
                    {
                        HighBlock.Background = new SolidColorBrush(Colors.White);
                        PassBlock.Background = new SolidColorBrush(Colors.White);
                        LowBlock.Background = new SolidColorBrush(Colors.Red);
                    }                    
                });
            }
            catch (Exception ex)
            {
                // Errors here are logged rather than silently ignored.
                Log4NetHelper.Error("MainWindow.ComHelper_DataReceived", ex);
            }
        }

        /// <summary>
        /// 窗体控件初始化
        /// </summary>
        private void InitControl()
        {
            // DataList is bound to ListView here; SearchList is never bound and only feeds the
            // Search dialog.
            DataList = new ObservableCollection<DataModel>();
            SearchList = new ObservableCollection<DataModel>();
            ListView.ItemsSource = DataList;
            InitCombo();
        }

        /// <summary>
        /// 初始化串口Combo
        /// </summary>
        private void InitCombo()
        {
            // Port names are upper-cased so that they compare equal to the upper-cased stored
            // port, and the placeholder at index 0 is the entry ComboPorts_OnSelectionChanged
            // ignores. Example: ports com3 and COM5 with a stored com5 give the list placeholder,
            // COM3, COM5, with COM5 selected. _isInited is still false at this point, so that
            // selection raises no prompt.
            var ret = UtilHelper.GetCommList().Select(x => x.ToUpper()).ToList();
            ret.Insert(0, "请选择");
            ComboPorts.ItemsSource = ret;
            var com = AppSettingsHelper.Com("").ToUpper();
            if (ret.Contains(com)) ComboPorts.Text = com;
            else ComboPorts.SelectedIndex = 0;
        }

        /// <summary>
        /// 初始化定时器
        /// </summary>
        private void InitTimer()
        {
            // 100 ms polling interval. The timer starts disabled and is enabled only when the
            // trigger mode is Auto, either from the device status or from Trigger_OnChecked.
            _timer = new Timer { Interval = 100, Enabled = false };
            _timer.Tick += _timer_Tick;
        }

        /// <summary>
        /// 定时查询测量数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Polls the shared ComHelper.Data sample. A clone is taken and the sample is
                // marked IsRead before display, so each sample is shown once even though the timer
                // fires every 100 ms.
                if (!_isInited) return;
                if (_config.Trigger != (byte) TriggerState.Auto) return;
                if (ComHelper.Data == null) return;
                if (ComHelper.Data.IsRead) return;
                var data = ComHelper.Data.Clone();
                ComHelper.Data.IsRead = true;
                // Unlike ComHelper_DataReceived, this path only updates the readout and the
                // indicators; Auto readings are never numbered or added to DataList or SearchList,
                // so Save and Search do not include them.
                this.Dispatcher.Invoke(() =>
                {
                    data.JobNumber = JobNumberBox.Text;
                    data.Symbol = "R";
                    if (_config.Display == (byte)DisplayState.Percent) data.Symbol = "%";
                    data.StrUnitType = ((RUnitTypes)data.UnitType).GetEnumDescription();
                    data.StrResult = ((ResultTypes)data.Result).GetEnumDescription();
                    data.StrState = ((MeasureState)data.State).GetEnumDescription();

                    DataBlock.Text = data.Data + data.StrUnitType;
                    if (data.Result == (byte) ResultTypes.High) //超上限
                    {
                        HighBlock.Background = new SolidColorBrush(Colors.Red);
                        PassBlock.Background = new SolidColorBrush(Colors.White);
                        LowBlock.Background = new SolidColorBrush(Colors.White);
                    }
                    else if (data.Result == (byte)ResultTypes.Pass) //合格
                    {
                        HighBlock.Background = new SolidColorBrush(Colors.White);
                        PassBlock.Background = new SolidColorBrush(Colors.GreenYellow);
                        LowBlock.Background = new SolidColorBrush(Colors.White);
                    }
                    else if (data.Result == (byte)ResultTypes.Low) //超下限
                    {
                        HighBlock.Background = new SolidColorBrush(Colors.White);
                        PassBlock.Background = new SolidColorBrush(Colors.White);
                        LowBlock.Background = new SolidColorBrush(Colors.Red);
                    }
                });
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 电阻量程
        /// </summary>
        private void SetDirectRead()
        {
            try
            {
                // Shown modally; this window does nothing with the dialog's result.
                var win = new DirectRead() { Owner = this};
                win.ShowDialog();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 百分比测量
        /// </summary>
        private void SetPercentage()
        {
            try
            {
                var win = new Percentage() { Owner = this };
                win.ShowDialog();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 标称值百分比的设定
        /// </summary>
        private void SetNorminal()
        {
            try
            {
                var win = new Norminal() { Owner = this };
                win.ShowDialog();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="filename"></param>
        private void Save(string filename)
        {
            // FileMode.Create replaces any existing file. Rows follow DataList order, newest
            // first.
            using (var fs = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
            using (var sw = new StreamWriter(fs, Encoding.Default))
            {
                var str = "编号,工号,日期,符号,单位,测量状态,测试数据,分选结果";
                sw.WriteLine(str);

                foreach (var entity in DataList)
                {
                    // Each field is prefixed with a comma, and the leading comma is removed by
                    // Substring(1). Example: Number 3 and job A1 build ",3,A1,..." and then
                    // "3,A1,...". Unit, state and result are written as enum descriptions of the
                    // raw bytes, not from the Str fields.
                    str = "" + "," + entity.Number;
                    str = str + "," + entity.JobNumber;
                    str = str + "," + entity.Date.ToString("yyyy-MM-dd HH:mm:ss");
                    str = str + "," + entity.Symbol;
                    str = str + "," + entity.UnitType.GetEnumDescriptionByValue(typeof(RUnitTypes));
                    str = str + "," + entity.State.GetEnumDescriptionByValue(typeof(MeasureState));
                    str = str + "," + entity.Data;
                    str = str + "," + entity.Result.GetEnumDescriptionByValue(typeof(ResultTypes));
                    str = str.Substring(1);
                    sw.WriteLine(str);
                }
            }
        }

        /// <summary>
        /// 是否可以发送指令
        /// </summary>
        /// <returns></returns>
        private bool CheckCanSend()
        {
            // Commands may be sent only after Init has completed and the first device status reply
            // has been applied.
            return _isInited && _isReceivedStatus;
        }
    }
}
