namespace BrileVel.Entity
{
    //对话框类型
    public enum MsgBoxType { none, onebutton, twobutton, }
}
