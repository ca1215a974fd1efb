namespace DorlaTo.ICore.ITransfer
{
    /// <summary>传输界面助手（"TransferHelper"，由宿主程序注册）</summary>
    public interface ITransferHelper
    {
    }
}
