/*
 * The main WPF window of a picture-recognition checker. It builds a list of picture paths from a
 * local file dialog, an FTP or HTTP listing, or one typed path, and picks the image strategy that
 * matches that source. Selecting a list item, or a 100 ms timer while automatic mode is on, calls
 * the current strategy with credentials copied from the text boxes and the picture's index.
 * postData keeps the parsed service response in the shared result field, which canvas redraws, the
 * detail window and marking read. Four statistic controllers feed bound statistic controls and are
 * reset together, and the Excel export walks hasDetectedDic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using GarlaVo.Controller;
using GarlaVo.Model;
using Microsoft.Office.Interop.Excel;
using Newtonsoft.Json;
using Application = System.Windows.Application;
using Window = System.Windows.Window;
using Button = System.Windows.Controls.Button;
using ListBox = System.Windows.Controls.ListBox;
using MessageBox = System.Windows.MessageBox;
using Rectangle = System.Windows.Shapes.Rectangle;
using GarlaVo.Controller.Statistic;
using GarlaVo.Controller.GetImageStrategy;
using System.Windows.Controls;
using GarlaVo.View;
using Brushes = System.Windows.Media.Brushes;
using System.Threading.Tasks;
using System.Timers;

namespace GarlaVo
{
  /// <summary>
  /// MainWindow.xaml 的交互逻辑
  /// </summary>
  public partial class MainWindow : Window
  {
    /// <summary>
    /// Holds the one open detail window, so markControl_DetailEvent can close it before opening the
    /// next.
    /// </summary>
    private DetailWindow detailWindow;
    /// <summary>
    /// Registered as a dependency property so XAML can bind to it; the default text reads as zero
    /// milliseconds elapsed.
    /// </summary>
    public static DependencyProperty CostTimeProperty = DependencyProperty.Register("CostTime", typeof(string), typeof(MainWindow), new PropertyMetadata("耗时：0.0毫秒"));

    public string CostTime
    {
      get { return (string)GetValue(CostTimeProperty); }
      set { SetValue(CostTimeProperty, value); }
    }

    /// <summary>
    /// Switches the timer-driven loop on and off. Button_Click_5 toggles it, and each source button
    /// and the export turn it off.
    /// </summary>
    public static DependencyProperty AutomaticConversionProperty = DependencyProperty.Register("AutomaticConversion", typeof(bool), typeof(MainWindow), new PropertyMetadata(false));

    public bool AutomaticConversion
    {
      get { return (bool)GetValue(AutomaticConversionProperty); }
      set { SetValue(AutomaticConversionProperty, value); }
    }

    /// <summary>
    /// Starts as null.
    /// </summary>
    public Result result;

    /// <summary>
    /// The list box's ItemsSource. Each source button clears and refills it, and selectIndex
    /// indexes into it.
    /// </summary>
    public SelectModels selecteModels = new SelectModels();

    /// <summary>
    /// Keyed by picture path. Only ContainsKey is checked here, so a path that is present comes
    /// back with IsSelected true when a list is reloaded.
    /// </summary>
    public Dictionary<string, bool> hasSelectDic = new Dictionary<string, bool>();

    /// <summary>
    /// Its values are exported by Button_Click_7, one sheet row per vehicle; Button_Click_4 clears
    /// it.
    /// </summary>
    public Dictionary<string, Result> hasDetectedDic = new Dictionary<string, Result>();

    /// <summary>
    /// A System.Timers.Timer raises Elapsed on thread-pool threads, not on the UI thread.
    /// </summary>
    System.Timers.Timer timersTimer = new System.Timers.Timer();

    /// <summary>
    /// Index of the picture to send. A list selection sets it, and the timer advances it by one
    /// after each automatic request. Automatic mode stops sending once it reaches the list count.
    /// </summary>
    public int selectIndex = 0;

    /// <summary>
    /// Set on the UI thread inside the timer's dispatcher call and cleared on the timer thread
    /// after the request, so only one automatic request runs at a time.
    /// </summary>
    private bool isInProcess = false;

    /// <summary>
    /// Copies of the text boxes, so strategy calls on background threads never read WPF controls.
    /// They are refreshed on each selection and each automatic-mode toggle.
    /// </summary>
    public string userName;
    public string token;
    public string api;

    /// <summary>
    /// Stays null until a source button runs. The file dialog chooses the native strategy, and the
    /// network and typed-path buttons choose the server one.
    /// </summary>
    AbstractGetImgeStrategy currentGetImgeStrategy;

    /// <summary>
    /// Both strategies are created once, in the constructor, with this window passed in.
    /// </summary>
    GetImgeFromNative getImgeFromNative;
    GetImgeFromServer getImgeFromServer;

    public Config config = new Config();

    /// <summary>
    /// Declared as the interface, but every use in this window casts to the concrete controller
    /// type.
    /// </summary>
    public IStatisticController colorStatisticController = new ColorStatisticController();

    public IStatisticController carTypeStatisticController = new CarTypeStatisticController();

    public IStatisticController carIndentifyStatisticController = new CarIndentifyStatisticController();

    public IStatisticController carIdentifyRateStatisticController = new CarIdentifyRateStatisticController();

    /// <summary>
    ///     构造函数
    /// </summary>
    public MainWindow()
    {
      // Must run first, because every later step touches named controls from the XAML.
      this.InitializeComponent();

      getImgeFromNative = new GetImgeFromNative(this);
      getImgeFromServer = new GetImgeFromServer(this);

      InitConfig();

      // These six labels are the same symbol names that the export's switch matches. The loop
      // below adds one coloured legend entry per key, in the dictionary's order.
      Utils.SymbolsColorDic.Add("安全带", Brushes.Green);
      Utils.SymbolsColorDic.Add("年检标", Brushes.Blue);
      Utils.SymbolsColorDic.Add("遮阳板", Brushes.Orange);
      Utils.SymbolsColorDic.Add("纸巾盒", Brushes.Pink);
      Utils.SymbolsColorDic.Add("挂坠", Brushes.Purple);
      Utils.SymbolsColorDic.Add("其它", Brushes.Yellow);
      foreach (string key in Utils.SymbolsColorDic.Keys)
      {
        TextBlock textBlock = new TextBlock();
        textBlock.Text = key;
        textBlock.Foreground = Utils.SymbolsColorDic[key];
        textBlock.Margin = new Thickness(5, 0, 0, 5);
        symbolStackPanel.Children.Add(textBlock);
      }

      // Binding the collection means the Clear and Add calls in the source buttons update the list
      // box directly.
      listBox.ItemsSource = selecteModels;

      // Each statistic control is bound to the data object its controller exposes, so later
      // RePlace and ClearResult calls show up in the view.
      carColorStatisticControl.SetViewModels((colorStatisticController as ColorStatisticController).GetBindingData());

      carTypeStatisticControl.SetViewModels((carTypeStatisticController as CarTypeStatisticController).GetBindingData());

      carIndentifyStatisticControl.SetViewModels((carIndentifyStatisticController as CarIndentifyStatisticController).GetBindingData());

      carIndentifyRateStatisticControl.SetViewModels((carIdentifyRateStatisticController as CarIdentifyRateStatisticController).GetBindingData());

      // Start sets Enabled back to true, so the timer ticks every 100 ms for the whole life of the
      // window. Each tick does nothing unless the check in timer_elapsed passes, and main_Closing
      // stops it.
      timersTimer.Enabled = false;
      timersTimer.Interval = 100;
      timersTimer.Elapsed += new ElapsedEventHandler(timer_elapsed);
      timersTimer.Start();
        
    }

    /// <summary>
    /// Reads Config.txt and deserialises it. If that yields null or anything throws, such as a
    /// missing file or bad JSON, defaults replace it and are written back. The values then fill six
    /// text boxes; note that TokenTextBox shows config.PassWord.
    /// </summary>
    private void InitConfig()
    {
      try
      {
        config = BaseModel.ToSerializableClass<Config>(Utils.Read("Config.txt"));

        if (config == null)
        {
          config = new Config();
          Utils.Write(config.ToJson(), "Config.txt");
        }

      }
      catch
      {
        config = new Config();
        Utils.Write(config.ToJson(), "Config.txt");
      }

      this.userNameTextBox.Text = config.UserName;
      this.TokenTextBox.Text = config.PassWord;
      this.APITextBox.Text = config.API;

      this.ftpUserNameTextBox.Text = config.FTPUserName;
      this.ftpTokenTextBox.Text = config.FTPToken;
      this.networkPathTextBox.Text = config.NetworkPath;
    }

    /// <summary>
    ///     打开文件夹按钮点击事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button_Click(object sender, RoutedEventArgs e)
    {
      //清空优先绘制画布
      ClearDrawingData();
      // Turned off so the timer does not keep sending while the list is replaced.
      AutomaticConversion = false;

      // Several files can be picked. The ShowDialog result is ignored, so a cancelled dialog
      // leaves FileNames empty and the list is just cleared.
      Microsoft.Win32.OpenFileDialog ofd = new Microsoft.Win32.OpenFileDialog();
      ofd.Title = "选择图片";
      ofd.InitialDirectory = "";
      ofd.Filter = "图片文件|*.bmp;*.jpg;*.jpeg;*.gif;*.png";
      
      ofd.FilterIndex = 1;
      ofd.Multiselect = true;
      ofd.ShowDialog();

      // Set even when the dialog is cancelled.
      currentGetImgeStrategy = getImgeFromNative;

      try
      {
        // Setting SelectedIndex to 0 afterwards raises listBox_SelectionChanged, so the first
        // picture is sent at once.
        this.selecteModels.Clear();
        foreach (string item in ofd.FileNames)
        {
          SelectModel selectModel = new SelectModel(item);
          if (hasSelectDic.ContainsKey(item))
            selectModel.IsSelected = true;
          this.selecteModels.Add(selectModel);
        }
        this.listBox.SelectedIndex = 0;
      }
      catch
      {
        MessageBox.Show("将图片转成base64编码错误，请检查所选文件是否错误或损坏！");
      }


    }

    /// <summary>
    /// Loads a remote file listing. The network button stops taking clicks until the listing
    /// returns, and each branch turns it back on.
    /// </summary>
    private async void Button_Click_1(object sender, RoutedEventArgs e)
    {
      networkButton.IsHitTestVisible = false;
      // Automatic mode is off before the one-second wait, so no new automatic request starts
      // during it.
      AutomaticConversion = false;
      await Task.Delay(1000);

      //清空优先绘制画布
      ClearDrawingData();

      List<string> fileNames;

      // The scheme is found by substring anywhere in the path. A path with none of "ftp:",
      // "http:" and "https:" is reported as a format error.
      if (this.networkPathTextBox.Text.IndexOf("ftp:") >= 0)
      {
        // The FTP listing uses the FTP user name and token boxes, not the service credentials.
        fileNames = await Utils.GetFTPFileList(this.networkPathTextBox.Text, this.ftpUserNameTextBox.Text, this.ftpTokenTextBox.Text);
        networkButton.IsHitTestVisible = true;
      }
      else if (this.networkPathTextBox.Text.IndexOf("http:") >= 0 || this.networkPathTextBox.Text.IndexOf("https:") >= 0)
      {
        fileNames = await Utils.GetHttpFileList(this.networkPathTextBox.Text);
        networkButton.IsHitTestVisible = true;
      }
      else
      {
        networkButton.IsHitTestVisible = true;
        MessageBox.Show("输入路径格式错误！");
        return;
      }

      // An empty or null listing leaves the current list and strategy unchanged.
      if (fileNames == null || fileNames.Count == 0)
      {
        MessageBox.Show("输入路径不存在文件，请检查路径是否正确！");
        return;
      }

      currentGetImgeStrategy = getImgeFromServer;

      try
      {
        this.selecteModels.Clear();
        foreach (string item in fileNames)
        {
          // Path.Combine adds a separator only when the base does not already end with one. So a
          // base ending in '/' gives "base/name", while a base without it gets the platform
          // separator.
          string path = System.IO.Path.Combine(this.networkPathTextBox.Text, item);
          SelectModel selectModel = new SelectModel(path);
          // The combined path is the key, so it must match the form in which hasSelectDic holds
          // remote paths.
          if (hasSelectDic.ContainsKey(path))
            selectModel.IsSelected = true;
          this.selecteModels.Add(selectModel);
        }
        this.listBox.SelectedIndex = 0;
      }
      catch
      {
        MessageBox.Show("将图片转成base64编码错误，请检查所选文件是否错误或损坏！");
      }

    }

    /// <summary>
    /// Loads the one path typed in picPathTextBox and always uses the server strategy. The path is
    /// not checked here.
    /// </summary>
    private async void Button_Click_6(object sender, RoutedEventArgs e)
    {
      AutomaticConversion = false;
      await Task.Delay(1000);


      //清空优先绘制画布
      ClearDrawingData();


      currentGetImgeStrategy = getImgeFromServer;

      try
      {
        this.selecteModels.Clear();
        SelectModel selectModel = new SelectModel(this.picPathTextBox.Text);
        if (hasSelectDic.ContainsKey(this.picPathTextBox.Text))
          selectModel.IsSelected = true;
        this.selecteModels.Add(selectModel);
        this.listBox.SelectedIndex = 0;
      }
      catch
      {
        MessageBox.Show("将图片转成base64编码错误，请检查所选文件是否错误或损坏！");
      }

    }

    /// <summary>
    ///     POST请求与获取POST返回数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public async Task<string> postData(string url, Data data)
    {
      // Posts data as JSON and returns the parsed result serialised again, not the raw response
      // text.
      string resultJson = string.Empty;
      string responseText;
      try
      {
        responseText = await Http.PostData(url, data.ToJson());
        // Each response overwrites the shared result, which drawing, GetPicPath and the detail
        // window all read. On failure the result is cleared, so the strategies count nothing for
        // this picture, and the method returns an empty string and shows a message.
        result =  BaseModel.ToSerializableClass<Result>(responseText);

        // If the response parses to null, this call throws. The catch then clears result and shows
        // the error message.
        resultJson = result.ToJson();
      }
      catch
      {
        result = null;
        MessageBox.Show("处理错误！请确定后台服务正常或检查网络连接");
      }
      return resultJson;
    }

    /// <summary>
    /// 列表选中项改变时检测所选图片
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // The text boxes are read here, on the UI thread, before Task.Run moves the strategy call to
      // a background thread. Any exception, including one from a strategy not yet chosen, is
      // swallowed.
      try
      {
        //传值
        this.userName = this.userNameTextBox.Text;
        this.token = this.TokenTextBox.Text;
        this.api = this.APITextBox.Text;

        // Also moves the automatic position, so automatic mode carries on from the clicked item.
        this.selectIndex = this.listBox.SelectedIndex;

        await Task.Run(getImgeAndPostData);
      }
      catch
      {
      }
    }

    private Task<bool> getImgeAndPostData()
    {
      // Passes the copied credentials and selectIndex as they stand when the task starts.
      return currentGetImgeStrategy.GetImageAndPostData(this.userName, this.token, this.api, this.selectIndex);
    }

    /// <summary>
    /// Returns the NativeId of the last response, which may differ from the current list selection
    /// if another request has finished since.
    /// </summary>
    public string GetPicPath()
    {
      return this.result.NativeId;
    }

    /// <summary>
    /// 往前推图
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button_Click_2(object sender, RoutedEventArgs e)
    {
      // Does nothing at the first item. Any change raises SelectionChanged, which sends the newly
      // selected picture.
      if (this.listBox.SelectedIndex >= 1)
      {
        this.listBox.SelectedIndex = this.listBox.SelectedIndex - 1;

      }
    }

    /// <summary>
    /// 往后推图
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Button_Click_3(object sender, RoutedEventArgs e)
    {
      // At the last item nothing happens. On an empty list Count - 1 is -1, and -1 < -1 is false,
      // so nothing happens either.
      if (this.listBox.SelectedIndex < this.selecteModels.Count - 1)
      {
        this.listBox.SelectedIndex = this.listBox.SelectedIndex + 1;
      }
    }

    /// <summary>
    /// Runs on the UI thread through the Dispatcher, because it reads WPF text boxes.
    /// </summary>
    void updateParameters()
    {
      this.userName = this.userNameTextBox.Text;
      this.token = this.TokenTextBox.Text;
      this.api = this.APITextBox.Text;
    }

    /// <summary>
    /// 开始自动检测
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void Button_Click_5(object sender, RoutedEventArgs e)
    {
      // selectIndex is not reset, so turning the mode on resumes from the current index. If that
      // index already equals the list count, nothing is sent until a new selection.
      AutomaticConversion = !AutomaticConversion;
      //传值
      await this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ThreadStart(this.updateParameters));
    }

    

    /// <summary>
    /// 计时器事件
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private async void timer_elapsed(object sender, ElapsedEventArgs e)
    {
      bool isContinue = false;

      // The timer fires on a thread-pool thread, but AutomaticConversion is a dependency property,
      // so it is read through the Dispatcher on the UI thread and copied into a local. The rest of
      // the check and the flag are taken there too, one tick at a time, so overlapping 100 ms ticks
      // cannot both pass and send the same index twice while a request is still running.
      await this.Dispatcher.BeginInvoke(DispatcherPriority.Input, new ThreadStart(
                    delegate ()
                    {
                      isContinue = this.AutomaticConversion && this.selectIndex < this.selecteModels.Count && !this.isInProcess;
                      if (isContinue)
                        this.isInProcess = true;
                    }));

      if (isContinue)
      {
        try
        {
          // A failed request is swallowed and the index still advances, so that picture is
          // skipped.
          await currentGetImgeStrategy.GetImageAndPostData(this.userName, this.token, this.api, this.selectIndex);
        }
        catch
        {
        }

        // Changed on the timer thread only; the list box selection does not follow automatic
        // progress.
        this.selectIndex++;
        // Cleared after the increment, so the next tick that passes the check sends the next
        // index.
        this.isInProcess = false;
      }
    }

    /// <summary>
    /// Removes everything drawn on the canvas, so it must run before each redraw to avoid stacked
    /// boxes.
    /// </summary>
    public void ClearDrawingData()
    {
      this.canvas.Children.Clear();
    }

    /// <summary>
    /// Redraws the current result after clearing, so the boxes follow the new canvas size.
    /// </summary>
    private void canvas_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      this.ClearDrawingData();
      Utils.DrawCutBoard(this.result, this);
    }

    /// <summary>
    /// Stops further ticks once the window starts closing.
    /// </summary>
    private void main_Closing(object sender, CancelEventArgs e)
    {
      timersTimer.Stop();
    }

    /// <summary>
    /// Resets all four statistics, both per-path dictionaries, the selected marks on the listed
    /// items and the canvas. The list and the current result are kept.
    /// </summary>
    private void Button_Click_4(object sender, RoutedEventArgs e)
    {
      (carTypeStatisticController as CarTypeStatisticController).ClearResult();
      (colorStatisticController as ColorStatisticController).ClearResult();
      (carIndentifyStatisticController as CarIndentifyStatisticController).ClearResult();
      (carIdentifyRateStatisticController as CarIdentifyRateStatisticController).ClearResult();
      hasSelectDic.Clear();
      hasDetectedDic.Clear();
      foreach (SelectModel selectModel in selecteModels)
      {
        selectModel.IsSelected = false;
      }
      this.ClearDrawingData();
    }

    /// <summary>
    /// Exports every detected result through Excel interop. Any failure, such as Excel not being
    /// installed, ends in one message, and the export button is enabled again either way.
    /// </summary>
    private void Button_Click_7(object sender, RoutedEventArgs e)
    {
      this.AutomaticConversion = false;
      exportButton.IsHitTestVisible = false;
      try
      {
        var excelApp = new Microsoft.Office.Interop.Excel.Application();
        excelApp.Visible = true;
        _Workbook _wBook = excelApp.Workbooks.Add("");
        _Worksheet _wSheet = (Microsoft.Office.Interop.Excel._Worksheet)_wBook.ActiveSheet;

        // Row 1 holds 21 headers. Columns 10 to 15 get JSON lists of [x,y,w,h] boxes for each
        // symbol type, and columns 16 to 21 get the matching counts.
        _wSheet.Cells[1, 1] = "ID";
        _wSheet.Cells[1, 2] = "文件名";
        _wSheet.Cells[1, 3] = "车辆ROI";
        _wSheet.Cells[1, 4] = "主品牌";
        _wSheet.Cells[1, 5] = "子品牌";
        _wSheet.Cells[1, 6] = "年款";
        _wSheet.Cells[1, 7] = "车型";
        _wSheet.Cells[1, 8] = "车身颜色";
        _wSheet.Cells[1, 9] = "车牌";

        _wSheet.Cells[1, 10] = "安全带";
        _wSheet.Cells[1, 11] = "年检标";
        _wSheet.Cells[1, 12] = "遮阳板";
        _wSheet.Cells[1, 13] = "纸巾盒";
        _wSheet.Cells[1, 14] = "挂坠";
        _wSheet.Cells[1, 15] = "其它";

        _wSheet.Cells[1, 16] = "安全带个数";
        _wSheet.Cells[1, 17] = "年检标个数";
        _wSheet.Cells[1, 18] = "遮阳板个数";
        _wSheet.Cells[1, 19] = "纸巾盒个数";
        _wSheet.Cells[1, 20] = "挂坠个数";
        _wSheet.Cells[1, 21] = "其它个数";

        // i is the sheet row, starting under the header. Column 1 gets i - 1, so IDs run 1, 2, 3
        // across all vehicles of all pictures.
        int i = 2;
        foreach (Result result in hasDetectedDic.Values)
        {
          // Results with no vehicle list add no rows.
          if (result.RecVehicles == null)
          {
            continue;
          }

          foreach (RecVehicle recVehicle in result.RecVehicles)
          {
            // Brand, sub-brand and year default to "-1".
            string[] modelNames = new string[] { "-1", "-1", "-1" };
            try
            {
              // ModelName is used when present; otherwise brand, sub-brand and year are joined
              // with '-'. After splitting, at most the first three pieces are kept: "A-B-2015-X"
              // gives A, B, 2015, and "A" gives A, -1, -1. A null RecModel throws, and the catch
              // leaves all three as "-1".
              string modelString = (recVehicle.RecModel.ModelName == null ? recVehicle.RecModel.MainBrand + "-" + recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear : recVehicle.RecModel.ModelName);
              string[] modelNameStrings = modelString.Split('-');

              for (int j = 0; j < modelNameStrings.Count() && j < modelNames.Count(); j++)
              {
                modelNames[j] = modelNameStrings[j];
              }
            }
            catch
            {
            }

            _wSheet.Cells[i, 1] = i - 1;
            _wSheet.Cells[i, 2] = result.NativeId;
            // Written as "[x,y,w,h]", for example "[10,20,300,200]".
            _wSheet.Cells[i, 3] = "[" + recVehicle.Cutboard.PosX + "," + recVehicle.Cutboard.PosY + "," + recVehicle.Cutboard.Width + "," + recVehicle.Cutboard.Height + "]";
            _wSheet.Cells[i, 4] = modelNames[0];
            _wSheet.Cells[i, 5] = modelNames[1];
            _wSheet.Cells[i, 6] = modelNames[2];
            // A vehicle without model data, colour or plate gets "-1".
            _wSheet.Cells[i, 7] = recVehicle.RecModel == null ? "-1" : recVehicle.RecModel.Type;
            _wSheet.Cells[i, 8] = recVehicle.Color == null ? "-1" : recVehicle.Color.ColorName;
            _wSheet.Cells[i, 9] = recVehicle.LicensePlate == null ? "-1" : recVehicle.LicensePlate.PlateNum;


            // Per-vehicle counts of each symbol type, written to columns 16 to 21.
            int symbol10 = 0;  //安全带
            int symbol11 = 0;  //年检标
            int symbol12 = 0;  //遮阳板
            int symbol13 = 0;  //纸巾盒
            int symbol14 = 0;  //挂坠
            int symbol15 = 0;  //其它

            // If a vehicle has no symbols, columns 10 to 21 stay blank, counts included. Symbol
            // names that match no case are ignored.
            if (recVehicle.Symbols != null)
            {
              foreach (string symbolName in recVehicle.Symbols.Keys)
              {
                // A fresh list for each symbol name. For two safety-belt boxes, column 10 gets
                // "[[x,y,w,h],[x,y,w,h]]" and column 16 gets 2.
                List<Double[]> symbolCuts = new List<Double[]>();
                switch (symbolName)
                {
                  case "安全带":
                    foreach (Symbol symbol in recVehicle.Symbols[symbolName])
                    {
                      symbolCuts.Add(new Double[] { symbol.Cutboard.PosX, symbol.Cutboard.PosY, symbol.Cutboard.Width, symbol.Cutboard.Height });
                      symbol10++;
                    }
                    _wSheet.Cells[i, 10] = JsonConvert.SerializeObject(symbolCuts);
                    break;

                  case "年检标":
                    foreach (Symbol symbol in recVehicle.Symbols[symbolName])
                    {
                      symbolCuts.Add(new Double[] { symbol.Cutboard.PosX, symbol.Cutboard.PosY, symbol.Cutboard.Width, symbol.Cutboard.Height });
                      symbol11++;
                    }
                    _wSheet.Cells[i, 11] = JsonConvert.SerializeObject(symbolCuts);
                    break;

                  case "遮阳板":
                    foreach (Symbol symbol in recVehicle.Symbols[symbolName])
                    {
                      symbolCuts.Add(new Double[] { symbol.Cutboard.PosX, symbol.Cutboard.PosY, symbol.Cutboard.Width, symbol.Cutboard.Height });
                      symbol12++;
                    }
                    _wSheet.Cells[i, 12] = JsonConvert.SerializeObject(symbolCuts);
                    break;

                  case "纸巾盒":
                    foreach (Symbol symbol in recVehicle.Symbols[symbolName])
                    {
                      symbolCuts.Add(new Double[] { symbol.Cutboard.PosX, symbol.Cutboard.PosY, symbol.Cutboard.Width, symbol.Cutboard.Height });
                      symbol13++;
                    }
                    _wSheet.Cells[i, 13] = JsonConvert.SerializeObject(symbolCuts);
                    break;

                  case "挂坠":
                    foreach (Symbol symbol in recVehicle.Symbols[symbolName])
                    {
                      symbolCuts.Add(new Double[] { symbol.Cutboard.PosX, symbol.Cutboard.PosY, symbol.Cutboard.Width, symbol.Cutboard.Height });
                      symbol14++;
                    }
                    _wSheet.Cells[i, 14] = JsonConvert.SerializeObject(symbolCuts);
                    break;

                  case "其它":
                    foreach (Symbol symbol in recVehicle.Symbols[symbolName])
                    {
                      symbolCuts.Add(new Double[] { symbol.Cutboard.PosX, symbol.Cutboard.PosY, symbol.Cutboard.Width, symbol.Cutboard.Height });
                      symbol15++;
                    }
                    _wSheet.Cells[i, 15] = JsonConvert.SerializeObject(symbolCuts);
                    break;
                }
              }

              _wSheet.Cells[i, 16] = symbol10;
              _wSheet.Cells[i, 17] = symbol11;
              _wSheet.Cells[i, 18] = symbol12;
              _wSheet.Cells[i, 19] = symbol13;
              _wSheet.Cells[i, 20] = symbol14;
              _wSheet.Cells[i, 21] = symbol15;
            }

            // One row per vehicle, so a picture with three vehicles takes three rows with the same
            // file name.
            i++;
          }
        }
        // Closes the workbook with every optional argument left at its default.
        _wBook.Close(Missing.Value, Missing.Value, Missing.Value);
      }
      catch (System.Exception)
      {
        MessageBox.Show("保存失败，请确定机器已经装上excel并且激活");
      }
      exportButton.IsHitTestVisible = true;
    }

    /// <summary>
    /// Applies a user's correction to the statistics and then redraws. A colour change moves the
    /// car from the old colour key to the new one.
    /// </summary>
    public void markControl_MarkEvent(string oldKey, string newKey, MarkState markState, string carId)
    {
      switch (markState)
      {
        case MarkState.CarColor:
          (colorStatisticController as ColorStatisticController).RePlace(oldKey, newKey, carId);
          break;

        case MarkState.CarIndentify:
          // Marking a car as wrong, when its old key was not unknown, moves it from right to
          // error. Changing away from error moves it back. Other changes leave the rate statistic
          // as it is.
          if (!oldKey.Equals(App.UnKnownKey) && newKey.Equals(App.ErrKey))
          {
            (carIdentifyRateStatisticController as CarIdentifyRateStatisticController).RePlace(App.RightKey, App.ErrKey, carId);
          }
          else if (oldKey.Equals(App.ErrKey))
          {
            (carIdentifyRateStatisticController as CarIdentifyRateStatisticController).RePlace(App.ErrKey, App.RightKey, carId);
          }

          break;
      }

      // Redraws the current result so the new mark shows.
      this.ClearDrawingData();
      Utils.DrawCutBoard(this.result, this);
    }

    /// <summary>
    /// Each IsMark method asks one controller whether the car with this id is currently marked
    /// wrong.
    /// </summary>
    public bool IsMarkColorErr(string carId)
    {
      return (colorStatisticController as ColorStatisticController).IsErr(carId);
    }

    public bool IsMarkCarTypeErr(string carId)
    {
      return (carTypeStatisticController as CarTypeStatisticController).IsErr(carId);
    }

    public bool IsMarkCarRecogizedTypeErr(string carId)
    {
      return (carIdentifyRateStatisticController as CarIdentifyRateStatisticController).IsErr(carId);
    }

    /// <summary>
    /// Only one detail window stays open: the old one is closed first. The vehicle's region is cut
    /// from picPath and passed with the NativeId of the current result.
    /// </summary>
    public void markControl_DetailEvent(string picPath, RecVehicle recVehicle)
    {
      if(detailWindow != null)
        detailWindow.Close();

      detailWindow = new DetailWindow();
      detailWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
      detailWindow.Show();

      detailWindow.DrawDetails(recVehicle, Utils.GetCarBitmap(picPath, recVehicle ), this.GetPicPath());
    }
  }
}
