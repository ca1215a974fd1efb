namespace SchoolbagControl.Common
{
    /// <summary>
    /// 消息类型, the keys of CommEnum.EnumMessage (the numbers of Model.Data.CommEnum).
    /// </summary>
    public enum MessageEumn
    {
        Ordinary = 1,
        HomeWork = 5,
        BlackBoardShare = 6,
        AppShare = 7
    }
}
