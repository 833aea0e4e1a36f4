/*
 * Holds the settings for one tutorial step. These are flags with positions, scales and rotations
 * for a scaled target, a teacher hint with a message box, an arrow and a finger, plus click
 * callbacks and delegates for a show condition and a late-bound target.
 */
using UnityEngine;

public class CourseData
{
	public int Id;
	public string Des;
	//是否缩小放大物体
	public bool IsSphereSca;
	public Transform SphereTarget;
	public float SphereSca;
	//是否提示老师
	public bool IsTearcher;
	public Vector3 TeacherPos;
	//提示框的尺寸
	public Vector3 MessageBGPos;
	public Vector2 MessageBGSize;
	public string MessageText;
	//是否箭头
	public bool IsArrow;
	public Vector3 ArrowPos;
	public Vector3 ArrowSca;
	public Vector3 ArrowRot;
	//是否手指
	public bool IsFinger;
	public Vector3 FingerPos;
	public Vector3 FingerSca;
	public Vector3 FingerRot;
	//点击了任意地方
	public EventTriggerListener.VoidDelegate BtnClickAll;
	//点击了目标
	public EventTriggerListener.VoidDelegate BtnClickTarget;
	//显示条件
	public delegate bool ShowCondition();
	public ShowCondition showCondition;
	//是否循环本条教程
	public bool IsLoop;
	//设置目标
	public delegate Transform SetLater();
	public SetLater setLater;
}
