namespace GARNETO.Common
{
    class CommonObject
    {
    }
    /// <summary>
    /// Coordinates are text, as in the map markers, so they must be parsed before any numeric use.
    /// </summary>
    public class ServerPartObject { 
        public string text { get; set; }
        public string pointX { get; set; }
        public string pointY { get; set; }
        public string code { get; set; }
    }
    /// <summary>
    /// Count, price and amount are kept as text, so arithmetic needs parsing first, and sorting as
    /// strings puts "10" before "9".
    /// </summary>
    public class SellDataObject
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 点位名称
        /// </summary>
        public string ServerpartName { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public string commoditycount { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        public string price { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public string totalprice { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public string selltime { get; set; }
    }
    public class ImageObject {
        public string path { get; set; }
        public string code { get; set; }
    }
    public class TreeItem
    {
        public string name { get; set; }
        /// <summary>
        /// The only non-string field here, so it stays false unless set.
        /// </summary>
        public bool open { get; set; }
        public string id { get; set; }
        public string pid { get; set; }
        public string icon { get; set; }
        public string url { get; set; }
        public string tag { get; set; }
        public string itemType { get; set; }
    }
    /// <summary>
    /// Counts, amounts and the connect date are all strings. Their format is whatever the code
    /// filling them writes, so parse them before comparing or summing.
    /// </summary>
    public class CheckInfoObject {
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string SHOPNAME { get; set; }
        /// <summary>
        /// 连接状态
        /// </summary>
        public string CONNECT_STATE { get; set; }
        /// <summary>
        /// 连接时间
        /// </summary>
        public string CONNECT_DATE { get; set; }
        /// <summary>
        /// 当前商品数
        /// </summary>
        public string CURRCOMMCOUNT { get; set; }
        /// <summary>
        /// 当前金额
        /// </summary>
        public string CURRAMOUNT { get; set; }
        /// <summary>
        /// CURRSELLCOUNT
        /// </summary>
        public string CURRSELLCOUNT { get; set; }
        /// <summary>
        /// 均价
        /// </summary>
        public string AVERAGE_PRICE { get; set; }
        /// <summary>
        /// 人数
        /// </summary>
        public string CURRPRESON { get; set; }
        /// <summary>
        /// 机器名称
        /// </summary>
        public string MACHINENAME { get; set; }
        /// <summary>
        /// IP
        /// </summary>
        public string CONNECT_IP { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string CONTENT { get; set; }
        /// <summary>
        /// 版本编号
        /// </summary>
        public string VERSION_NUMBER { get; set; }
    }
    /// <summary>
    /// 推送参数信息
    /// </summary>
    public class WechatInfoObject
    {
        public string WECHAT_OPENID { get; set; }
        public string RTWECHATPUSH_ID { get; set; }
        /// <summary>
        /// 车位号
        /// </summary>
        public string LINE_NUMBER { get; set; }
         
    }
}
