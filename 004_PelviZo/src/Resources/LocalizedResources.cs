using System.Drawing;
using System.Resources;

namespace Resources
{
    /// <summary>
    /// 窗口用的图片资源
    /// </summary>
    internal static class LocalizedResources
    {
        static readonly ResourceManager resourceManager =
            new ResourceManager("Resources.LocalizedResources", typeof(LocalizedResources).Assembly);

        //登录设置窗口左侧的图片
        public static Bitmap GetBitmap()
        {
            return (Bitmap)resourceManager.GetObject("logImage");
        }
    }
}
