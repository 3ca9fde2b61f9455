/*
 * Holds one shared restore-settings tree, reads and writes it as XML, and restores from a backup
 * folder into the user data folder according to each item's check state. LoadFile and SaveFile
 * convert the whole list through each item's DoChangeData. The root checkbox state is kept apart
 * from the items in m_nRootCheck and travels as the root element's Check attribute. Before
 * restoring, RestoreFile flattens the tree into a name-keyed dictionary, so item names must be
 * unique across all levels. UpdateCheckState carries check states across a structure change by
 * name, and the dialog pushes the user's choices through it before calling RestoreFile.
 */
using System;
using System.Collections.Generic;
using FileOps;

namespace JtBackupAndRestore
{
    /*
     恢复设置数据保存XML类
         */
    public class RestoreSettingXml
    {
        private string m_strFileName;                               //xml文件名
        private List<stuRestoreSettingData> m_listSettingData;      //设置数据列表
        /// <summary>
        /// 0 means unchecked; GetRootCheck treats any other value as checked, while RestoreFile
        /// treats only exactly 1 as restore-all.
        /// </summary>
        private int m_nRootCheck;                                   //Root结点CheckBox的状态

        private RestoreSettingXml(){}

        /// <summary>
        /// Created once when the type loads, with an empty list and a root state of 0, so every
        /// caller shares these settings until LoadFile, SetAllData or UpdateCheckState replaces
        /// them.
        /// </summary>
        private static RestoreSettingXml One = new RestoreSettingXml() { m_strFileName = "RestoreSetting.XML", m_listSettingData=new List<stuRestoreSettingData>() };          //单件实例
        
        //获取实例
        public static RestoreSettingXml GetInstance()
        {
            return One;
        }

        //1. 基本接口

        //加载xml文件
        public void LoadFile(string strFilePath)
        {
            XmlOperation xmlOperation = new XmlOperation();
            // A failed read returns before anything is cleared, so the previous list and root
            // state stay in place.
            if (xmlOperation._ReadFile(strFilePath)==false)
            {
                return;
            }
            // TryParse writes 0 when the attribute is missing or not a number, which reads as
            // unchecked.
            int.TryParse(xmlOperation.GetRootNode().GetAttribute("Check", ""), out this.m_nRootCheck);
            // The list is cleared only after a successful read. Every child of the root becomes a
            // top-level item whatever its element name, and DoChangeData loads the items nested
            // below it.
            m_listSettingData.Clear();
            List<XmlOperationNode> listNode = xmlOperation.GetRootNode().GetChildNodes();
            foreach (XmlOperationNode node in listNode)
            {
                stuRestoreSettingData settingData =new stuRestoreSettingData ();
                settingData.DoChangeData(node, false);
                this.m_listSettingData.Add(settingData);
            }
        }

        //保存xml文件
        public void SaveFile(string strFilePath)
        {
            XmlOperation xmlOperation = new XmlOperation();
            xmlOperation.CreateRootNode("RestoreSettingRoot");
            xmlOperation.GetRootNode().SetAttribute("Check", this.m_nRootCheck.ToString());
            foreach (stuRestoreSettingData settingData in this.m_listSettingData)
            {
                // Each top-level item gets its own RestoreSetting element, and DoChangeData writes
                // its attributes, files, folders and nested items beneath it; nothing reaches disk
                // until the save call after the loop.
                XmlOperationNode nodeSettingData = xmlOperation.GetRootNode().AddChildNode("RestoreSetting");
                settingData.DoChangeData(nodeSettingData,true);
            }
            xmlOperation._Save(strFilePath);
        }

        //3. 辅助接口

