namespace DorlaTo.Platform.Core.App
{
    /// <summary>
    /// 门面：各层由 DorlaTo.Platform.Core.Service.FacadeExtension 的扩展方法给出
    /// </summary>
    public interface IFacade
    {
    }

    public class Facade : IFacade
    {
    }
}
