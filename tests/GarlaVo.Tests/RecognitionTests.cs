/*
 * Drives one recognition end to end over loopback HTTP. A generated picture is encoded and posted
 * through Http.PostData, and the reply is deserialised into a Result. TransforCarId then gives its
 * vehicles ids, and ColorStatisticController counts them. The second test checks how PostData
 * reports a refused connection and an error status. Each listener gets a fresh port and is closed
 * in finally so it never outlives its test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GarlaVo.Controller.Statistic;
using GarlaVo.Model;
using Xunit;

namespace GarlaVo.Tests
{
    /// <summary>
    /// A recognition as GetImgeFromNative and MainWindow.postData join it, against the stand-in
    /// service in stubs/RecognitionService.
    /// </summary>
    public class RecognitionTests
    {
        static string FreeLoopbackAddress()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return "http://127.0.0.1:" + port + "/";
        }

        [Fact]
        public async Task RecognisedPictureIsCountedInTheColourPanel()
        {
            string api = FreeLoopbackAddress();
            HttpListener service = RecognitionService.Service.Start(api);
            // The random name keeps runs apart, and its base name becomes the prefix of the
            // vehicle ids checked below.
            string filePath = Path.Combine(Path.GetTempPath(), "garlavo_" + Guid.NewGuid().ToString("N") + ".png");
            try
            {
                using (Bitmap picture = new Bitmap(40, 30))
                using (Graphics graphics = Graphics.FromImage(picture))
                {
                    // A solid 40 by 30 picture gives known dimensions to compare with the width
                    // and height the service reports.
                    graphics.Clear(System.Drawing.Color.Red);
                    picture.Save(filePath, ImageFormat.Png);
                }
                // Utils.ImgToBase64String's encoding: the picture re-encoded as JPEG.
                MemoryStream jpeg = new MemoryStream();
                using (Bitmap bmp = new Bitmap(filePath))
                {
                    bmp.Save(jpeg, ImageFormat.Jpeg);
                }
                Data data = new Data { UserName = "user", Token = "token", ImageData = Convert.ToBase64String(jpeg.ToArray()) };

                // Any failure of the post comes back as an exception instead of a Result, as the
                // second test shows.
                Result result = BaseModel.ToSerializableClass<Result>(await Http.PostData(api, data.ToJson()));
                // NativeId is set before TransforCarId because the ids it builds start with the
                // file's base name, followed by the vehicle index, so the first car becomes
                // name_0.
                result.NativeId = filePath;
                result.TransforCarId();
                ColorStatisticController colorStatisticController = new ColorStatisticController();
                // With a single vehicle in the result, its colour makes up the whole panel, hence
                // one row at 100%.
                colorStatisticController.IAddResult(filePath, result);

                Assert.Equal(new[] { 40.0, 30.0 }, new[] { result.ImageWidth, result.ImageHeight });
                RecVehicle car = Assert.Single(result.RecVehicles);
                Assert.Equal(Path.GetFileNameWithoutExtension(filePath) + "_0", car.NativeId);
                var row = Assert.Single(colorStatisticController.GetBindingData());
                Assert.Equal(new[] { car.Color.ColorName, "100%" }, new[] { row.Key, row.Description });
            }
            finally
            {
                service.Close();
                File.Delete(filePath);
            }
        }

        [Fact]
        public async Task FailedPostThrowsWithItsCause()
        {
            // Nothing listens on the fresh port, so the connection is refused and the
            // WebException, with status ConnectFailure, is kept as the inner exception.
            Exception refused = await Assert.ThrowsAsync<Exception>(() => Http.PostData(FreeLoopbackAddress(), "{}"));
            Assert.Equal(WebExceptionStatus.ConnectFailure, Assert.IsType<WebException>(refused.InnerException).Status);

            string api = FreeLoopbackAddress();
            HttpListener service = RecognitionService.Service.Start(api);
            try
            {
                // The stand-in answers a body with no picture with status 400.
                Exception rejected = await Assert.ThrowsAsync<Exception>(() => Http.PostData(api, "{}"));
                // An HTTP error status shows up as ProtocolError rather than ConnectFailure, which
                // tells the two failures apart.
                Assert.Equal(WebExceptionStatus.ProtocolError, Assert.IsType<WebException>(rejected.InnerException).Status);
            }
            finally
            {
                service.Close();
            }
        }
    }
}