        //1）恢复文件
        public void RestoreFile(string strRestoreDir, string strUserDataDir)
        {
            //0. 刷新数据层次结构
            Dictionary<string, stuRestoreSettingData> dicSettingData = new Dictionary<string, stuRestoreSettingData>();
            // Dictionary.Add throws if two items anywhere in the tree share a name. Nested items
            // are entries of their own, so each one's file and folder lists are judged by its own
            // state and are not inherited from a parent.
            extracted(this.m_listSettingData, ref dicSettingData);

            bool bRestoreRoot = this.m_nRootCheck == 1;
            // With no "Root" entry the root checkbox state, kept apart from the items, decides.
            if (dicSettingData.ContainsKey("Root"))
            {
                bRestoreRoot = dicSettingData["Root"].nCheck == 1;
            }
            //1. Root选中时，删除未选项后用覆盖的方式整体复制
            if (bRestoreRoot)
            {
                //1.1 列出不恢复的目录
                List<string> listNoRestoreFilePath = new List<string>();            //不恢复的文件
                List<string> listNoRestoreFolderPath = new List<string>();            //不恢复的文件夹
                foreach (stuRestoreSettingData settingData in dicSettingData.Values)    //不要恢复的目录记录起来
                {
                    // Only exactly 0 counts as unchecked here. An unchecked parent drops only its
                    // own lists, so its checked children are still restored by the copy below.
                    if (settingData.nCheck == 0)
                    {
                        listNoRestoreFilePath.AddRange(settingData.listFileNames);
                        listNoRestoreFolderPath.AddRange(settingData.listFolderNames);
                    }
                }
                //1.2 删除未选目录
                foreach (string strFilePath in listNoRestoreFilePath)
                {
                    // The deletions happen inside the restore folder itself and come before the
                    // copy, so the removed items are gone from that folder afterwards and are not
                    // copied over.
                    FileUtility.DeleteFile(strRestoreDir + "\\" + strFilePath);
                }
                //删除文件夹操作
                foreach (string strFolderName in listNoRestoreFolderPath)
                {
                    FileUtility.DeleteDirectory(strRestoreDir + "\\" + strFolderName, "User");
                }

                //1.3 使用覆盖复制目录文件（未选目录执行了删除，不会覆盖过来）
                string strRestoreRelativeDir = strUserDataDir.Replace(FileUtility.AppDirectory,"");
                
                // The target is the user data path with the application directory cut out, e.g.
                // "C:\App\Data" with AppDirectory "C:\App" gives "\Data". Replace removes every
                // occurrence, not only a leading one.
                FileUtility.CopyDirectoryContents(strRestoreDir, strRestoreRelativeDir);
            }
            else
            {
                //2.1 恢复的目录
                List<string> listRestoreFilePath = new List<string>();        //要恢复的文件
                List<string> listRestoreFolderPath = new List<string>();        //要恢复的文件夹
                foreach (stuRestoreSettingData settingData in dicSettingData.Values)    //要恢复的目录记录起来
                {
                    // Any nonzero state counts as selected here, the same rule the tree dialog
                    // uses when it shows the items.
                    if (settingData.nCheck != 0)
                    {
                        listRestoreFilePath.AddRange(settingData.listFileNames);
                        listRestoreFolderPath.AddRange(settingData.listFolderNames);
                    }
                }
                //2.2 复制选中的文件和文件夹
                foreach (string strFilePath in listRestoreFilePath)
                {
                    string strFrom = strRestoreDir + "\\" + strFilePath;
                    string strTo = strUserDataDir + "\\" + strFilePath;
                    // Each file keeps its relative path on both sides, e.g. "cfg\a.ini" goes from
                    // restore dir\cfg\a.ini to user data dir\cfg\a.ini.
                    FileUtility.CopyFileToDirectory(strFrom, strTo);
                }
                foreach (string strFolderPath in listRestoreFolderPath)
                {
                    string strFrom = strRestoreDir + "\\" + strFolderPath;
                    string strTo = strUserDataDir + "\\" + strFolderPath;
                    // Folders are copied by their contents, again under the same relative path on
                    // both sides.
                    FileUtility.CopyDirectoryContents(strFrom, strTo);
                }
            }
        }

