/// <summary>
/// 本系统仅支持csv文件
/// </summary>
public enum Csv_List
{
    /// <summary>
    /// Member names match the row class names, such as storebase and item.
    /// </summary>
    storebase,                  //店铺基础表
    store_level,                //店铺升级表
    employee,                   //员工解锁升级表
    item,                       //道具表
    transpose,                  //转换表
}
