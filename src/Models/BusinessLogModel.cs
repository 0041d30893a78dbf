namespace GARNETO.Common.Models
{
    /// <summary>
    /// 业务办理日志（PLATFORM_FRAMEWORK.T_BUSINESSLOG）
    /// </summary>
    public class BusinessLogModel
    {
        /// <summary>
        /// 业务类型
        /// </summary>
        public int? BUSINESSLOG_TYPE { get; set; }
        /// <summary>
        /// 业务ID
        /// </summary>
        public int? BUSINESS_ID { get; set; }
        public string TABLE_NAME { get; set; }
        public string OWNER_NAME { get; set; }
        /// <summary>
        /// 业务日志内容
        /// </summary>
        public string BUSINESSLOG_CONTENT { get; set; }
        /// <summary>
        /// 数据一致性
        /// </summary>
        public int? DATA_CONSISTENCY { get; set; }
        /// <summary>
        /// 审核状态
        /// </summary>
        public int? CHECK_STATE { get; set; }
        public string UNIQUECODE { get; set; }
        /// <summary>
        /// 服务区编码
        /// </summary>
        public string SERVERPARTCODE { get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public string SHOPCODE { get; set; }
        /// <summary>
        /// 机器编码
        /// </summary>
        public string MACHINECODE { get; set; }
        public int? BUSINESSTYPE { get; set; }
        /// <summary>
        /// 销售金额
        /// </summary>
        public decimal? SALE_AMOUNT { get; set; }
        /// <summary>
        /// 现金支付金额
        /// </summary>
        public decimal? CASHPAY_AMOUNT { get; set; }
        /// <summary>
        /// 日结金额
        /// </summary>
        public decimal? DAILY_AMOUNT { get; set; }
        /// <summary>
        /// 渠道金额
        /// </summary>
        public decimal? CHANNEL_AMOUNT { get; set; }
        /// <summary>
        /// 日结ID
        /// </summary>
        public int? ENDACCOUNT_ID { get; set; }
        /// <summary>
        /// 统计日期（yyyyMMdd）
        /// </summary>
        public long? STATISTICS_DATE { get; set; }
    }
}
