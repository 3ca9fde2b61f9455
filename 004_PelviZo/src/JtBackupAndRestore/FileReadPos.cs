namespace JtBackupAndRestore
{
    //文件读取位置
    public enum FileReadPos
    {
        eHardDisk
    }
}
