/*
 * Single shared entry point for changing one status field of a commidity and saving it right away.
 * Each Set method first updates the value on the given object through its matching commidity
 * method. It then writes the whole object through a database commidity DAO that DaoFactory creates
 * fresh on every call.
 */
using DorlaTo.Model.Database;
using DorlaTo.DataAccess;


namespace DorlaTo.ModelService.Service
{
    public class CommidityDataStatus
    {
            private static CommidityDataStatus instance;
            /// <summary>
            /// Created on first access and reused from then on.
            /// </summary>
            public static CommidityDataStatus Instance
            {
                get
                {
                    if (instance == null)
                        instance = new CommidityDataStatus();
                    
                    return instance;
                }

            }

            /// <summary>
            /// The object is changed before UpdateCommidity runs, so it already holds the new value
            /// even if the write fails; the other four methods follow the same order.
            /// </summary>
            public void SetDataDeleteStatus(commidity com, long deleteStatus)
            {
                com.SetDataDeleteStatus(deleteStatus);
                DaoFactory.CreateCommidityDao(RepositoryType.DATABASE).UpdateCommidity(com);
                
            }

            public void SetDataPackStatus(commidity com, long packStatus)
            {
                com.SetDataPackStatus(packStatus);
                DaoFactory.CreateCommidityDao(RepositoryType.DATABASE).UpdateCommidity(com);
            }

            public void SetDataRegistStatus(commidity com, long registStatus)
            {
                com.SetDataRegistStatus(registStatus);
                DaoFactory.CreateCommidityDao(RepositoryType.DATABASE).UpdateCommidity(com);
            }

            public void SetDataUploadStatus(commidity com, long uploadStatus)
            {
                com.SetDataUploadStatus(uploadStatus);
                DaoFactory.CreateCommidityDao(RepositoryType.DATABASE).UpdateCommidity(com);
            }

            public void SetDataSave2ShelfStatus(commidity com, long save2shelfStatus)
            {
                com.SetDataSave2ShelfStatus(save2shelfStatus);
                DaoFactory.CreateCommidityDao(RepositoryType.DATABASE).UpdateCommidity(com);
            }
    }
}