        //刷新数据层次结构，便于查找
        private void extracted(List<stuRestoreSettingData> listSettingData, ref Dictionary<string, stuRestoreSettingData> dicSettingData)
        {
            // Depth first, each parent goes in before its children, and the caller's dictionary is
            // filled in place.
            foreach (stuRestoreSettingData settingData in listSettingData)
            {
                dicSettingData.Add(settingData.strName, settingData);
                if (settingData.listChild.Count > 0)
                {
                    extracted(settingData.listChild, ref dicSettingData);
                }
            }
        }

        //2）获取数据
        public List<stuRestoreSettingData> GetAllData()
        {
            List<stuRestoreSettingData> listReturn = new List<stuRestoreSettingData>();
            // Only the list is copied. The items are the same objects the singleton holds, so
            // changing an item's nCheck through the result changes the stored settings.
            listReturn.AddRange(this.m_listSettingData);
            return listReturn;
        }

        //3）设置数据
        public void SetAllData(List<stuRestoreSettingData> data)
        {
            // Keeps the caller's list itself rather than a copy, so later changes the caller makes
            // to that list show up here.
            this.m_listSettingData = data;
        }

        //4)根结点的选中状态
        public bool GetRootCheck()
        {
            return this.m_nRootCheck != 0;
        }

        //5)获取数据保存文件路径
        public string GetUserDataFilePath()
        {
            // The user copy sits in the data directory. On first use it is seeded from the system
            // copy, so LoadFile finds a file to read.
            string strDataDir = FileUtility.GetOrCreateDataDirectory();
            string strUserFile = strDataDir + "\\" + this.m_strFileName;

            //如果不存在，则复制系统文件
            if (FileUtility.FileExists(strUserFile) == false)
            {
                //拷贝系统设置文件
                FileUtility.CopyFileToDirectory(GetSysDataFilePath(), strUserFile);
            }

            return strUserFile;
        }

        //6)系统文件
        public string GetSysDataFilePath()
        {
            // The system copy has the same file name and sits directly under the parent root path.
            return FileUtility.GetParentRootPath() + "\\" + this.m_strFileName;
        }

        //8）刷新选中状态
        public void UpdateCheckState(List<stuRestoreSettingData> listSettingData)
        {
            //备份旧状态
            Dictionary<string, int> dicCheck = new Dictionary<string, int>();
            // The snapshot has to be taken from the old tree before the list is replaced.
            // Duplicate names make Dictionary.Add throw.
            extracted1(this.m_listSettingData,ref dicCheck);
            //刷新结构
            this.m_listSettingData = listSettingData;
            //恢复旧状态
            UpdateCheckState(dicCheck);
        }

        //记录各项的选中状态(迭代函数)
        private void extracted1(List<stuRestoreSettingData> listSettingData, ref Dictionary<string, int> dicCheck)
        {
            foreach (stuRestoreSettingData settingData in listSettingData)
            {
                dicCheck.Add(settingData.strName, settingData.nCheck);
                if (settingData.listChild.Count > 0)
                {
                    extracted1(settingData.listChild,ref dicCheck);
                }
            }
        }

        //8）刷新选中状态
        public void UpdateCheckState(Dictionary<string, int> dic)
        {
            // The dialog's dictionary includes its synthetic Root node, and that entry sets the
            // separate root state. An item actually named Root would also receive this value in
            // the walk below.
            if (dic.ContainsKey("Root"))
            {
                this.m_nRootCheck = dic["Root"];
            }
            InUpdateCheckState(dic, this.m_listSettingData);
        }

        //迭代函数
        private void InUpdateCheckState(Dictionary<string, int> dic, List<stuRestoreSettingData> listSettingData)
        {
            foreach (stuRestoreSettingData settingData in listSettingData)
            {
                // Names missing from the dictionary keep their current state, so items new to the
                // structure keep whatever nCheck they came with.
                if (dic.ContainsKey(settingData.strName))
                {
                    settingData.nCheck = dic[settingData.strName];
                }
                if (settingData.listChild.Count > 0)
                {
                    InUpdateCheckState(dic, settingData.listChild);
                }
            }
        }
    }
}
