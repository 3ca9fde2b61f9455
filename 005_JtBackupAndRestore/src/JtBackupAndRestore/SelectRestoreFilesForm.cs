/*
 * Shows the restore settings as a checkbox tree under a synthetic Root node, lets the user pick
 * what to restore, and on confirm runs the restore and saves the choices. The tree is built from a
 * copy of the singleton's list, but confirm sends states back by node text through
 * UpdateCheckState, so node texts must match item names and be unique. A mouse click cascades a
 * check down to all descendants and recomputes every ancestor from its children. Changes made in
 * code during that cascade do not cascade again.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using FileOps;

namespace JtBackupAndRestore
{
    public class SelectRestoreFilesForm : Form
    {
        /// <summary>
        /// 设计器相关
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 窗口控件定义
        /// </summary>
        private TreeView treeView1;
        private Button button1;
        private Button button2;

        //构造函数
        public SelectRestoreFilesForm()
        {
            InitializeComponent();
        }

        //窗口初始化过程
        private void SelectRestorFilesForm_Load(object sender, EventArgs e)
        {
            // Runs on the Load event hooked up in InitializeComponent, so the tree reflects
            // whatever the singleton holds when the dialog opens.
            this.InitTreeList();
        }

        public void InitTreeList()
        {
            //清空列表
            bool bChecked = RestoreSettingXml.GetInstance().GetRootCheck();
            // Rebuilding from scratch drops any clicks that were not confirmed. The Root node
            // takes its state from the separate root value, not from an item.
            treeView1.Nodes.Clear();
            TreeNode node1 = new TreeNode();
            node1.Text = "Root";
            node1.Checked = bChecked;
            treeView1.Nodes.Add(node1);
            
            //获取恢复设置数据
            List<stuRestoreSettingData> settingData = RestoreSettingXml.GetInstance().GetAllData();
            
            //初始化逻辑项列表
            this.InitLogicItem(node1, settingData);
            
            //展开根目录
            this.treeView1.ExpandAll();
        }

        //迭代初始化逻辑目录
        private void InitLogicItem(TreeNode rootNode, List<stuRestoreSettingData> settingData)
        {
            foreach (stuRestoreSettingData settingD in settingData)
            {
                TreeNode node1 = new TreeNode();
                node1.Text = settingD.strName;
                node1.Checked = true;

                // Only 0 shows as unchecked; any other stored value shows as checked.
                if (settingD.nCheck == 0)
                {
                    node1.Checked = false;
                }
                rootNode.Nodes.Add(node1);
                if (settingD.listChild.Count > 0)
                {
                    InitLogicItem(node1,settingD.listChild);
                }
            }
        }

        //选中某个复选框触发
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            //判断为鼠标触发的事件
            if (e.Action == TreeViewAction.ByMouse)
            {
                // Setting Checked in code raises AfterCheck with Action Unknown, so the cascading
                // below does not re-enter here and recurse without end.
                TreeviewCheckCtrl(e);
            }
        }

        //勾选自己的子项,如果自己和父级，刷新父级的状态
        private void TreeviewCheckCtrl(TreeViewEventArgs e)
        {
            if (e.Action != TreeViewAction.Unknown)
            {
                if (e.Node != null && System.Convert.IsDBNull(e.Node) == false)
                {
                    // Ancestors are recomputed before descendants are set. The order does not
                    // change the outcome, because the parent looks only at this node and its
                    // siblings.
                    UpdataParent(e.Node);       //更新子项对父项的影响
                    if (e.Node.Nodes.Count > 0)
                    {
                        UpdataChild(e.Node, e.Node.Checked);
                    }
                }
            }
        }

        //更新子项
        private void UpdataChild(TreeNode parentNode, bool bCheck)
        {
            foreach (TreeNode child in parentNode.Nodes)
            {
                child.Checked = bCheck;
                if (child.Nodes.Count > 0)
                {
                    UpdataChild(child, bCheck);
                }
            }
        }

        //更新相关的父项的显示状态
        private void UpdataParent(TreeNode node)
        {
            //Root结点不处理
            if (node.Parent != null)
            {
                // A parent is checked when at least one child is. For example, unchecking the last
                // checked child clears the parent, and the walk goes on re-evaluating each level
                // up to Root.
                bool bChild = false;
                foreach (TreeNode child in node.Parent.Nodes)
                {
                    if (child.Checked == true)
                    {
                        bChild = true;
                        break;
                    }
                }
                //有子项勾选，则父项也勾选
                if (bChild)
                {
                    node.Parent.Checked = true;
                    UpdataParent(node.Parent);
                }
                else                    //所有子项都未勾选，则父项取消勾选
                {
                    node.Parent.Checked = false;
                    UpdataParent(node.Parent);
                }
            }
        }

        //获取选择结果,全部设置保存
        private void extracted(TreeNodeCollection treeList,ref Dictionary<string, int> dicCheck)
        {
            foreach (TreeNode node in treeList)
            {
                int hashValue = node.Checked ? 1 : 0;
                // Dictionary.Add throws on duplicate text, and the Root node is included, so no
                // item may be named Root or repeat another item's name.
                dicCheck.Add(node.Text, hashValue);
                //子节点递归
                if (node.Nodes.Count > 0)
                {
                    extracted(node.Nodes, ref dicCheck);
                }
            }
        }

        //确认按钮
        private void button1_Click(object sender, EventArgs e)
        {
            //记录状态
            Dictionary<string, int> dictionary = new Dictionary<string, int>();
            extracted(this.treeView1.Nodes, ref dictionary);
            // States must reach the singleton before RestoreFile, which reads both nCheck and the
            // root state from it.
            RestoreSettingXml.GetInstance().UpdateCheckState(dictionary);
            
            //执行文件恢复功能
            string userPath = FileUtility.GetOrCreateDataDirectory();                    //用户数据目录
            // The restore folder is the data directory with the application directory removed plus
            // "\Restore", e.g. "C:\App\Data" with AppDirectory "C:\App" gives "\Data\Restore".
            string restorePath = userPath.Replace(FileUtility.AppDirectory, "");
            restorePath += "\\" + "Restore";
            RestoreSettingXml.GetInstance().RestoreFile(restorePath, userPath);
            
            //保存本次选择的状态
            string strFilePath = RestoreSettingXml.GetInstance().GetUserDataFilePath();
            // Saved after the restore, so the chosen states are the ones loaded the next time the
            // settings are read.
            RestoreSettingXml.GetInstance().SaveFile(strFilePath);
            
            //返回
            this.DialogResult = DialogResult.Yes;
            this.Close();
        }

        //取消按钮
        private void button2_Click(object sender, EventArgs e)
        {
            // The singleton is left untouched, since states are copied back only on confirm.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        //销毁函数
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        //窗口初始化
        private void InitializeComponent()
        {
            //1. 定义一些控件默认值
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.SuspendLayout();
            
            //2. 设置控件具体的值
            //树
            this.treeView1.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.treeView1.CheckBoxes = true;
            this.treeView1.Font = new System.Drawing.Font("宋体", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(134)));
            this.treeView1.ItemHeight = 16;
            this.treeView1.Location = new Point(12, 12);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(222, 287);
            this.treeView1.TabIndex = 0;
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            //按钮1
            this.button1.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button1.Location = new Point(78, 305);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 1;
            this.button1.Text = "确认";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            //按钮2
            this.button2.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.button2.Location = new Point(159, 305);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.TabIndex = 2;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            
            //3. 将自己创建的控件添加到本窗口中
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(246, 331);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.treeView1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectRestorFilesForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "指定要恢复的文件";
            this.TopMost = true;
            this.Load += new EventHandler(this.SelectRestorFilesForm_Load);
            this.ResumeLayout(false);
        }
    }
}
