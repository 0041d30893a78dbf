/*
 * Appends timestamped log entries to text files. The shorter WriteLog overloads pass empty strings
 * down to the four-argument version. That version picks a date-named file and a log folder under
 * the application base directory when none are given, builds the entry and appends it. When
 * writing fails, it logs the failure once to a fixed fallback folder and then returns without
 * throwing.
 */
using System;
using System.IO;

namespace GARNETO.Common
{
    /// <summary>
    /// 日志工具类
    /// </summary>
    public class LogUtil
    {
        /// <summary>
        /// 时间默认命名，默认文件夹。
        /// </summary>
        /// <param name="ex">异常信息</param>
        public static void WriteLog(Exception ex)
        {
            //错误信息写到文件
            WriteLog(ex, "");
        }
        /// <summary>
        /// 时间默认命名，默认文件夹。
        /// </summary>
        /// <param name="msg"></param>
        public static void WriteLog(string msg)
        {
            //错误信息写到文件
            WriteLog(null, msg);
        }
        /// <summary>
        /// 时间默认命名，默认文件夹。
        /// </summary>
        /// <param name="ex"></param>
        /// <param name="otherMsg"></param>
        public static void WriteLog(Exception ex, string otherMsg)
        {
            //错误信息写到文件
            WriteLog(ex, otherMsg, "");
        }


        /// <summary>
        /// 默认文件夹
        /// </summary>
        /// <param name="ex">异常信息</param>
        /// <param name="otherMsg">其他日志内容信息</param>
        /// <param name="FileName">写入的日志名称 </param>
        public static void WriteLog(Exception ex, string otherMsg, string FileName)
        {
            WriteLog(ex, otherMsg, FileName, "");

        }
        /// <summary>
        /// 写入日志
        /// </summary>
        /// <param name="ex">异常类</param>
        /// <param name="otherMsg">其他日志内容信息</param>
        /// <param name="FileName">日志文件名</param>
        /// <param name="DirectoryName">写入的日志目录</param>
        public static void WriteLog(Exception ex, string otherMsg, string FileName, string DirectoryName)
        {
            string message = "";
            try
            {
                //设置文件名
                if (string.IsNullOrEmpty(FileName))
                {
                    // An empty name becomes the current date in yyyyMMdd form, giving one file per
                    // day. A name made only of spaces is kept as it is, unlike the whitespace
                    // check used for the directory below.
                    FileName = (DateTime.Now).ToString("yyyyMMdd");
                }
                //设置日志目录
                if (string.IsNullOrWhiteSpace(DirectoryName))
                {
                    // BaseDirectory normally ends with a separator, so this yields a log folder
                    // beside the application.
                    DirectoryName = AppDomain.CurrentDomain.BaseDirectory + "log";
                }
                // The entry holds the timestamp in the current culture's format, then the
                // exception's message, stack trace and source, then otherMsg appended with no
                // separator.
                message += string.Format("{0}", DateTime.Now.ToString());
                if (ex != null)
                {
                    message += string.Format(
                        "\r\n                            Message:{0}\r\n                            StackTrace:\r\n                            {1}\r\n                            Source:{2}\r\n                            ", ex.Message, ex.StackTrace, ex.Source);
                }
                if (!string.IsNullOrWhiteSpace(otherMsg))
                {
                    message += string.Format("{0}", otherMsg);
                }
                //创建日志文件
                if (!System.IO.Directory.Exists(DirectoryName))
                {
                    System.IO.Directory.CreateDirectory(DirectoryName);
                }
                //写数据信息
                using (StreamWriter sw = new StreamWriter(DirectoryName + @"\" + FileName + ".txt", true))
                {
                    // The writer opens the file in append mode, so entries accumulate and each one
                    // ends with a line break.
                    sw.WriteLine(message);
                }
            }
            catch (Exception ep)
            {
                // The fallback folder is tried once; when it fails too, the message is dropped.
                if (DirectoryName != @"D:\RebuildLog")
                {
                    // The fallback entry records the logging failure ep, not the original ex or
                    // otherMsg; the directory comparison above stops the recursion.
                    WriteLog(ep, "", "", @"D:\RebuildLog");
                }
            }
        }
    }
}
