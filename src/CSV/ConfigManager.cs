using System.Collections.Generic;

/// <summary>
/// 配置表读取入口: 每个表名只读一次, 之后返回同一个 CSVReader。
/// Each table's Instance() asks here; NewInstance() bypasses the cache with new CSVReader(name).
/// </summary>
public static class ConfigManager
{
    private static readonly Dictionary<string, CSVReader> m_tables = new Dictionary<string, CSVReader>();

    public static CSVReader GetCsvData(string tableName)
    {
        CSVReader reader;
        if (!m_tables.TryGetValue(tableName, out reader))
        {
            reader = new CSVReader(tableName);
            m_tables.Add(tableName, reader);
        }
        return reader;
    }
}
