/*
 * Shows a walking effect while the player's FSM reports "Running" and turns it with the player's
 * facing; Init must be given the player.
 */
using UniRx;
using UnityEngine;

public class WalkEffect : MonoBehaviour
{
    private GameObject m_effect;
    private Player m_hero;

    private void Awake()
    {
        // The effect is expected as the first child and starts hidden.
        m_effect = transform.GetChild(0).gameObject;
        if (m_effect.activeSelf)
        {
            m_effect.SetActive(false);
        }
    }

    public void Init(Player _player)
    {
        m_hero = _player;
        // Both values are polled each frame and handled only when they change; AddTo ends the
        // subscriptions when this object is destroyed.
        m_hero.ObserveEveryValueChanged(m_hero => GameUtils.GetFsmVariable<bool>(m_hero.m_mainfsm.Fsm, "Running"))
            .Subscribe(running => { m_effect.SetActive(running); }).AddTo(gameObject);

        m_hero.ObserveEveryValueChanged(m_hero => m_hero.avatar.faceDirection).Subscribe(dir =>
        {
            transform.localRotation = (dir == FaceDirection.LEFT ? Quaternion.identity : new Quaternion(0, 180, 0, 1));
        }).AddTo(gameObject);
    }
}
