/*
 * Extends the data access layer contract with factory methods for the bookshelf, resource and
 * teaching project table accessors, plus the database tools.
 */
using DorlaTo.ICore;
using DorlaTo.ICore.Dao;

namespace DorlaTo.Platform.Core.Service
{
    /// <summary>书架、资源与教学项目的表</summary>
    public partial interface IDaoLayer
    {
        ICommidityDao CreateCommidityDao();
        ICommidityBookDao CreateCommidityBookDao();
        IResourceDao CreateResourceDao();
        ITeachProjectDao CreateTeachProjectDao();
        ITeachPageDao CreateTeachPageDao();
        ITeachFlownodeDao CreateTeachFlownodeDao();
        ITeachObjectDao CreateTeachObjectDao();
        IFillDao CreateFillDao();
        IDataBaseTools CreateDataBaseTools();
    }
}
