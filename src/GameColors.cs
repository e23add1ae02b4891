using UnityEngine;

//======================================================
// 通用色彩定义
//======================================================
public static class GameColors
{
    /// <summary>
    /// 白色
    /// </summary>
    public const string white = "#ffffff";
	/// <summary>
	/// 红色
	/// </summary>
	public const string red = "#ff0000";
	/// <summary>
	/// 绿色
	/// </summary>
	public const string green = "#22CA2F";
	/// <summary>
	/// 黄色
	/// </summary>
	public const string yellow = "#FDC939";
	/// <summary>
	/// 金字色
	/// </summary>
	public const string DABE7F = "#dabe7e";


	/// <summary>
	/// 绿色
	/// </summary>
	public const string Talent_Green = "#39ec0f";
	/// <summary>
	/// 橘色
	/// </summary>
	public const string Talent_Orange = "#ff8401";
	/// <summary>
	/// 黄色
	/// </summary>
	public const string Talent_Yellow = "#f5e930";
	/// <summary>
	/// 蓝色
	/// </summary>
	public const string Talent_Blue = "#14eef6";
	/// <summary>
	/// 紫色
	/// </summary>
	public const string Talent_Purple = "#ff12fc";
	/// <summary>
	/// 红色
	/// </summary>
	public const string Talent_Red = "#df280a";
	/// <summary>
	/// 灰色
	/// </summary>
	public const string Talent_Gray = "#8a8a8a";

	/// <summary>
	/// 品质颜色
	/// </summary>
	public static readonly string[] QuaColor = new string[] { 
		"#E1DDDD",
		"#3CF92B",
		"#54E7EC",
		"#FD47F2",
		"#FF972C"
	};


	/// <summary>
	/// 永久生效的色值
	/// </summary>
	public const string Permanent = "#FFFC01";
}
