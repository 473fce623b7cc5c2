/*
 * Converts objects to and from XML with XmlSerializer, through strings, streams, files and
 * in-memory clones. A formatted writer sets indentation, line breaks and encoding for the string
 * and file serializers. The XmlDeserialize methods turn every failure into default(T), while the
 * plain Deserialize overloads let exceptions through. CompareElement copies attribute values and
 * text from an old XML tree into a new one by matching element names.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Linq;

namespace Bots.TestBench.Util
{
    public class XmlSerializeUtil
    {
        /// <summary>
        /// Convert xml string to object.
        /// </summary>
        public static object Deserialize(Type type, string xml)
        {
            using (StringReader sr = new StringReader(xml))
            {
                var xmlSerializer = new XmlSerializer(type);
                // A serializer is built on each call, so no cache is shared between calls.
                return xmlSerializer.Deserialize(sr);
            }
        }

        public static T Deserialize<T>(string xml)
        {
                return (T)Deserialize(typeof(T), xml);
        }

        public static T Deserialize<T>(Stream stream)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            return (T)xmlSerializer.Deserialize(stream);
        }

        public static object Deserialize(Type type, StreamReader reader)
        {
            XmlSerializer xmlSerializer = new XmlSerializer(type);
            return xmlSerializer.Deserialize(reader);
        }

        /// <summary>
        /// Convert object to string.
        /// </summary>
        public static string Serializer(object obj)
        {
            MemoryStream stream = new MemoryStream();
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            // The plain serializer writes UTF-8 by default; reading the stream back from the start
            // gives the XML text, declaration included.
            serializer.Serialize(stream, obj);
            stream.Position = 0;
            StreamReader streamReader = new StreamReader(stream);
            string str = streamReader.ReadToEnd();
            streamReader.Dispose();
            stream.Dispose();

            return str;
        }
        /// <summary>
        /// 手动序列化，指定编码格式
        /// </summary>
        private static void XmlSerializeInternal(Stream stream, Object o, Encoding encoding)
        {
            if (o == null) throw new ArgumentNullException("o");
            if (encoding == null) throw new ArgumentNullException("encoding");

            XmlSerializer serializer = new XmlSerializer(o.GetType());

            // Output uses four-space indentation, CRLF line breaks and the given encoding, which
            // is named in the XML declaration.
            XmlWriterSettings settings = new XmlWriterSettings();

            settings.Indent = true;
            settings.NewLineChars = "\r\n";
            settings.Encoding = encoding;
            settings.IndentChars = "    ";

            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                serializer.Serialize(writer, o);
                writer.Close();
            }
        }
        /// <summary>
        /// object类型序列化成string类型
        /// </summary>
        public static string XmlSerialize(Object o, Encoding encoding)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                XmlSerializeInternal(stream, o, encoding);
                stream.Position = 0;
                // Reading back with the same encoding used for writing keeps characters outside
                // ASCII intact.
                using (StreamReader sr = new StreamReader(stream, encoding))
                {
                    return sr.ReadToEnd();
                }
            }
        }
        /// <summary>
        /// object类型序列化到指定路径的文件
        /// </summary>
        public static void XmlSerializeToFile(Object o, string path, Encoding encoding)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");

            // FileMode.Create replaces an existing file, so the previous content is lost.
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.ReadWrite))
            {
                XmlSerializeInternal(fs, o, encoding);
            }
        }
        /// <summary>
        /// 把XML反序列化成 object
        /// </summary>
        /// <typeparam name="T">目标类型</typeparam>
        /// <param name="s">源字符串</param>
        /// <returns>反序列化类的实例</returns>
        public static T XmlDeserialize<T>(string s, Encoding encoding)
        {
            try
            {
                if (string.IsNullOrEmpty(s)) throw new ArgumentNullException("s");
                if (encoding == null) throw new ArgumentNullException("encoding");
                // The overrides object is empty, so the type's own XML attributes decide the
                // mapping.
                XmlAttributeOverrides xmlAttrbuteOver = new XmlAttributeOverrides();
                XmlSerializer mySerializer = new XmlSerializer(typeof(T), xmlAttrbuteOver);
                using (MemoryStream ms = new MemoryStream(encoding.GetBytes(s)))
                {
                    using (StreamReader sr = new StreamReader(ms, encoding))
                    {
                        return (T)mySerializer.Deserialize(sr);
                    }
                }
            }
            catch (Exception)
            {
                // Null or empty input, a null encoding and malformed XML all end here, giving null
                // for reference types and zero-like values for value types.
                return default(T);
            }
        }


        /// <summary>
        /// 把文件反序列化成 object
        /// </summary>
        /// <typeparam name="T">目标类型</typeparam>
        /// <param name="path">文件路径</param>
        /// <returns>反序列化类的实例</returns>
        public static T XmlDeserializeFromFile<T>(string path, Encoding encoding)
        {
            try
            {
                if (string.IsNullOrEmpty(path)) throw new ArgumentNullException("path");
                if (encoding == null) throw new ArgumentNullException("encoding");
                string s = File.ReadAllText(path, encoding);
                return XmlDeserialize<T>(s, encoding);
            }
            catch
            {
                // A missing or unreadable file also gives default(T), so callers cannot tell it
                // apart from bad XML.
                return default(T);
            }

        }

        /// <summary>
        /// 对象克隆
        /// </summary>
        public static T XmlClone<T>(T t)
        {
            // Cloning round-trips through an in-memory XDocument. Only members XmlSerializer
            // handles are copied; a field it skips comes back at its default.
            XDocument xdoc = new XDocument();
            XmlWriter xwriter = xdoc.CreateWriter();
            XmlSerializer s = new XmlSerializer(typeof(T));
            s.Serialize(xwriter, t);
            xwriter.Flush();
            xwriter.Close();

            return (T)s.Deserialize(xdoc.CreateReader());
        }
        /// <summary>
        /// 把两个xml文件进行对比，把旧的xml根据节点名字逐一赋值到 新的xml里面
        /// </summary>
        public static void CompareElement(XmlNode oldNode, XmlNode newNode)
        {
            // Only element children of the old node are matched. Each is paired with the first
            // child of the new node that has the same name, and nodes that exist only in the new
            // tree keep their values.
            foreach (XmlNode item in oldNode.ChildNodes)
            {
                if (item.NodeType != XmlNodeType.Element) continue;

                foreach (XmlNode newItem in newNode.ChildNodes)
                {
                    if (item.Name == newItem.Name && item.NodeType == newItem.NodeType)
                    {
                        XmlElement oldElement = (XmlElement)item;
                        XmlElement newElement = (XmlElement)newItem;

                        //框架的xml升级了 旧的节点有属性需要设置到 新的xml节点上面
                        if (oldElement.HasAttributes)
                        {
                            //获取节点的属性集合
                            foreach (XmlAttribute att in oldElement.Attributes)
                            {
                                //获取节点属性名称
                                string key = att.Name;
                                //获取节点的属性值
                                string value = att.Value;
                                newElement.SetAttribute(key, value);
                            }
                        }

                        // A single text child means a leaf value. Setting InnerText replaces
                        // everything inside the new element with that text.
                        if (item.ChildNodes.Count == 1 && item.FirstChild.NodeType == XmlNodeType.Text)
                        {
                            newElement.InnerText = oldElement.InnerText;
                            break;
                        }
                        else if (item.ChildNodes.Count > 1 && item.FirstChild.NodeType == XmlNodeType.Element
                          && item.ChildNodes.Count == newItem.ChildNodes.Count && item.ChildNodes[0].Name == item.ChildNodes[item.ChildNodes.Count - 1].Name)
                        {
                            for (int i = 0; i < item.ChildNodes.Count; i++)
                            {
                                // Children are paired by index; a pair that is not two elements (a
                                // comment, say) is skipped.
                                if (!(oldElement.ChildNodes[i] is XmlElement) || !(newElement.ChildNodes[i] is XmlElement)) continue;
                                foreach (XmlAttribute att in oldElement.ChildNodes[i].Attributes)
                                {
                                    //获取节点属性名称
                                    string key = att.Name;
                                    //获取节点的属性值
                                    string value = att.Value;
                                    ((XmlElement)newElement.ChildNodes[i]).SetAttribute(key, value);
                                }
                                CompareElement(oldElement.ChildNodes[i], newElement.ChildNodes[i]);
                            }
                            break;
                        }
                        else if (item.ChildNodes.Count > 0 && item.FirstChild.NodeType != XmlNodeType.Text)
                        {
                            CompareElement(item, newItem);
                        }
                        break;
                    }
                }
            }
        }

    }

}
