/*
 * Places and sizes the glow under its parent with the offset and scale given to Init.
 */
using UnityEngine;

public class AvatarGlow : MonoBehaviour
{
    private Transform m_Parent;
    private Transform m_Trans;
	public void Init(Vector3 offset, Vector3 size)
	{
        this.transform.localPosition = offset;
        this.transform.localScale = size;
	}
}
