/*
 * Loads an XML file into one XmlDocument, keeps its root element, and writes the document back out
 * as indented UTF-8. The XmlOperation instance owns the document and hands out XmlOperationNode
 * wrappers that share it, so edits made through any node show up in the next _Save. A caller
 * either reads a file with _ReadFile or creates a root with CreateRootNode or GetRootNode(name)
 * before navigating, because GetRootNode() returns null until one of those has happened.
 */
using System;
using System.IO;
using System.Xml;

namespace JtBackupAndRestore
{
    public class XmlOperation
    {
        private FileReadPos m_FileReadPos = FileReadPos.eHardDisk;
        private XmlDocument m_Doc = null;
        private XmlElement m_RootElem = null;
        private string m_strFilePath = null;
        public XmlOperation()
        {
            m_Doc = new XmlDocument();
            // With no resolver, DTDs or other external resources referenced by a loaded file are
            // not fetched.
            m_Doc.XmlResolver = null;
            m_RootElem = null;
        }
        public FileReadPos GetFileReadPos()
        {
            // The field is set to eHardDisk at construction and nothing in this class assigns it
            // again.
            return m_FileReadPos;
        }
        public bool _ReadFile(string strFilePath)
        {
            if (false == File.Exists(strFilePath)) return false;

            // 先以UTF8格式读取字符串, 失败时再按文件自身声明的编码读取
            FileStream fileRead = new FileStream(strFilePath, FileMode.Open, FileAccess.Read);
            byte[] byteXml = new byte[fileRead.Length];
            fileRead.Read(byteXml, 0, byteXml.Length);
            fileRead.Seek(0, SeekOrigin.Begin);
            try
            {
                m_Doc.LoadXml(System.Text.Encoding.UTF8.GetString(byteXml));      
            }
            catch (Exception e)
            {
                try
                {
                    m_Doc.Load(strFilePath);
                }
                catch (Exception e1)
                {
                    // When both attempts fail, m_RootElem and m_strFilePath keep their previous
                    // values, the error is shown in a message box and false is returned.
                    fileRead.Close();
                    string strException = e1.Message;
                    System.Windows.Forms.MessageBox.Show(strFilePath + ":\r\n" + strException);
                    return false;
                }
            }
            // The root is taken from the freshly loaded document, replacing any root created
            // earlier.
            m_RootElem = m_Doc.DocumentElement;
            m_strFilePath = strFilePath;

            fileRead.Flush();
            fileRead.Close();

            return true;
        }
        public bool _Save(string strFilePath)
        {
            try
            {
                // Errors from creating or writing the file are caught below, shown in a message
                // box and reported as false; m_strFilePath is neither used nor changed by saving.
                XmlWriterSettings writerSet = new XmlWriterSettings();
                writerSet.Encoding = new System.Text.UTF8Encoding(false);  // 添加以解决无byte-order-mask的问题
                writerSet.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(strFilePath, writerSet))  // 写入失败时也关闭文件
                {
                    m_Doc.Save(writer);
                    writer.Flush();
                    writer.Close();
                }
            }
            catch (System.Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
                return false;
            }
            return true;
        }
        public XmlOperationNode GetRootNode()
        {
            if (null == m_RootElem || null == m_Doc) return null;
            return new XmlOperationNode(m_Doc, m_RootElem);
        }
        public XmlOperationNode GetRootNode(string strRootName)
        {
            // An existing root is returned as is, even when its name differs from strRootName.
            if (null == m_RootElem)
            {
                m_RootElem = m_Doc.CreateElement(strRootName);
                m_Doc.AppendChild(m_RootElem);
            }
            return new XmlOperationNode(m_Doc, m_RootElem);
        }
        public bool CreateRootNode(string strName)
        {
            // Only one root element is allowed, so a second call fails without touching the
            // document.
            if (null != m_RootElem) return false;

            m_RootElem = m_Doc.CreateElement(strName);
            m_Doc.AppendChild(m_RootElem);
            return true;
        }
    }
}
