/*
 * Posts one image from the local file list to a recognition API and shows what comes back in the
 * main window. The selected entry's file is turned into Base64 inside a Data object with the user
 * name and token, then posted through mainWindow.postData and timed. When mainWindow.result is set
 * afterwards, it is tagged with the file path and copied into hasDetectedDic. On the UI thread it
 * is then drawn and passed to four statistics controllers, and after that car and symbol crops are
 * cut from the file. A bad index, a null Base64 string or a null result returns false.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using GarlaVo.Model;
using Newtonsoft.Json;

namespace GarlaVo.Controller.GetImageStrategy
{
    /// <summary>
    /// 从本地获取图片并访问Api
    /// </summary>
    public class GetImgeFromNative:AbstractGetImgeStrategy
    {
        public GetImgeFromNative(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }
        /// <summary>
        /// 请求图片数据应答、识别数据
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="token"></param>
        /// <param name="api"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public async override Task<bool> GetImageAndPostData(string userName, string token, string api, int index)
        {
            // An empty list or a stale index returns false before any file is read.
            if (index < 0 || index >= mainWindow.selecteModels.Count)
            {
                return false;
            }
            string filePath = mainWindow.selecteModels[index].FileName;
            Data data = new Data()
            {
                UserName = userName,
                Token = token,
                ImageData = Utils.ImgToBase64String(filePath)
            };
            // Nothing is posted when the file could not be turned into Base64.
            if (data.ImageData == null)
            {
                return false;
            }
            // start and end bracket only the awaited post, so the shown time is the request round
            // trip, not file reading or drawing.
            DateTime start = DateTime.Now; 
            string resultText = await mainWindow.postData(api, data);
            DateTime end = DateTime.Now;
            // Success is judged from mainWindow.result, not from resultText, which is only shown
            // as text.
            if (mainWindow.result!=null)
            {
                mainWindow.result.NativeId = filePath;
                mainWindow.result.TransforCarId();//改变车牌识别
                if (!mainWindow.hasDetectedDic.ContainsKey(mainWindow.result.NativeId))
                {
                    try
                    {
                        // A JSON round trip stores a separate copy keyed by file path; the first
                        // result for a path is kept, and if copying throws no entry is added.
                        mainWindow.hasDetectedDic.Add(mainWindow.result.NativeId,JsonConvert.DeserializeObject<Result>(mainWindow.result.ToJson()));
                    }
                    catch
                    {
                       
                    }
                }
              
                // Controls are touched only on the dispatcher thread; awaiting the operation means
                // the cropping below runs after the display work has finished.
                await mainWindow.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input,
                    new System.Threading.ThreadStart(() =>
                    {
                        try
                        {
                            using (Bitmap bitmap = new Bitmap(filePath))
                            {
                                mainWindow.image.Source = Utils.ChangeBitmapToImageSource(bitmap);
                            }
                        }
                        catch 
                        {
                            Console.WriteLine("转换图片错误！");
                        }
                        // The Base64 payload is replaced after posting, so the text box shows the
                        // request without the image bytes.
                        data.ImageData = "...";
                        mainWindow.postDataTextBox.Text = data.ToJson();
                        mainWindow.resultDataTextBox.Text = resultText;
                        mainWindow.ClearDrawingData();
                        mainWindow.CostTime ="耗时："+ (end-start).TotalMilliseconds.ToString()+"毫秒";
                        Utils.DrawCutBoard(mainWindow.result, mainWindow);
                        // The selection flag is set once per file path; later runs for the same
                        // file leave it as it is.
                        if (!mainWindow.hasSelectDic.ContainsKey(filePath))
                        {
                            mainWindow.selecteModels[index].IsSelected = true;
                            mainWindow.hasSelectDic.Add(filePath, true);
                        }
                        mainWindow.colorStatisticController.IAddResult(filePath, mainWindow.result);
                        mainWindow.carTypeStatisticController.IAddResult(filePath, mainWindow.result);
                        mainWindow.carIndentifyStatisticController.IAddResult(filePath, mainWindow.result);
                        mainWindow.carIdentifyRateStatisticController.IAddResult(filePath, mainWindow.result);
                    }));
                //裁剪图片
                Utils.CutAllCarsImage(filePath, mainWindow.result);
                Utils.CutAllSymbolsImage(filePath, mainWindow.result);
                return true;
            }
           
            return false;
           
        }
    }
}
