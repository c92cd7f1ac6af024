/*
 * Turns XML text into a T with XmlSerializer. MoveToContent skips the declaration, so the root's
 * own name is passed as the expected root and any root name is accepted. Null or empty text gives
 * default(T).
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// XML 配置反序列化（XmlSerializer）。根元素名不限（配置文件用 &lt;root ver="N"&gt; 以便版本检查），
/// 子元素对应 T 的公共字段。空文本返回 default。
/// </summary>
public static class XMlDesSer
{
    public static T XmlDeserialize<T>(string xml)
    {
        if (string.IsNullOrEmpty(xml))
        {
            return default(T);
        }
        using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
        {
            reader.MoveToContent();
            return (T)new XmlSerializer(typeof(T), new XmlRootAttribute(reader.LocalName)).Deserialize(reader);
        }
    }
}
