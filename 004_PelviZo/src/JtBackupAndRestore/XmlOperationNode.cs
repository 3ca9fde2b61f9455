/*
 * Wraps one XmlElement together with its owning XmlDocument so callers can walk, edit and query an
 * XML tree through simple methods. Navigation methods such as GetChildNode, GetChildNodes and
 * GetParentNode return fresh wrappers around the same underlying nodes, so changes through any
 * wrapper act on the shared document. New children are created from the stored document, which
 * keeps them valid to append under this element. Typed attribute reads all funnel into one private
 * GetAttribute that parses the text according to the type of the default value.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace JtBackupAndRestore
{
    public class XmlOperationNode
    {
        private XmlDocument m_Doc = null;
        private XmlElement m_Elem = null;
        /// <summary>
        /// doc must own elem, because AddChildNode creates elements from it and XmlNode.AppendChild
        /// throws for a child from another document.
        /// </summary>
        public XmlOperationNode(XmlDocument doc, XmlElement elem)
        {
            m_Doc = doc;
            m_Elem = elem;
        }
        public string GetName()
        {
            return m_Elem.Name;
        }
        public string GetInnerText()
        {
            return m_Elem.InnerText;
        }
        public string SetInnerText(string strValue)
        {
            return m_Elem.InnerText = strValue;
        }
        public XmlOperationNode GetParentNode()
        {
            XmlNode node = m_Elem.ParentNode;
            // For the root element the parent is the XmlDocument, not an element, so the result
            // wraps a null Element; HasAttribute, the name-based GetAttribute overloads,
            // GetChildNodes and ClearAllChilds handle that, while members that use the element
            // directly, such as GetName, would throw.
            return new XmlOperationNode(m_Doc, node as XmlElement);
        }
        public bool RemoveChildNode(XmlOperationNode childNode)
        {
            // XmlNode.RemoveChild throws ArgumentException, rather than returning null, when the
            // node is not a child of this element.
            if (m_Elem.RemoveChild(childNode.m_Elem) != null) return true;
            return false;
        }
        public XmlElement Element
        {
            get
            {
                return null == m_Elem ? null : m_Elem;
            }
        }
        public XmlDocument Doucument
        {
            get
            {
                return null == m_Doc ? null : m_Doc;
            }
        }
        public XmlOperationNode GetChildNode(string strChildName)
        {
            XmlNodeList childNodes = m_Elem.ChildNodes;
            if (null != childNodes && 0 < childNodes.Count)
            {
                foreach (XmlNode node in childNodes)
                {
                    // Returns the first child whose Name matches under culture-sensitive
                    // CompareTo; text and comment children carry names like "#text", so they do
                    // not match ordinary element names.
                    if (strChildName.CompareTo(node.Name) == 0)
                    {
                        return new XmlOperationNode(m_Doc, node as XmlElement);
                    }
                }
            }
            return null;
        }
        public List<XmlOperationNode> GetChildNodes()
        {
            List<XmlOperationNode> listRet = new List<XmlOperationNode>();
            if (null == m_Elem) return listRet;

            XmlNodeList childNodes = m_Elem.ChildNodes;
            if (null != childNodes && 0 < childNodes.Count)
            {
                foreach (XmlNode node in childNodes)
                {
                    if (node is XmlElement) listRet.Add(new XmlOperationNode(m_Doc, node as XmlElement));  // 注释、文本不是子节点
                }
            }
            return listRet;
        }
        public List<XmlOperationNode> GetChildNodes(string strChildName)
        {
            List<XmlOperationNode> listRet = new List<XmlOperationNode>();
            if (null == m_Elem) return listRet;

            // strChildName is an XPath expression relative to this element: "Item" selects direct
            // Item children, while "a/b" reaches grandchildren; results that are not elements, for
            // example from "@id", become wrappers with a null Element.
            XmlNodeList childNodes = m_Elem.SelectNodes(strChildName);
            if (null != childNodes && 0 < childNodes.Count)
            {
                foreach (XmlNode node in childNodes)
                {
                    listRet.Add(new XmlOperationNode(m_Doc, node as XmlElement));
                }
            }
            return listRet;
        }
        public void ClearAllChilds()
        {
            if (null == m_Elem) return;
            XmlNodeList childNodes = m_Elem.ChildNodes;
            // ChildNodes is a live list that changes as nodes are removed, so the nodes are copied
            // first to keep removal from disturbing the enumeration. Text and comment children are
            // removed too; attributes stay.
            List<XmlNode> nodelist = new List<XmlNode>();
            foreach (XmlNode node in childNodes)
            {
                nodelist.Add(node);
            }
            foreach (XmlNode node in nodelist)
            {
                m_Elem.RemoveChild(node);
            }
        }
        public XmlOperationNode AddChildNode(string strNodeName)
        {
            XmlElement childElem = m_Doc.CreateElement(strNodeName);
            m_Elem.AppendChild(childElem);
            return new XmlOperationNode(m_Doc, childElem);
        }
        public XmlOperationNode GetChildAsAttributeValue(string strAttrName, string strAttrValue)
        {
            XmlNodeList childNodes = m_Elem.ChildNodes;
            foreach (XmlNode childNode in childNodes)
            {
                XmlElement elem = childNode as XmlElement;
                if (null == elem) continue;  // 注释、文本不是子节点
                // GetAttribute returns an empty string for a missing attribute, so searching for
                // strAttrValue "" matches the first child element that lacks the attribute.
                string strValue = elem.GetAttribute(strAttrName);
                if (strValue.CompareTo(strAttrValue) == 0)
                    return new XmlOperationNode(m_Doc, elem);
            }
            return null;
        }
        public bool HasAttribute(string strAttrName)
        {
            if (null == m_Elem) return false;

            return m_Elem.HasAttribute(strAttrName);
        }
        public void SetAttribute(string strAttrName, string strAttrValue)
        {
            m_Elem.SetAttribute(strAttrName, strAttrValue);
        }
        public bool GetAttribute(string strAttrName, bool defaultValue)
        {
            return (bool)GetAttribute(strAttrName, (object)defaultValue);
        }
        public int GetAttribute(string strAttrName, int defaultValue)
        {
            return (int)GetAttribute(strAttrName, (object)defaultValue);
        }
        public double GetAttribute(string strAttrName, double defaultValue)
        {
            return (double)GetAttribute(strAttrName, (object)defaultValue);
        }
        public string GetAttribute(string strAttrName, string defaultValue="")
        {
            // A null default is turned into "" so the private overload still sees a string and
            // takes the string branch.
            return (string)GetAttribute(strAttrName, null == defaultValue ? (object)"" : (object)defaultValue);
        }
        /*
         * return: bool, int, string, double 中的一种
         */
        private object GetAttribute(string strAttrName, object defaultValue)
        {
            // An absent attribute always yields the default; the branches below handle a present
            // one by the runtime type of the boxed default.
            if (!HasAttribute(strAttrName)) return defaultValue;
            object retObj = defaultValue;
            string strValue = m_Elem.GetAttribute(strAttrName);

            if (defaultValue is bool)
            {
                // Only "1" or "true" in any letter case give true; any other present value, such
                // as "0", "yes" or "", gives false instead of the default.
                bool ret = (strValue == "1" || string.Compare("true", strValue, true) == 0) ? true : false;
                retObj = ret;
            }
            else if (defaultValue is int)
            {
                int ret;
                // Text that does not parse as an integer, e.g. "12px" or "3.5", falls back to the
                // default.
                retObj = int.TryParse(strValue, out ret) ? ret : defaultValue;
            }
            else if (defaultValue is double)
            {
                Double ret;
                // double.TryParse here uses the current culture's number format, so the accepted
                // decimal separator depends on machine settings.
                retObj = double.TryParse(strValue, out ret) ? ret : defaultValue;
            }
            else if (defaultValue is string)
            {
                // A present but empty attribute is treated like a missing one.
                retObj = string.IsNullOrEmpty(strValue) ? defaultValue : strValue;
            }

            return retObj;
        }
        public string GetAttribute(int attrIndex)
        {
            XmlAttributeCollection attrCollection = m_Elem.Attributes;
            // An index outside 0..Count-1 gives an empty string instead of an exception.
            if (null != attrCollection && attrIndex >= 0 && attrIndex < attrCollection.Count)
            {
                return attrCollection[attrIndex].Value;
            }
            return "";
        }
        public int GetAttributeCount()
        {
            return m_Elem.Attributes.Count;
        }
    }
}
