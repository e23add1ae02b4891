/*
 * SpriteZOrder derives a sprite's sorting order from its world y, so objects lower on screen draw
 * in front. It writes the order to a Renderer, a SortingGroup, or both on the same object. Static
 * objects compute it once in Start; other objects recompute it every LateUpdate.
 */
using UnityEngine;
using UnityEngine.Rendering;
/// <summary>
/// 显示层级
/// </summary>
public class SpriteZOrder : MonoBehaviour
{
    /// <summary>
    /// When IsStatic is set, the order is computed only in Start, and later movement does not
    /// change it.
    /// </summary>
    public bool IsStatic;
    public float AnchorOffset = 0;
    Renderer _renderer;
    SortingGroup _sortingGroup;
    Transform my;
    int order = 0;
	// Use this for initialization
	void Start () 
    {
        // my is cached before any early return, because LateUpdate relies on it even when no
        // renderer or group was found.
        my = transform;
        if (_renderer == null)
            _renderer = this.GetComponent<Renderer>();
        if (_sortingGroup == null)
            _sortingGroup = GetComponent<SortingGroup>();

        if (_renderer == null && _sortingGroup == null)
            return;

        if (!IsStatic)
            return;

        AssignSortOrder();
	}
	
	// Update is called once per frame
	void LateUpdate () {
        if (IsStatic)
            return;
        AssignSortOrder();
	}

    void AssignSortOrder()
    {
        // The order is -(y + AnchorOffset) × 20, with -500 as the lowest allowed value. For
        // example, y 2 with offset 0.5 gives -50, and y 30 gives -600, which is clamped to -500.
        order = -MathTool.toInt((my.position.y + AnchorOffset) * 20);
        order = order < -500 ? -500 : order;
        // Each component is written only when its value differs from the new order.
        if (_renderer != null && _renderer.sortingOrder != order)
            _renderer.sortingOrder = order;

        if (_sortingGroup != null && _sortingGroup.sortingOrder != order)
            _sortingGroup.sortingOrder = order;
    }
}
