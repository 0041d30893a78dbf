// Stand-in for the SuperMap.RealEstate framework (not its code): the web controls, identity and
// cache types that GARNETO.Common uses, with only the members it calls.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace SuperMap.RealEstate.Web.UI.WebControls
{
    public class ListItemEx
    {
        public ListItemEx()
        {
            Enabled = true;
        }

        public string Value { get; set; }
        public string Text { get; set; }
        public int Level { get; set; }
        public bool Enabled { get; set; }
    }

    public class GridViewEx : GridView
    {
    }

    public class SelectMethodParametersArgs
    {
        public string WhereSqlString { get; set; }
        public Dictionary<string, object> Parameters { get; set; }
    }
}

namespace SuperMap.RealEstate.Identity
{
    public class PassportInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
    }
}

namespace SuperMap.RealEstate.Web
{
    /// <summary>
    /// 进程内缓存
    /// </summary>
    public static class ServiceCacheHelper<T>
    {
        private static readonly ConcurrentDictionary<string, T> _Cache = new ConcurrentDictionary<string, T>();

        public static bool Read(string key, out T value)
        {
            return _Cache.TryGetValue(key, out value);
        }

        public static void Insert(string key, T value)
        {
            _Cache[key] = value;
        }
    }

    public class CarcheDictionaryEx
    {
        public Dictionary<string, string> Dictionary { get; set; }
    }
}
