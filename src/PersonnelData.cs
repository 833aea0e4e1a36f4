/*
 * Groups employee rows by employee_object, which the lookups treat as a store id. Each group's
 * rows are numbered 0, 1, 2… in arrival order, and that number is the personnel level. GetData
 * returns the row for a level, or past the last row a copy of the last row with its cost scaled
 * up. CanUpgrade compares the cost at a store's current level with PlayerMoney, and
 * PersonnelProduceMul multiplies the object_number values of the levels reached.
 */
using CSVScriptList;
using System.Collections.Generic;
using System.Linq;

public static class PersonnelData
{
    private static Dictionary<int, Dictionary<int, employee>> DicPersonnelData = new Dictionary<int, Dictionary<int, employee>>();
    /// <summary>
    /// 数据添加
    /// </summary>
    public static void AddData(CSVScriptList.employee _employee)
    {
        if (!DicPersonnelData.ContainsKey(_employee.employee_object))
        {
            Dictionary<int, employee> _dictEmployee = new Dictionary<int, employee> { { 0, _employee } };
            DicPersonnelData.Add(_employee.employee_object, _dictEmployee);
        }
        else
        {
            Dictionary<int, employee> _dictEmployee = DicPersonnelData[_employee.employee_object];
            // The next index is the group's current Count, so table order decides the levels.
            _dictEmployee.Add(_dictEmployee.Count, _employee);
        }
    }
    /// <summary>
    /// 获取对应人员类
    /// </summary>
    /// <param name="storeId">店面类id</param>
    /// <param name="personnelLevel">对应人员等级</param>
    public static CSVScriptList.employee GetData(int storeId,int personnelLevel)
    {
        // An unknown storeId throws.
        Dictionary<int, employee> dictEmployee = DicPersonnelData[storeId];
        if (dictEmployee.ContainsKey(personnelLevel))
        {
            return dictEmployee[personnelLevel];
        } 
        else
        {
            // Past the last row (index Count − 1), each field is copied from the last row,
            // employee_id takes that row's id, and cost_number is multiplied by
            // BigNumber.Pow(1000, level − Count + 1). With five rows, level 5 uses exponent 1 and
            // level 6 exponent 2.
            employee _employee = new employee
            {
                cost_type = dictEmployee[dictEmployee.Count-1].cost_type,
                employee_job = dictEmployee[dictEmployee.Count - 1].employee_job,
                employee_object = dictEmployee[dictEmployee.Count - 1].employee_object,
                employee_name = dictEmployee[dictEmployee.Count - 1].employee_name,
                employee_id = dictEmployee[dictEmployee.Count - 1].id,
                object_number = dictEmployee[dictEmployee.Count - 1].object_number,
                cost_number = BigNumber.Mul(double.Parse(dictEmployee[dictEmployee.Count-1].cost_number), BigNumber.Pow(1000, personnelLevel - dictEmployee.Count + 1)).ToString(),
                employee_dec = dictEmployee[dictEmployee.Count - 1].employee_dec
            };
            return _employee;
        }
    }
    /// <summary>
    /// 是否总人员可以升级
    /// </summary>
    public static bool CanUpgrade(int storeId)
    {
        // The cost stored at the current level is the price of the next upgrade, and equal money
        // is enough.
        employee _employee = GetData(storeId, DataManager._inst.Get_StoreData(storeId).GetNowPersonnelLevel());
        double _need = double.Parse(_employee.cost_number);
        if (_need <= DataManager._inst.PlayerMoney)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 重新开启后，人家是否能升级
    /// </summary>
    public static bool IsHaveCanUpgrade()
    {
        foreach (var item in DicPersonnelData)
        {
            if (CanUpgrade(item.Key))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 升级
    /// </summary>
    public static void PersonnelUpgrade(int storeId,double cost)
    {
        // Deducts whatever cost the caller passes, without comparing it to PlayerMoney.
        DataManager._inst.PlayerMoney -= cost;
        DataManager._inst.Get_StoreData(storeId).PersonnelUpgrade();
    }
    /// <summary>
    /// 返回店员的加成
    /// </summary>
    public static double PersonnelProduceMul(int storeId,int personnelLv)
    {
        double personnelProduceMul = 1;
        Dictionary<int, employee> dic_employee = DicPersonnelData[storeId];
        // Below Count, rows 1 to personnelLv − 1 are multiplied, so levels 0 and 1 give 1 and
        // level 3 gives row 1 × row 2. Row 0 never counts.
        if (personnelLv < dic_employee.Count)
        {
            for (int i = 1; i < personnelLv; i++)
            {
                personnelProduceMul *= dic_employee[i].object_number;
            }
        }
        else
        {
            // From Count on, every row from 1 to Count − 1 is multiplied and the last row's value
            // is repeated personnelLv − Count more times. With four rows, level 6 gives row 1 ×
            // row 2 × row 3 × row 3 × row 3.
            double lastMul = 1;
            for (int i = 1; i < dic_employee.Count; i++)
            {
                personnelProduceMul *= dic_employee[i].object_number;
                lastMul = dic_employee[i].object_number;
            }
            for (int i = 0; i < personnelLv-dic_employee.Count; i++)
            {
                personnelProduceMul *= lastMul;
            }
        }
        return personnelProduceMul;
    }

}
