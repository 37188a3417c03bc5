using System.Threading.Tasks;
using Newtonsoft.Json;

namespace GarlaVo.Controller.GetImageStrategy
{
    /// <summary>
    /// 获取图片策略抽象类
    /// </summary>
    public abstract class AbstractGetImgeStrategy
    {
        /// <summary>
        /// Set by each subclass constructor; the strategies read the selection list, result and
        /// controls from it.
        /// </summary>
        protected MainWindow mainWindow;
        /// <summary>
        /// 请求图片数据应答、识别数据
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="token"></param>
        /// <param name="api"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public abstract Task<bool> GetImageAndPostData(string userName, string token, string api, int index);  
    }
}
