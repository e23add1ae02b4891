/*
 * A Role subtype whose Init adds a MinionAttrBuilder after the base setup; its Dead does nothing.
 */
using UnityEngine;

/**
 * 类名：侍员
 * 
 * 功能：继承角色
 */
public class Minion : Role{

   public string m_id;

  public override void Init()
  {
	base.Init();
	m_AttrBuilder = new MinionAttrBuilder (this); // 侍员角色属性
  }

  public override void  Dead()
  {
    //如果有自己的增添的属性请自行添加
  }
}
