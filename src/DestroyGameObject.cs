using UnityEngine;
/// <summary>
///  销毁物体
/// </summary>
public class DestroyGameObject : MonoBehaviour
{
	/// <summary>
	/// 结束时间
	/// </summary>
	public float time;

	/// <summary>
	/// Destroys this object time seconds after Start; 0 destroys it at the end of the frame.
	/// </summary>
	void Start ()
	{
		Destroy (gameObject, time);
	}
	
	void Update ()
	{
	
	}
}
