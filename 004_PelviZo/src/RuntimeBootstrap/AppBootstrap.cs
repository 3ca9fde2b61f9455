using System.Collections.Generic;

namespace RuntimeBootstrap
{
    internal static class AppBootstrap
    {
        //准备字符串查找表
        public static void Initialize()
        {
            if (StringResources.Decoder.Table == null)
                StringResources.Decoder.Table = new Dictionary<int, string>();
        }
    }
}
