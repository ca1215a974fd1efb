namespace SchoolbagControl.Model.Data
{
    /// <summary>
    /// 用户类型. The numbers are the platform's user_type codes that UserService maps from
    /// (26 student, 27 teacher, 28 master teacher, 144 common); LocalDB stores the name.
    /// </summary>
    public enum UserType
    {
        Student = 26,
        Teacher = 27,
        MasterTea = 28,
        Common = 144
    }

    /// <summary>
    /// 返回状态
    /// </summary>
    public enum MsgState
    {
        Success,
        Lost,
        Exception
    }

    /// <summary>
    /// 机构级别, stored by name in OrganInfoLocal.
    /// </summary>
    public enum OrganType
    {
        Province,
        City,
        District,
        School
    }

    /// <summary>
    /// 空间类型, stored by name in SpaceInfoLocal.
    /// </summary>
    public enum SpaceType
    {
        Nomal,
        Common,
        ManageSpace
    }

    public enum BooleanType
    {
        No,
        Yes
    }

    /// <summary>
    /// 消息类型, sent as its number; the numbers are those of CommEnum.EnumMessage.
    /// </summary>
    public enum MessageType
    {
        HomeWordMsg = 5,
        BoardMsg = 6,
        ShareMsg = 7
    }

    /// <summary>
    /// 网络状态 (NetWorkState.Test).
    /// </summary>
    public enum CurrentNetWorkState
    {
        Normal,
        Unsteady,
        Break
    }
}
