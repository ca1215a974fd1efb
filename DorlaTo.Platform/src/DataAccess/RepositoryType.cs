namespace DorlaTo.DataAccess
{
    /// <summary>
    /// 数据仓库类型：JSON 为 JSON 文件，其余为本地 SQLite 数据库（DATABASE 与 DataBase 同义）
    /// </summary>
    public enum RepositoryType
    {
        JSON,
        Sqlite,
        RawSql,
        DATABASE,
        DataBase = DATABASE,
    }
}
