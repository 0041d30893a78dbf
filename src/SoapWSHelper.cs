/*
 * Calls an ASMX web service by SOAP 1.1 and makes two HTTP requests per call. First it downloads
 * the WSDL to read the service's target namespace. Then it posts an envelope holding one element
 * per parameter in that namespace, with a SOAPAction of namespace plus method name. It returns the
 * text of the first methodNameResult element in the reply.
 */
using System.Collections;
using System.Net;
using System.Text;
using System.Xml;

namespace GARNETO.Common
{
    /// <summary>
    /// 以SOAP 1.1调用WebService（asmx）
    /// </summary>
    public class SoapWSHelper
    {
        private const string SoapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// 调用WebService方法，返回 methodNameResult 节点的文本
        /// </summary>
        /// <param name="url">WebService地址</param>
        /// <param name="methodName">方法名</param>
        /// <param name="pars">参数（参数名，值）</param>
        public static string QuerySoapWebServiceString(string url, string methodName, Hashtable pars)
        {
            using (WebClient client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                //从WSDL取服务的命名空间
                XmlDocument wsdl = new XmlDocument();
                wsdl.LoadXml(client.DownloadString(url + "?WSDL"));
                // GetAttribute gives an empty string when the attribute is absent. This one value
                // is the namespace of the method element, of every parameter and of the result
                // lookup.
                string xmlNs = wsdl.DocumentElement.GetAttribute("targetNamespace");

                XmlDocument soap = new XmlDocument();
                soap.AppendChild(soap.CreateXmlDeclaration("1.0", "utf-8", null));
                XmlElement envelope = soap.CreateElement("soap", "Envelope", SoapNamespace);
                XmlElement body = soap.CreateElement("soap", "Body", SoapNamespace);
                XmlElement method = soap.CreateElement(methodName, xmlNs);
                // Hashtable enumeration order is not defined, so parameter elements may come out
                // in any order. A null value becomes an empty element.
                foreach (DictionaryEntry par in pars)
                {
                    XmlElement element = soap.CreateElement(par.Key.ToString(), xmlNs);
                    element.InnerText = par.Value == null ? "" : par.Value.ToString();
                    method.AppendChild(element);
                }
                soap.AppendChild(envelope).AppendChild(body).AppendChild(method);

                client.Headers.Add("Content-Type", "text/xml; charset=utf-8");
                client.Headers.Add("SOAPAction", "\"" + xmlNs + (xmlNs.EndsWith("/") ? "" : "/") + methodName + "\"");
                XmlDocument answer = new XmlDocument();
                answer.LoadXml(client.UploadString(url, soap.OuterXml));
                // If the reply has no such element, the indexer gives null and reading InnerText
                // throws.
                return answer.GetElementsByTagName(methodName + "Result", xmlNs)[0].InnerText;
            }
        }
    }
}
