/*
 * Does the same post-and-display work as the local strategy, but for images named by an ftp, http
 * or https URL. GetTransformPath picks a downloader from the URL. Each downloader runs blocking
 * .NET web requests inside Task.Run, streams the body into a file under saveDir named by host and
 * remote path, reuses a file that already exists and returns null on failure. The local path it
 * returns is then read as Base64 and posted. That path is also the key for the detected, selected
 * and statistics records. FTP credentials come from two text boxes read on the UI thread.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using GarlaVo.Model;
using Newtonsoft.Json;

namespace GarlaVo.Controller.GetImageStrategy
{
    /// <summary>
    /// 从服务器中获取图片并访问Api
    /// </summary>
    public class GetImgeFromServer:AbstractGetImgeStrategy
    {
        /// <summary>
        /// Relative folder, resolved against the current working directory; downloads are cached
        /// here by host and remote path.
        /// </summary>
        private string saveDir="DownLoadPictures";
        public GetImgeFromServer(MainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
        }
        /// <summary>
        /// 获取服务器数据
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="token"></param>
        /// <param name="api"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public async override Task<bool> GetImageAndPostData(string userName, string token, string api, int index)
        {
            // Guards against an empty list or a stale index before any network access.
            if (index < 0 || index >= mainWindow.selecteModels.Count)
            {
                return false;
            }
            // Everything after this uses the local cached path rather than the URL, including
            // NativeId, the hasSelectDic key and the statistics entries.
            string  filePath =await GetTransformPath(mainWindow.selecteModels[index].FileName);
            // Null here covers both an unsupported path and a failed download.
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            Data data = new Data()
            {
                UserName = userName,
                Token = token,
                ImageData = Utils.ImgToBase64String(filePath)
            };
            // Nothing is posted when the downloaded file could not be turned into Base64.
            if (data.ImageData == null)
            {
                return false;
            }
            // The timer starts after the download, so the shown time covers only the API request.
            DateTime start = DateTime.Now;
            string resultText = await mainWindow.postData(api, data);
            DateTime end = DateTime.Now;
            // Success is judged from mainWindow.result; resultText is only displayed.
            if (mainWindow.result != null)
            {
                mainWindow.result.NativeId = filePath;
                mainWindow.result.TransforCarId();//改变车牌识别
                if (!mainWindow.hasDetectedDic.ContainsKey(mainWindow.result.NativeId))
                {
                    try
                    {
                        // The JSON round trip stores a separate copy, and the first result for a
                        // local path is kept.
                        mainWindow.hasDetectedDic.Add(mainWindow.result.NativeId, JsonConvert.DeserializeObject<Result>(mainWindow.result.ToJson()));
                    }
                    catch
                    {

                    }
                }

                // Display work is queued on the dispatcher thread and awaited, so the crops below
                // are cut after it finishes.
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
                        // The payload is blanked after posting, so the text box shows the request
                        // without the image bytes.
                        data.ImageData = "...";
                        mainWindow.postDataTextBox.Text = data.ToJson();
                        mainWindow.resultDataTextBox.Text = resultText;
                        mainWindow.ClearDrawingData();
                        mainWindow.CostTime = "耗时：" + (end - start).TotalMilliseconds.ToString() + "毫秒";
                        Utils.DrawCutBoard(mainWindow.result, mainWindow);
                        if (!mainWindow.hasSelectDic.ContainsKey(filePath))
                        {
                            mainWindow.selecteModels[index].IsSelected = true;
                            mainWindow.hasSelectDic.Add(filePath, true);
                        }
                        // Each statistics controller gets the same local path and the same result.
                        mainWindow.colorStatisticController.IAddResult(filePath, mainWindow.result);
                        mainWindow.carTypeStatisticController.IAddResult(filePath, mainWindow.result);
                        mainWindow.carIndentifyStatisticController.IAddResult(filePath, mainWindow.result);
                        mainWindow.carIdentifyRateStatisticController.IAddResult(filePath, mainWindow.result);
                    }));
             
                //裁剪图片
                Utils.CutAllCarsImage(filePath, mainWindow.result);
                // Crops are cut from the cached local file, not from the URL.
                Utils.CutAllSymbolsImage(filePath, mainWindow.result);
                return true;
            }
            return false;
           
        }
        /// <summary>
        /// 返回转换的地址
        /// </summary>
        /// <param name="originPath"></param>
        /// <returns></returns>
        public async Task<string> GetTransformPath(string originPath)
        {
            // Matching is a plain substring test, so "ftp:" anywhere in the path counts, and it is
            // checked before "http:" and "https:".
            if (originPath.IndexOf("ftp:") >= 0)
            {
                string ftpUserName = string.Empty;
                string ftpToken = string.Empty;
                // The text boxes are read on the dispatcher thread, and the await makes sure both
                // values are set before the download starts.
                await mainWindow.Dispatcher.InvokeAsync(() =>
                {
                    ftpUserName =mainWindow.ftpUserNameTextBox.Text;
                    ftpToken = mainWindow.ftpTokenTextBox.Text;
                });
               return await DownLoadPictureFromFtp(ftpUserName, ftpToken, originPath);
            }
            else if (originPath.IndexOf("http:") >= 0 || originPath.IndexOf("https:") >= 0)
            {
                // Only reached when no "ftp:" was found in the path.
                return await HttpDownloadFile(originPath);
            }
            else
            {
                // A plain local path gives null, so this strategy returns false for it.
                return null;
            }
        }
        /// <summary>
        /// 从Ftp服务器中下载图片文件
        /// </summary>
        /// <param name="ftpUserName"></param>
        /// <param name="ftpToken"></param>
        /// <param name="ftpFilePath"></param>
        /// <returns></returns>
        public async Task<string> DownLoadPictureFromFtp(string ftpUserName, string ftpToken, string ftpFilePath)
        {
            // Task.Run keeps the synchronous FtpWebRequest calls off the caller's thread.
            return await Task.Run(() =>
            {
                Stream stream = null;
                FileStream outputStream = null;
                string filePath = null;
                try
                {
                    // The host and remote path are kept, so files of the same name in different
                    // folders get cache entries of their own.
                    filePath = saveDir + "/" + new Uri(ftpFilePath).Host + new Uri(ftpFilePath).LocalPath;
                    // An existing file is reused without checking whether it is current; a failed
                    // download leaves none behind.
                    if (System.IO.File.Exists(filePath)) //如果文件已经下载过则直接返回
                    {
                        // Returning early skips the network, so the same URL is fetched only once
                        // while its cached file remains.
                        return filePath;
                    }
                    // CreateDirectory makes every missing level, such as saveDir and the host
                    // folder, so the FileStream below can be opened.
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(filePath)))
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
                    }

                    // From here on any exception, such as a refused login or a missing remote
                    // file, ends in the catch block with a null result.
                    FtpWebRequest requestObj = WebRequest.Create(new Uri(ftpFilePath)) as FtpWebRequest;
                    requestObj.Credentials = new System.Net.NetworkCredential(ftpUserName, ftpToken);
                    // KeepAlive false closes the control connection once this request finishes.
                    requestObj.KeepAlive = false;
                    requestObj.Method = WebRequestMethods.Ftp.DownloadFile;
                    System.Net.FtpWebResponse responseObj = (FtpWebResponse)requestObj.GetResponse();
                    stream = responseObj.GetResponseStream();
                    // Copies in 2048-byte chunks until Read returns 0; a 5000-byte file is read as
                    // 2048, 2048, 904 and then 0.
                    int bufferLength = 2048;
                    int readCount;
                    byte[] buffer = new byte[bufferLength];
                    readCount = stream.Read(buffer, 0, bufferLength);
                    // The local file is created only after the first read succeeds, so a failure
                    // while connecting leaves no file to delete.
                    outputStream = new FileStream(filePath, FileMode.Create);
                    while (readCount > 0)
                    {
                        outputStream.Write(buffer, 0, readCount);
                        readCount = stream.Read(buffer, 0, bufferLength);

                    }
                    #region 资源释放操作
                    // Closing before returning flushes and releases the file, so the caller can
                    // read it straight away.
                    stream.Close();
                    outputStream.Close();
                    responseObj.Close();
                    #endregion
                    return filePath;
                }
                catch (Exception)
                {
                    // Any failure here ends in a null return and deletes the partly written file;
                    // the finally block closes the same objects again.
                    if (stream != null)
                    {

                        stream.Close();

                    }
                    if (outputStream != null)
                    {

                        outputStream.Close();
                        // Deleting only when outputStream was opened means there is a file to
                        // remove.
                        System.IO.File.Delete(filePath);

                    }
                }
                finally
                {
                    if (stream != null)
                    {

                        stream.Close();

                    }
                    if (outputStream != null)
                    {

                        outputStream.Close();

                    }
                }
                // Reached only after the catch block ran.
                return null;
            });
        }
        /// <summary>
        /// 下载http图片
        /// </summary>
        /// <param name="httpFilePath"></param>
        /// <returns></returns>
        public async Task<string> HttpDownloadFile(string httpFilePath)
        {
            // Task.Run keeps the synchronous HttpWebRequest calls off the caller's thread.
            return await Task.Run(() =>
            {
                System.IO.Stream responseStream = null;
                System.IO.Stream stream = null;
                string filePath = null;
                try
                {
                    // The cache name is the host and the URL's path, so different URLs ending in
                    // the same name get files of their own.
                    filePath = saveDir + "/" + new Uri(httpFilePath).Host + new Uri(httpFilePath).LocalPath;
                    // An existing file is returned without a request, whatever the server now
                    // holds.
                    if (System.IO.File.Exists(filePath))
                    {
                        return filePath;
                    }
                    if (!System.IO.Directory.Exists(System.IO.Path.GetDirectoryName(filePath)))
                    {
                        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(filePath));
                    }
                    // 向服务器请求，获得服务器的回应数据流
                    HttpWebRequest request = WebRequest.Create(httpFilePath) as HttpWebRequest;
                    // An error status such as 404 makes GetResponse throw a WebException, so it
                    // ends in the catch block and returns null.
                    HttpWebResponse response = request.GetResponse() as HttpWebResponse;
                    responseStream = response.GetResponseStream();
                    // 创建本地文件写入流
                    stream = new FileStream(filePath, FileMode.Create);

                    // Copies in 1024-byte chunks until Read returns 0; a 2500-byte body is read as
                    // 1024, 1024, 452 and then 0.
                    byte[] bArr = new byte[1024];
                    int size = responseStream.Read(bArr, 0, bArr.Length);
                    while (size > 0)
                    {
                        stream.Write(bArr, 0, size);
                        size = responseStream.Read(bArr, 0, bArr.Length);
                    }

                    // Closing the file before returning flushes it, so the caller reads the
                    // complete image.
                    stream.Close();
                    responseStream.Close();
                    return filePath;
                }
                catch
                {
                    // On failure the partly written file is deleted, so the cache check above
                    // never returns it.
                    if (stream != null)
                    {

                        stream.Close();
                        System.IO.File.Delete(filePath);

                    }
                    if (responseStream != null)
                    {

                        responseStream.Close();

                    }
                }
                finally
                {
                    if (stream != null)
                    {

                        stream.Close();

                    }
                    if (responseStream != null)
                    {

                        responseStream.Close();

                    }
                }
                // Reached only when the catch block ran, so a null return from this method always
                // means the download failed.
                return null;
            });
        }

    }
}
