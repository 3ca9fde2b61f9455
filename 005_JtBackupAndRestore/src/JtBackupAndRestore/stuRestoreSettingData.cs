/*
 * Represents one item of the restore-settings tree and converts it to and from an XML node, with
 * bIsSave choosing the direction in DoChangeData. Saving writes Name, Check and Type attributes
 * plus one child element for each file, folder and nested item. Loading reads the same layout back
 * and recurses into nested RestoreSetting elements.
 */
using System;
using System.Collections.Generic;

namespace JtBackupAndRestore
{
    /*
    用于记录恢复设置的数据结构体
     */
    public class stuRestoreSettingData
    {
        //1. 基础数据
        public int nType;       //类型
        public string strName;  //名称
        public int nCheck;      //勾选状态，0-未选，其他-选择

        //2. 下级关系
        public List<string> listFileNames;      //文件名
        public List<string> listFolderNames;    //文件夹
        public List<stuRestoreSettingData> listChild;   //下级数据

        public void DoChangeData(XmlOperationNode nodeFunction, bool bIsSave)
        {
            if (bIsSave)
            {
                nodeFunction.SetAttribute("Name", strName);
                nodeFunction.SetAttribute("Check", nCheck.ToString());
                nodeFunction.SetAttribute("Type", this.nType.ToString());
                //文件列表
                foreach (string strFileValue in this.listFileNames)
                {
                    XmlOperationNode nodeOne = nodeFunction.AddChildNode("FileNames");
                    nodeOne.SetAttribute("FileName", strFileValue);
                }
                //文件夹列表
                foreach (string strFolderValue in this.listFolderNames)
                {
                    XmlOperationNode nodeOne = nodeFunction.AddChildNode("FolderNames");
                    // Folder entries also use the FileName attribute, matching what the load
                    // branch reads back.
                    nodeOne.SetAttribute("FileName", strFolderValue);
                }
                //子项列表
                foreach (stuRestoreSettingData settingData in this.listChild)
                {
                    XmlOperationNode nodeSetting = nodeFunction.AddChildNode("RestoreSetting");
                    settingData.DoChangeData(nodeSetting, bIsSave);
                }
            }
            else
            {
                this.strName = nodeFunction.GetAttribute("Name", "");
                 // A missing or non-numeric Check or Type becomes 0, so such an item loads
                 // unchecked.
                 int.TryParse(nodeFunction.GetAttribute("Check", ""), out this.nCheck);
                int.TryParse(nodeFunction.GetAttribute("Type", ""), out this.nType);
                //文件文件夹列表
                this.listFileNames.Clear();
                // All three lists are emptied before reading, so loading into an existing item
                // replaces its contents rather than appending to them.
                this.listFolderNames.Clear();
                this.listChild.Clear();
                List<XmlOperationNode> listChild = nodeFunction.GetChildNodes();
                foreach (XmlOperationNode xmlOperationNode in listChild)
                {
                    // Children with any other element name are skipped.
                    string strXmlName = xmlOperationNode.GetName();
                    //文件列表
                    if (strXmlName.CompareTo("FileNames") == 0)
                    {
                        string strRestoreTimePoint = xmlOperationNode.GetAttribute("FileName", "");
                        // One element may list several names joined by '|', e.g. "a.txt|b.txt"
                        // yields two entries. An empty attribute yields one empty-string entry,
                        // since splitting "" gives one element.
                        string[] ss = strRestoreTimePoint.Split(new char[] { '|' });
                        for (int i = 0; i < ss.Length; i++)
                        {
                            this.listFileNames.Add(ss[i]);
                        }
                    }
                    else if (strXmlName.CompareTo("FolderNames")==0)            //文件夹列表
                    {
                        string strRestoreProtectPath = xmlOperationNode.GetAttribute("FileName", "");
                        string[] ss = strRestoreProtectPath.Split(new char[] { '|' });
                        for (int i = 0; i < ss.Length; i++)
                        {
                            this.listFolderNames.Add(ss[i]);
                        }
                    }
                    else if (strXmlName.CompareTo("RestoreSetting")==0)         //子项
                    {
                        stuRestoreSettingData settingData = new stuRestoreSettingData();
                        // Each nested element gets a fresh item, loaded recursively with the same
                        // direction flag.
                        settingData.DoChangeData(xmlOperationNode, bIsSave);
                        this.listChild.Add(settingData);
                    }
                }
            }
        }

        public stuRestoreSettingData()
        {
            // The lists start empty rather than null, so DoChangeData and callers checking
            // listChild.Count work on a freshly made item.
            this.strName = "";
            this.listFileNames = new List<string>();
            this.listFolderNames = new List<string>();
            this.listChild = new List<stuRestoreSettingData>();
        }
    }
}
