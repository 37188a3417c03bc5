// Stand-in for the vehicle-recognition service that GarlaVo posts its pictures to (see README).
// It reads no models, plates or markings: each picture gets one vehicle covering all of it, coloured
// by the basic colour nearest to the picture's mean colour, with model and plate "UNKNOWN".
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using GarlaVo.Model;
using Color = GarlaVo.Model.Color;

namespace RecognitionService
{
    public class Service
    {
        /// <summary>
        /// The basic colours a vehicle may be given, by name.
        /// </summary>
        static Dictionary<string, int[]> basicColors = new Dictionary<string, int[]>
        {
            { "黑色", new[] { 0, 0, 0 } },
            { "白色", new[] { 255, 255, 255 } },
            { "灰色", new[] { 128, 128, 128 } },
            { "红色", new[] { 200, 0, 0 } },
            { "黄色", new[] { 230, 200, 0 } },
            { "绿色", new[] { 0, 150, 0 } },
            { "蓝色", new[] { 0, 0, 200 } }
        };

        /// <summary>
        /// Usage: RecognitionService.exe http://127.0.0.1:8080/
        /// </summary>
        public static void Main(string[] args)
        {
            Start(args[0]);
            Console.WriteLine("识别服务替身已启动：" + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Listens on the address and answers each request as it comes, until the listener is
        /// closed.
        /// </summary>
        public static HttpListener Start(string address)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(address);
            listener.Start();
            listener.BeginGetContext(OnRequest, listener);
            return listener;
        }

        static void OnRequest(IAsyncResult asyncResult)
        {
            HttpListener listener = (HttpListener)asyncResult.AsyncState;
            HttpListenerContext context;
            try
            {
                context = listener.EndGetContext(asyncResult);
            }
            catch (Exception)
            {
                // The listener was closed.
                return;
            }
            listener.BeginGetContext(OnRequest, listener);
            Answer(context);
        }

        /// <summary>
        /// Answers a Data JSON with the Result for its picture; a body with no decodable picture
        /// gets 400.
        /// </summary>
        static void Answer(HttpListenerContext context)
        {
            string answer;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Data data = BaseModel.ToSerializableClass<Data>(body);
                using (Bitmap picture = new Bitmap(new MemoryStream(Convert.FromBase64String(data.ImageData))))
                {
                    answer = Recognise(picture).ToJson();
                }
            }
            catch (Exception)
            {
                context.Response.StatusCode = 400;
                answer = "没有可识别的图片";
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static Result Recognise(Bitmap picture)
        {
            return new Result
            {
                ImageWidth = picture.Width,
                ImageHeight = picture.Height,
                RecVehicles = new List<RecVehicle>
                {
                    new RecVehicle
                    {
                        RecModel = new RecModel { ModelName = "UNKNOWN" },
                        Cutboard = new Cutboard { PosX = 0, PosY = 0, Width = picture.Width, Height = picture.Height },
                        Color = new Color { ColorName = NearestColorName(picture) },
                        LicensePlate = new LicensePlate { PlateNum = "UNKNOWN" }
                    }
                }
            };
        }

        /// <summary>
        /// The basic colour nearest, by squared RGB distance, to the picture's mean colour.
        /// </summary>
        static string NearestColorName(Bitmap picture)
        {
            BitmapData bitmapData = picture.LockBits(new Rectangle(0, 0, picture.Width, picture.Height), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);
            byte[] bytes = new byte[bitmapData.Stride * picture.Height];
            Marshal.Copy(bitmapData.Scan0, bytes, 0, bytes.Length);
            picture.UnlockBits(bitmapData);

            // 24bpp rows hold blue, green, red per pixel.
            long[] sums = new long[3];
            for (int y = 0; y < picture.Height; y++)
            {
                for (int x = 0; x < picture.Width; x++)
                {
                    for (int c = 0; c < 3; c++)
                    {
                        sums[c] += bytes[y * bitmapData.Stride + x * 3 + c];
                    }
                }
            }
            long count = (long)picture.Width * picture.Height;
            long blue = sums[0] / count, green = sums[1] / count, red = sums[2] / count;

            string nearest = null;
            long nearestDistance = long.MaxValue;
            foreach (var basicColor in basicColors)
            {
                long distance = (red - basicColor.Value[0]) * (red - basicColor.Value[0])
                    + (green - basicColor.Value[1]) * (green - basicColor.Value[1])
                    + (blue - basicColor.Value[2]) * (blue - basicColor.Value[2]);
                if (distance < nearestDistance)
                {
                    nearest = basicColor.Key;
                    nearestDistance = distance;
                }
            }
            return nearest;
        }
    }
}
