/*
 * Loads CSV tables into typed objects by reflection and caches them under the enum name. Each
 * table's text becomes a 1-based (row, column) grid in which row 1 holds field names, row 2 type
 * names, and data starts at row 4. The first cell of row 4 names the CSVScriptList class to
 * create. Each data row becomes one instance, filled column by column and stored under its
 * column-2 value. The getters read that cache and log an error for a table that was never loaded.
 */
using CSVScriptList;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
///  CSV 文件读取管理器
/// </summary>
public static class CsvDataManager
{
    /// <summary>
    /// Scratch grid keyed by (row, column), both counted from 1. It is cleared at the start of each
    /// load, so it only holds the most recent table.
    /// </summary>
    static Dictionary<Vector2, string> csv_excel = new Dictionary<Vector2, string>();
    /// <summary>
    /// Loaded tables keyed by enum name, each mapping a row's column-2 text to its object.
    /// </summary>
    static Dictionary<string, Dictionary<string, object>> DIC_CSV = new Dictionary<string, Dictionary<string, object>>();
    static string[] str_row = null;
    static string[] str_col = null;
    static string str = null;

    public static void Init()
    {
        LoadCSVByName(Csv_List.storebase);
        LoadCSVByName(Csv_List.store_level);
        LoadCSVByName(Csv_List.employee);
        LoadCSVByName(Csv_List.item);
        LoadCSVByName(Csv_List.transpose);
    }
    /// <summary>
    /// 根据表名进行加载
    /// </summary>
    public static void LoadCSVByName(Csv_List csv_list)
    {
        Dictionary<string, object> DIC_TEMP = new Dictionary<string, object>();
        string content = csv_list.ToString();
        if (DIC_CSV.ContainsKey(content))
        {
            return;
        }
        csv_excel.Clear();
        DIC_TEMP.Clear();

        str_row = CSVLoadManager.ResourcesLoadCSVByName(content).Split('\n');

        int rowlenth = 0;
        // Despite the names, collenth bounds the row index and rowlenth the column index. Both are
        // one past the last 1-based index, so the loops below use <. Width comes from the first
        // row alone, so cells past it in later rows are never read.
        int collenth = str_row.Length + 1;

        for (int j = 0; j < str_row.Length; j++)//j:行
        {
            str_col = str_row[j].Split(',');
            if (rowlenth == 0)
            {
                rowlenth = str_col.Length + 1;
            }
            for (int q = 0; q < str_col.Length; q++)
            {
                str = str_col[q];
                str = str.Replace("\n", string.Empty).Replace("\r", string.Empty);
                // Example: the line "a,b" at j = 2 stores "a" at (3,1) and "b" at (3,2).
                csv_excel.Add(new Vector2(j + 1, q + 1), str);
            }
        }

        // The class name comes from column 1 of the first data row; column 1 is never copied into
        // a field.
        string classType = csv_excel[new Vector2(4, 1)];

        for (int i = 4; i < collenth; i++)//i:对象数量
        {
            // A row with no second cell is skipped. Text ending in a newline leaves a last row
            // with one empty cell, and this check drops it.
            if (!csv_excel.ContainsKey(new Vector2(i, 2)))
            {
                continue;
            }

            // The class needs a public parameterless constructor, and every name in row 1 must
            // match one of its public fields for GetField to find it.
            object Object = Assembly.GetAssembly(System.Type.GetType("CSVScriptList." + classType))
                .CreateInstance("CSVScriptList." + classType);//此对象等于我们项目中的CSVScriptList里的对象

            for (int k = 2; k < rowlenth; k++)
            {
                if (csv_excel.ContainsKey(new Vector2(i, k)))
                {
                    string fieldName = csv_excel[new Vector2(1, k)];//1为变量名，2为数据类型，i为对象数量，k为对象属性数量
                    string fieldType = csv_excel[new Vector2(2, k)];
                    string fieldKey = csv_excel[new Vector2(i, k)];

                    if (string.IsNullOrEmpty(fieldKey))//空的不需要赋值。
                    {
                        continue;
                    }
                    // Only string, int, float, long and double are mapped; any other type name
                    // leaves the field unset. The tables write numbers with a decimal point, so
                    // they are read in the invariant culture.
                    if (fieldType.Equals("string"))
                    {
                        Object.GetType().GetField(fieldName).SetValue(Object, fieldKey);
                    }
                    if (fieldType.Equals("int"))
                    {
                        Object.GetType().GetField(fieldName).SetValue(Object, int.Parse(fieldKey));
                    }
                    if (fieldType.Equals("float"))
                    {
                        Object.GetType().GetField(fieldName).SetValue(Object, float.Parse(fieldKey, CultureInfo.InvariantCulture));
                    }
                    if (fieldType.Equals("long"))
                    {
                        Object.GetType().GetField(fieldName).SetValue(Object, long.Parse(fieldKey));
                    }
                    if (fieldType.Equals("double"))
                    {
                        Object.GetType().GetField(fieldName).SetValue(Object, double.Parse(fieldKey, CultureInfo.InvariantCulture));
                    }
                }
            }
            // A row with an empty id is built but not stored. A repeated id makes Add throw, and
            // the table then never reaches the cache.
            if (!string.IsNullOrEmpty(csv_excel[new Vector2(i, 2)]))
            {
                DIC_TEMP.Add(csv_excel[new Vector2(i, 2)], Object);
            }
        }
        DIC_CSV.Add(content, DIC_TEMP);
    }
    /// <summary>
    /// 根据表名获取字典
    /// </summary>
    public static Dictionary<string, object> DIC_GetDic(Csv_List csv_list)
    {
        string content = csv_list.ToString();
        if (!DIC_CSV.ContainsKey(content))
        {
            Debug.LogError("未找到对应表：" + content);
            return null;
        }
        // Returns the cached dictionary itself, so a caller's changes are seen by every later
        // lookup.
        return DIC_CSV[content];
    }
    /// <summary>
    /// 获取单条表数据，转换类型后再使用
    /// </summary>
    public static object DIC_GetObject(Csv_List csv_list, string id)
    {
        string content = csv_list.ToString();
        if (!DIC_CSV.ContainsKey(content))
        {
            Debug.LogError("未找到对应表：" + content);
            return null;
        }
        if (!DIC_CSV[content].ContainsKey(id))
        {
            Debug.LogError("找到对应表但未找到对应id：" + id);
            return null;
        }
        return DIC_CSV[content][id];
    }
    /// <summary>
    /// 获取字典长度
    /// </summary>
    public static int DIC_GetLength(Csv_List csv_list)
    {
        string content = csv_list.ToString();
        if (!DIC_CSV.ContainsKey(content))
        {
            Debug.LogError("未找到对应表：" + content);
            // An unloaded table reports 0, the same as a loaded table with no stored rows.
            return 0;
        }
        return DIC_CSV[content].Count;
    }
    /// <summary>
    /// 清除
    /// </summary>
    public static void ClearAdd()
    {
    }
}
