/*
 * Hides its GameObject when Start runs and shows it again after delayTime seconds through Invoke.
 */
using UnityEngine;
/// <summary>
/// 延时显示
/// 指定时间后显示物体
/// </summary>
public class Delay : MonoBehaviour
{
	public float delayTime = 1;
	void Start ()
	{
		gameObject.SetActive (false);
		Invoke ("DelayFunc", delayTime);
	}
	private void DelayFunc ()
	{
		gameObject.SetActive (true);
	}
}
