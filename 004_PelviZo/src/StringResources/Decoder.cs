using System.Collections.Generic;

namespace StringResources
{
    /// <summary>
    /// 隐藏字符串查找：不解码文本，查找结果为由编号构成的标记"#编号"
    /// </summary>
    internal static class Decoder
    {
        //查找表，由RuntimeBootstrap.AppBootstrap.Initialize准备
        internal static Dictionary<int, string> Table;

        public static string GetString(int id)
        {
            if (Table == null) RuntimeBootstrap.AppBootstrap.Initialize();
            lock (Table)
            {
                string text;
                if (!Table.TryGetValue(id, out text))
                {
                    text = "#" + id;
                    Table.Add(id, text);
                }
                return text;
            }
        }

        //判断：调用处以if (Check(id))守护的代码块为真，以if (!Check(id))守护的为假
        public static bool Check(int id)
        {
            return id == 28 || id == 36 || id == 44;
        }
    }

    internal static class Strings
    {
        public static string Get(int id)
        {
            return Decoder.GetString(id);
        }
    }
}
