/*
 * Every 40 seconds, or every 30 when a SpriteData with SpriteNum 10 reports a stage above 4, shows
 * anim for two seconds and adds one of item 2.
 */
using UnityEngine;


/// <summary>
/// 挂到精灵域场小猪脚本
/// 现在为资源主界面挂载
/// </summary>
public class SpritePig : MonoBehaviour
{
    public GameObject anim;
    private float timer;
    private float needTime;
    private SpriteData spriteData = new SpriteData();

    // Use this for initialization
    private void Start()
    {
        spriteData.SpriteNum = 10;
        if (spriteData.Stage <= 4)
        {
            needTime = 40;
        }
        else
        {
            needTime = 30;
        }
        // The interval is fixed once in Start, and the first call also waits one full interval.
        InvokeRepeating("AddDimond", needTime, needTime);//计时器
    }


    private void AddDimond()
    {
        anim.SetActive(true);
        GameUtils.GetModule<ItemManager>().AddItemCount(2, 1);
        Invoke("Hide", 2f);
    }

    private void Hide()
    {
        anim.SetActive(false);
    }
    
}
