/*
 * Draws recognition results onto MainWindow's canvas and crops the recognized vehicles and symbols
 * out of the source image into JPEG files. DrawCutBoard is the drawing entry point: it scales each
 * vehicle's box from image pixels to canvas size, then calls DrawCar, DrawCarInfo and DrawSymbols,
 * which add controls to the canvas. The cropping methods read the picture with System.Drawing,
 * copy each box 1:1 into a new bitmap, and save it under folders below a relative "Results"
 * directory. The rest are standalone helpers for text files, Base64 images, GDI-to-WPF bitmap
 * conversion, FTP and HTTP directory listings, and export of a DataTable through Excel COM.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Net.Cache;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using GarlaVo.Model;
using GarlaVo.View;
using Application = System.Windows.Application;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Image = System.Drawing.Image;

namespace GarlaVo.Controller
{
    public static class Utils
    {
        /// <summary>
        /// Border brush for each symbol type, read by DrawSymbol with the indexer. Every symbol
        /// type that can be drawn needs an entry before drawing, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<string, Brush> SymbolsColorDic = new Dictionary<string, Brush>();
        /// <summary>
        /// Base text size in canvas units. DrawCutBoard places the vehicle label fontSize * 2.5
        /// above the box, so 12 gives 30 units, room for the label's two lines.
        /// </summary>
        public static double fontSize = 12;

        /// <summary>
        /// 在画布上标记识别的车辆
        /// </summary>
        public static void DrawCutBoard(Result result, MainWindow mainWindow)
        {
            // Nothing is drawn when there is no result or no vehicle list; controls already on the
            // canvas are left alone.
            if (result != null && result.RecVehicles != null)
            {
                // Scale factors map image pixels to canvas units. Example: a 1920-pixel-wide image
                // on a 960-wide canvas gives xRate 0.5, so a box at PosX 400 is drawn at 200.
                Double xRate = mainWindow.canvas.ActualWidth / result.ImageWidth;
                Double yRate = mainWindow.canvas.ActualHeight / result.ImageHeight;
                // Any exception, such as a missing symbol colour, ends the loop at that vehicle
                // without a message. Controls already added for earlier vehicles stay on the
                // canvas.
                try
                {
                    foreach (var recVehicle in result.RecVehicles)
                    {
                        // A null ModelName falls back to "MainBrand-SubBrand-ModelYear", the same
                        // rule CutAllCarsImage uses for folder and file names.
                        var modelName = recVehicle.RecModel.ModelName == null ? recVehicle.RecModel.MainBrand + "-" +
                            recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear : recVehicle.RecModel.ModelName;
                        // Box, label and symbols are added in that order for each vehicle, so
                        // later children sit above earlier ones on the canvas.
                        DrawCar(mainWindow,
                            recVehicle.Cutboard.PosX * xRate,
                            recVehicle.Cutboard.PosY * yRate,
                            recVehicle.Cutboard.Width * xRate,
                            recVehicle.Cutboard.Height * yRate,
                            recVehicle);
                        //文字
                        DrawCarInfo(mainWindow.canvas,
                            recVehicle.Cutboard.PosX * xRate, recVehicle.Cutboard.PosY * yRate - fontSize * 2.5,
                            recVehicle.RecModel.Type + "," + modelName + "," + recVehicle.Color.ColorName + ",\n"
                            + (recVehicle.LicensePlate == null || recVehicle.LicensePlate.PlateNum == App.UnKnownKey ? "" : recVehicle.LicensePlate.PlateNum));
                        //标记物
                        DrawSymbols(recVehicle, mainWindow, xRate, yRate);
                    }
                }
                catch { }
            }

        }
        /// <summary>
        /// 标记识别的标记物
        /// </summary>
        public static void DrawSymbols(RecVehicle recVehicle, MainWindow mainWindow, Double xRate, Double yRate)
        {
            // A vehicle without symbols draws nothing. Symbol boxes are scaled with the same rates
            // as the vehicle box because they are given in the same image pixels.
            if (recVehicle.Symbols == null || recVehicle.Symbols.Values == null)
                return;
            foreach (var typeSymbol in recVehicle.Symbols.Values)
            {
                foreach (var symbol in typeSymbol)
                {
                    DrawSymbol(mainWindow.canvas,
                     mainWindow.GetPicPath(),
                     symbol.Cutboard.PosX * xRate,
                     symbol.Cutboard.PosY * yRate,
                     symbol.Cutboard.Width * xRate,
                     symbol.Cutboard.Height * yRate,
                     recVehicle, symbol);
                }
            }
        }
        /// <summary>
        /// 标记对象
        /// </summary>
        private static void DrawCar(MainWindow mainWindow, Double rectangleStartX, Double rectangleStartY,
            Double rectangleWidth, Double rectangleHeight, RecVehicle recVehicle)
        {
            // The control gets the vehicle and the picture path. Its mark and detail events are
            // routed to MainWindow handlers, so user actions on a box are handled by the window.
            MarkControl markControl = new MarkControl(recVehicle, mainWindow.GetPicPath());
            markControl.Width = rectangleWidth;
            markControl.Height = rectangleHeight;
            markControl.SetValue(Canvas.LeftProperty, rectangleStartX);
            markControl.SetValue(Canvas.TopProperty, rectangleStartY);
            markControl.MarkEvent += new MarkControl.MarkEventHandler(mainWindow.markControl_MarkEvent);
            markControl.DetailEvent += new MarkControl.DetailEventHandler(mainWindow.markControl_DetailEvent);
            string error = "";
            // Error flags are looked up on MainWindow by the vehicle's NativeId, so a box redrawn
            // for the same vehicle shows the same marks.
            if (mainWindow.IsMarkCarRecogizedTypeErr(recVehicle.NativeId))
            {
                error += "车款识别错误 ";
            }
            if (mainWindow.IsMarkColorErr(recVehicle.NativeId))
            {
                error += " 颜色识别错误";
            }
            // SetError is called only when at least one of the two flags is set.
            if (!string.IsNullOrEmpty(error))
                markControl.SetError(error);
            mainWindow.canvas.Children.Add(markControl);
        }

        /// <summary>
        /// Plain yellow text at the given canvas position, with no size or wrapping limits.
        /// </summary>
        private static void DrawCarInfo(Canvas canvas, Double rectangleStartX, Double rectangleStartY, string text)
        {
            TextBlock textBlock = new TextBlock();
            textBlock.Text = text;
            textBlock.SetValue(Canvas.LeftProperty, rectangleStartX);
            textBlock.SetValue(Canvas.TopProperty, rectangleStartY);
            textBlock.Foreground = Brushes.Yellow;
            canvas.Children.Add(textBlock);
        }

        public static void DrawSymbol(Canvas canvas, string picPath, Double rectangleStartX, Double rectangleStartY,
            Double rectangleWidth, Double rectangleHeight, RecVehicle recVehicle,Symbol symbol)
        {
            // The border colour comes from SymbolsColorDic by symbol type. Symbols of the same
            // type share a colour.
            SymbolMarkControl symbolMarkControl = new SymbolMarkControl(recVehicle,symbol, picPath, SymbolsColorDic[symbol.Type]);
            symbolMarkControl.Width = rectangleWidth;
            symbolMarkControl.Height = rectangleHeight;
            symbolMarkControl.SetValue(Canvas.LeftProperty, rectangleStartX);
            symbolMarkControl.SetValue(Canvas.TopProperty, rectangleStartY);
            canvas.Children.Add(symbolMarkControl);
        }

        /// <summary>
        /// 切所有车
        /// </summary>
        public static void CutAllCarsImage(string filePath, Result result)
        {
            // The file is opened once for all crops and disposed at the end, even after a
            // swallowed exception.
            var mainImage = Image.FromFile(filePath); //加载背景图片
            int i = 0;
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            if (result != null && result.RecVehicles != null)
            {
                try
                {                
                    // Each box is cast from double to int, which truncates, then copied 1:1 into a
                    // 24-bit bitmap of the same size. The destination rectangle starts at 0,0.
                    foreach (var recVehicle in result.RecVehicles)
                    {
                        string modelName = recVehicle.RecModel.ModelName == null ? recVehicle.RecModel.MainBrand + "-" +
                           recVehicle.RecModel.SubBrand + "-" + recVehicle.RecModel.ModelYear : recVehicle.RecModel.ModelName;
                        //定义要截的图的区域
                        Rectangle locationRectangle = new Rectangle(0, 0, (int)recVehicle.Cutboard.Width, (int)recVehicle.Cutboard.Height);
                        //定义截图图片对象
                        Bitmap bitMap = new Bitmap(locationRectangle.Width, locationRectangle.Height,
                           System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        //截取区域
                        Graphics g = Graphics.FromImage(bitMap);
                        g.DrawImage(mainImage, locationRectangle,
                            new Rectangle((int)recVehicle.Cutboard.PosX, (int)recVehicle.Cutboard.PosY,
                            (int)recVehicle.Cutboard.Width, (int)recVehicle.Cutboard.Height), GraphicsUnit.Pixel);

                        g.Save();
                        // Paths are relative to the current working directory. Each crop is saved
                        // twice, once grouped by model and once by colour.
                        string modelPath = "Results/" + "车款/" + modelName;
                        string colorPath = "Results/" + "颜色/" + recVehicle.Color.ColorName;
                        if (!Directory.Exists(modelPath))
                        {
                            //建立目录的一个新实例。
                            Directory.CreateDirectory(modelPath);
                        }
                        if (!Directory.Exists(colorPath))
                        {
                            //建立目录的一个新实例。
                            Directory.CreateDirectory(colorPath);
                        }
                        // Example: source "img.jpg", first vehicle, model "A", colour "red" gives
                        // "img0_A_red_.jpg". The counter i keeps names unique inside one source
                        // image.
                        bitMap.Save(modelPath + "/" + fileName + i + "_" + modelName + "_" + recVehicle.Color.ColorName + "_" + ".jpg", ImageFormat.Jpeg);
                        bitMap.Save(colorPath + "/" + fileName + i + "_" + modelName + "_" + recVehicle.Color.ColorName + "_" + ".jpg", ImageFormat.Jpeg);
                        g.Dispose();
                        bitMap.Dispose();
                        i++;
                    }
                }
                catch { }
            }
            mainImage.Dispose();
        }

        /// <summary>
        /// 切所有标记物
        /// </summary>
        public static void CutAllSymbolsImage(string filePath, Result result)
        {
            // Same cropping as CutAllCarsImage, applied to each symbol box and saved under
            // Results/标记物/<symbol type>.
            var mainImage = Image.FromFile(filePath); //加载背景图片
            int i = 0;
            var fileName = Path.GetFileNameWithoutExtension(filePath);
            if (result != null && result.RecVehicles != null)
            {
                try
                {
                    foreach (var recVehicle in result.RecVehicles)
                    {
                        // Vehicles without symbols are skipped before i is incremented, so i
                        // counts only vehicles that have symbols. If vehicle 0 has none, vehicle
                        // 1's crops use i = 0.
                        if (recVehicle.Symbols == null)
                            continue;
                        // j numbers the symbol groups of one vehicle and k numbers the symbols
                        // inside a group. A null group is skipped without advancing j.
                        int j = 0;
                        foreach (var typeSymbol in recVehicle.Symbols.Values)
                        {
                            if (typeSymbol == null)
                                continue;
                            int k = 0;
                            foreach (var symbol in typeSymbol)
                            {
                                //定义要截的图的区域
                                Rectangle locationRectangle = new Rectangle(0, 0, (int)symbol.Cutboard.Width, (int)symbol.Cutboard.Height);
                                //定义截图图片对象
                                Bitmap bitMap = new Bitmap(locationRectangle.Width, locationRectangle.Height,
                                    System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                                //截取区域
                                Graphics g = Graphics.FromImage(bitMap);
                                g.DrawImage(mainImage, locationRectangle,
                                    new Rectangle((int)symbol.Cutboard.PosX, (int)symbol.Cutboard.PosY,
                                    (int)symbol.Cutboard.Width, (int)symbol.Cutboard.Height), GraphicsUnit.Pixel);

                                g.Save();
                                string symbolPath = "Results/" + "标记物/" + symbol.Type;
                                if (!Directory.Exists(symbolPath))
                                {
                                    //建立目录的一个新实例。
                                    Directory.CreateDirectory(symbolPath);
                                }

                                // Example: "img", i 0, type "T", group 1, symbol 2 gives
                                // "img0_T_1_2.jpg".
                                bitMap.Save(symbolPath + "/" + fileName + i + "_" + symbol.Type + "_" + j + "_" + k + ".jpg", ImageFormat.Jpeg);
                                g.Dispose();
                                bitMap.Dispose();
                                k++;
                            }
                            j++;
                        }
                        i++;
                    }
                }
                catch { }
            }
            mainImage.Dispose();
        }

        /// <summary>
        /// 切图
        /// </summary>
        /// <param name="filePath">图片路径</param>
        /// <param name="locationRectangle">切图矩形</param>
        /// <param name="saveDirectory">保存文件路径</param>
        /// <param name="saveName">保存图片名称</param>
        public static void CutCarImage(string filePath, Rectangle locationRectangle, string saveDirectory, string saveName)
        {
            // The caller gives locationRectangle in source-image pixels. The source is disposed
            // right after the copy, so the file is not held while saving.
            Image mainImage = Image.FromFile(filePath); //加载背景图片
            //定义要截的图的区域
            Rectangle rectangle = new Rectangle(0, 0, locationRectangle.Width, locationRectangle.Height);
            //定义截图图片对象
            Bitmap bitMap = new Bitmap(rectangle.Width, rectangle.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            //截取区域
            Graphics g = Graphics.FromImage(bitMap);
            g.DrawImage(mainImage, rectangle, locationRectangle, GraphicsUnit.Pixel);
            g.Save();
            mainImage.Dispose();
            if (!Directory.Exists(saveDirectory))
            {
                //建立目录的一个新实例。
                Directory.CreateDirectory(saveDirectory);
            }
            // The file is always saved as JPEG with ".jpg" appended to saveName. An existing file
            // with that name is overwritten.
            bitMap.Save(saveDirectory + "/" + saveName + ".jpg", ImageFormat.Jpeg);
            g.Dispose();
            bitMap.Dispose();
        }

        /// <summary>
        /// 获取车图片
        /// </summary>
        /// <param name="filePath">图片路径</param>
        /// <param name="recVehicle">识别的车辆</param>
        public static Bitmap GetCarBitmap(string filePath, RecVehicle recVehicle)
        {
            // The returned bitmap belongs to the caller, who must dispose it. The source image and
            // Graphics are released before returning.
            Image mainImage = Image.FromFile(filePath); //加载背景图片
            Rectangle locationRectangle = new Rectangle(0, 0, (int)recVehicle.Cutboard.Width, (int)recVehicle.Cutboard.Height);
            //定义截图图片对象
            Bitmap bitMap = new Bitmap(locationRectangle.Width, locationRectangle.Height,
                System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            //截取区域
            Graphics g = Graphics.FromImage(bitMap);
            g.DrawImage(mainImage, locationRectangle,
                new Rectangle((int)recVehicle.Cutboard.PosX, (int)recVehicle.Cutboard.PosY,
                (int)recVehicle.Cutboard.Width, (int)recVehicle.Cutboard.Height), GraphicsUnit.Pixel);

            g.Save();
            g.Dispose();
            mainImage.Dispose();
            return bitMap;
        }
        /// <summary>
        /// 复制
        /// </summary>
        public static void AddErrCar(string originPath, string newPath, string originName, string newName)
        {
            // Copies only originPath to newPath. File.Copy throws if newPath already exists.
            File.Copy(originPath, newPath);
        }

        public static string Read(string path)
        {
            // OpenOrCreate makes a missing file as an empty one, so the result is "" in that case.
            // Text is decoded with Encoding.Default, the encoding Write uses.
            FileStream fileStream = new FileStream(path, FileMode.OpenOrCreate); //新建文本
            StreamReader sr = new StreamReader(fileStream, Encoding.Default);
            var text = sr.ReadToEnd();
            sr.Close();
            fileStream.Close();
            return text;
        }

        public static void Write(string text, string path)
        {
            // FileMode.Create replaces any existing content with the new text.
            FileStream fileStream = new FileStream(path, FileMode.Create); //新建文本
            StreamWriter sw = new StreamWriter(fileStream, Encoding.Default);
            sw.Write(text);
            sw.Close();
            fileStream.Close();
        }
        public static List<string> ReadByline(string path)
        {
            //文件名/路径
            string line;
            List<string> lines = new List<string>();
            //一行一行的读
            System.IO.StreamReader file = new System.IO.StreamReader(path);
            while ((line = file.ReadLine()) != null)
            {
                lines.Add(line);
            }
            file.Close();
            return lines;
        }
        /// <summary>
        /// 参数是图像的物理位置
        /// </summary>
        public static string ImgToBase64String(string Imagefilename)
        {
            try
            {
                // Re-encodes as JPEG whatever the source format, so the result is not the original
                // bytes; any failure returns null. The bitmap is disposed at once, which unlocks the
                // file.
                Bitmap bmp = new Bitmap(Imagefilename);
                MemoryStream ms = new MemoryStream();
                bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                bmp.Dispose();
                Byte[] arr = new Byte[ms.Length];
                ms.Position = 0;
                ms.Read(arr, 0, (int)ms.Length);
                ms.Close();

                return Convert.ToBase64String(arr);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static ImageSource ChangeBitmapToImageSource(Bitmap bitmap)
        {
            // GetHbitmap creates a GDI handle that is not freed by the managed Bitmap.
            // CreateBitmapSourceFromHBitmap copies the pixels, so the handle can be deleted at
            // once.
            IntPtr ptr = bitmap.GetHbitmap();
            ImageSource result = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            // DeleteObject is declared with SetLastError, so the Win32Exception carries the system
            // error code of a failed delete.
            if (!DeleteObject(ptr)) //如果没有添加DllImport指令导入DeleteObject函数，这里DeleteObject会出错
            {
                throw new Win32Exception(); //获取此操作返回结果，如果错误，提示信息
            }
            return result;
        }

        /// 如果此函数出错，则返回值为False，如果此函数成功，返回值为true
        [DllImport("gdi32.dll", SetLastError = true)]
        private static extern bool DeleteObject(IntPtr hObject);

        //从ftp服务器读取当前文件夹下文件名列表
        public static async Task<List<string>> GetFTPFileList(string srcpath, string ftpUserID, string ftpPassword)
        {
            // Work runs on the thread pool so the blocking FTP calls stay off the calling thread.
            return await Task.Run(() =>
            {
                List<string> result = new List<string>();
                FtpWebRequest reqFTP;
                WebResponse response = null;
                StreamReader ftpFileListReader = null;
                try
                {
                    reqFTP = (FtpWebRequest)WebRequest.Create(srcpath);
                    reqFTP.UseBinary = true;
                    reqFTP.KeepAlive = false;
                    reqFTP.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                    // ListDirectory asks for bare names. Each line is trimmed and blank lines are
                    // dropped.
                    reqFTP.Method = WebRequestMethods.Ftp.ListDirectory;
                    response = reqFTP.GetResponse();
                    ftpFileListReader = new StreamReader(response.GetResponseStream(), System.Text.Encoding.UTF8);
                    string str = ftpFileListReader.ReadLine();

                    while (str != null)
                    {
                        if (!string.IsNullOrEmpty(str.Trim()))
                        {
                            result.Add(str.Trim());
                        }
                        str = ftpFileListReader.ReadLine();
                    }
                    ftpFileListReader.Close();
                    response.Close();
                    return result;
                }
                catch
                {
                    if (ftpFileListReader != null)
                    {
                        ftpFileListReader.Close();
                    }
                    if (response != null)
                    {
                        response.Close();
                    }
                }
                return result;
            });
           
        }

        public static async Task<List<string>> GetHttpFileList(string url)
        {
            return await Task.Run(()=> {
                List<string> files = new List<string>();
                try
                {
                    WebRequest wReq = WebRequest.Create(url);
                    WebResponse wResp = wReq.GetResponse();

                    // Captures the text of each anchor, e.g. <a href="x.jpg">x.jpg</a> yields
                    // "x.jpg". It relies on the server's directory listing being HTML with
                    // double-quoted hrefs.
                    Regex reg = new Regex(@"<a href="".*"">(?<name>.*)</a>");

                    using (var sr = new StreamReader(wResp.GetResponseStream()))
                    {
                        var respHTML = sr.ReadToEnd();
                        var matchs = reg.Matches(respHTML);
                        // A page with no anchors, or any failure, gives an empty list rather than
                        // an exception.
                        if (matchs.Count == 0)
                        {
                            Console.WriteLine("parse failed.");
                            return files;
                        }
                        foreach (Match match in matchs)
                        {
                            if (!match.Success)
                                continue;
                            files.Add(match.Groups["name"].Value);
                            Console.WriteLine(match.Groups["name"]);
                        }
                    }
                }
                catch { }
                return files;
            });              
        }

        public static bool SaveDataTableToExcel(System.Data.DataTable excelTable, string filePath)
        {
            // Creates a COM instance from a class ID and uses it through Excel's _Application
            // interface. It is created outside the try, so a failure here reaches the caller as an
            // exception.
            Microsoft.Office.Interop.Excel._Application app =
                (Microsoft.Office.Interop.Excel._Application)Activator.CreateInstance(
                System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
            try
            {
                app.Visible = false;
                Microsoft.Office.Interop.Excel._Workbook wBook = app.Workbooks.Add(true);
                // Worksheet and cell indexes are 1-based in Excel.
                Microsoft.Office.Interop.Excel._Worksheet wSheet = wBook.Worksheets[1] as Microsoft.Office.Interop.Excel._Worksheet;

                //取得要导出的数据表的行数和列数，然后在Sheet中赋值
                if (excelTable.Rows.Count > 0)
                {
                    var RowNum = excelTable.Rows.Count;
                    Int32 ColNum = excelTable.Columns.Count;

                    for (var i = 0; i < RowNum; i++)
                    {
                        for (var j = 0; j < ColNum; j++)
                        {
                            // Data starts at row 2 because row 1 holds the headers. DataTable cell
                            // [0][0] goes to Cells[2,1]. Every value is written as text.
                            wSheet.Cells[i + 2, j + 1] = excelTable.Rows[i][j].ToString();
                        }
                    }
                }

                //表头
                Int32 colCout = excelTable.Columns.Count;
                // Headers are written even when the table has no rows, so an empty table still
                // gives a header row.
                for (var i = 0; i < colCout; i++)
                {
                    wSheet.Cells[1, 1 + i] = excelTable.Columns[i].ColumnName;
                }

                wBook.Save();
                app.Save(filePath);
                app.SaveWorkspace(filePath);
                app.Quit();
                app = null;
                return true;
            }
            catch (Exception exp)
            {
                // Errors are shown to the user and reported as false.
                System.Windows.MessageBox.Show("导出Excel出错！错误原因：" + exp.Message, "提示信息");
                return false;
            }

        }
    }
}
