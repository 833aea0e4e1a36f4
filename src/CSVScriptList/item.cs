namespace CSVScriptList
{
	/// <summary>
	/// Row of the item table. Amounts such as effect_number, cost_number, cd_time and effect_time
	/// are strings, so each caller parses them into numbers.
	/// </summary>
	public sealed class item
	{
		public string script_name;
		public int id;
		/// <summary>
		/// 道具id
		/// </summary>
		public int item_id;
		public string item_icon;
		public string item_dec;
		/// <summary>
		/// 效果类型:1收益倍率|2员工被动
		/// </summary>
		public int item_effect;
		/// <summary>
		/// 收益倍率数值
		/// </summary>
		public string effect_number;
		/// <summary>
		/// 1金币|2钻石
		/// </summary>
		public int buy_type;
		/// <summary>
		/// 购买消耗
		/// </summary>
		public string cost_number;
		/// <summary>
		/// 1是CD
		/// </summary>
		public int buy_cd;
		/// <summary>
		/// 第一阶段
		/// </summary>
		public string cd_time;
		/// <summary>
		/// 1是持续时间
		/// </summary>
		public int is_effecttime;
		/// <summary>
		/// 持续时间
		/// </summary>
		public string effect_time;
		/// <summary>
		/// CD结束后购买是否自动直接生效(1自动|0手动)
		/// </summary>
		public int is_repeat;
		/// <summary>
		/// 是否显示
		/// </summary>
		public int is_show;
	}
	/// <summary>
	/// Row of the store level table. store_levelup is a string, while the attribute fields are
	/// plain ints.
	/// </summary>
	public sealed class store_level
	{
		public string script_name;
		public int id;
		/// <summary>
		/// 店铺ID
		/// </summary>
		public int store_id;
		/// <summary>
		/// 升到该等级消除量
		/// </summary>
		public string store_levelup;
		/// <summary>
		/// 增益属性 1 = 收益增益(商店) 2 = 员工加成
		/// </summary>
		public int attribute_type;
		/// <summary>
		/// 增益属性数量
		/// </summary>
		public int attribute_num;
		/// <summary>
		/// 描述
		/// </summary>
		public string attribute_dec;
	}
	/// <summary>
	/// Row of the store base table. storegrowth is the only field parsed as a double. Capacity,
	/// income, cooldown and costs stay strings.
	/// </summary>
	public sealed class storebase
	{
		public string script_name;
		public int id;
		/// <summary>
		/// 商店名字
		/// </summary>
		public string stroename;
		/// <summary>
		/// 基础容量
		/// </summary>
		public string storebasecapacity;
		/// <summary>
		/// 基础收益
		/// </summary>
		public string store;
		/// <summary>
		/// 收益冷却时间
		/// </summary>
		public string storecd;
		/// <summary>
		/// 收益成长
		/// </summary>
		public double storegrowth;
		/// <summary>
		/// 升级消耗
		/// </summary>
		public string storeupdatebase;
		/// <summary>
		/// 解锁条件-金币
		/// </summary>
		public string unlocktype;
	}
	/// <summary>
	/// Row of the number conversion table. digit and number are both kept as strings.
	/// </summary>
	public sealed class transpose
	{
		public string script_name;
		public int id;
		/// <summary>
		/// 位数
		/// </summary>
		public string digit;
		/// <summary>
		/// 数值
		/// </summary>
		public string number;
		/// <summary>
		/// 窜位语言配置
		/// </summary>
		public string dec;
	}
	/// <summary>
	/// Row of the employee table: one row a manager level of a store, in level order.
	/// </summary>
	public sealed class employee
	{
		public string script_name;
		public int id;
		/// <summary>
		/// 员工id
		/// </summary>
		public int employee_id;
		/// <summary>
		/// 员工名字
		/// </summary>
		public string employee_name;
		/// <summary>
		/// 职位
		/// </summary>
		public int employee_job;
		/// <summary>
		/// 所属店铺ID
		/// </summary>
		public int employee_object;
		/// <summary>
		/// 收益倍率
		/// </summary>
		public double object_number;
		/// <summary>
		/// 1金币|2钻石
		/// </summary>
		public int cost_type;
		/// <summary>
		/// 雇佣消耗
		/// </summary>
		public string cost_number;
		/// <summary>
		/// 描述，{0}为店铺名字
		/// </summary>
		public string employee_dec;
	}
}
