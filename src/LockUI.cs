/*
 * Runs a lock-picking mini-game in which a pick is moved by the looping move transition. Each
 * button press stops the pick and tests whether its x lies over an unopened slot. A hit opens that
 * slot and resumes the pick after a second, and opening all three closes the panel and calls
 * DoOpen on the chest. Any miss closes the panel without opening the chest. SetLock must be called
 * first, since it stores the chest and starts the pick at the given speed, and m_isPicking blocks
 * presses until the down transition finishes.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using UnityEngine;
using Random = UnityEngine.Random;

public class LockUI : UIBase
{
    private Transition m_moveTween;
    private Transition m_downTween;
    private GObject m_pick;
    private GObject m_btn;
    private List<GComponent> m_slots;


    private List<Slot> m_slotPos;
    private int m_totalCount;

    private LockChest m_chest;

    private bool m_isPicking;

    public override void OnGetComp()
    {
        base.OnGetComp();

        m_moveTween = mainComp.GetTransition("move");
        m_downTween = mainComp.GetTransition("down");
        m_pick = mainComp.GetChild("pick");
        m_btn = mainComp.GetChild("btn");

        m_slots = new List<GComponent>();
        for (int i = 1; i <= 3; i++)
            m_slots.Add(mainComp.GetChild($"Slot{i}").asCom);

        m_totalCount = 0;

        m_slotPos = new List<Slot>();
        for (int i = 0; i < m_slots.Count; i++)
        {
            // Each slot's hit range is its x plus or minus half its width, e.g. x 300 and width 80
            // give 260 to 340; the ranges are fixed when the component is built.
            m_slotPos.Add(new Slot(
                _min: m_slots[i].position.x - (m_slots[i].width / 2),
                _max: m_slots[i].position.x + (m_slots[i].width / 2)
            )); ;
        }
    }

    public override void RegisterAllMessages()
    {
        base.RegisterAllMessages();
        m_btn.onClick.Add(DoPickLock);
    }

    public override void UnregisterAllMessages()
    {
        base.UnregisterAllMessages();
        m_btn.onClick.Clear();
    }

    public override void Uninit()
    {
        base.Uninit();
        m_moveTween.Stop();
    }

    public void SetLock(LockChest _chest, float _speedScale)
    {
        m_chest = _chest;
        Reset(_speedScale);
    }

    private void DoPickLock()
    {
        if (m_isPicking)
            return;
        m_isPicking = true;
        // Ends as the index of the first unopened slot containing the pick's x, or -1; opened
        // slots are skipped, so landing on one counts as a miss.
        int error = -1;
        for (int i = 0; i < m_slotPos.Count; i++)
        {
            if (!m_slotPos[i].opened)
            {
                if (m_pick.position.x >= m_slotPos[i].min)
                {
                    if (m_pick.position.x <= m_slotPos[i].max)
                    {
                        error = i;
                        break;
                    }
                }
            }
            // Reached only when slot i did not match, because a match breaks out first.
            error = -1;
        }

        if (error > -1)
        {
            m_totalCount++;
            m_slotPos[error].opened = true;
            m_slots[error].asCom.GetTransition("open").Play();
            error = -1;
            // When the opened count reaches the slot count (3), every slot is open.
            if (m_totalCount >= m_slots.Count)
            {
                // Disabling the button stops further presses during the one-second delay before
                // closing.
                m_btn.enabled = false;
                Timer.Instance.Add(1f, 0, () =>
                {
                    Close(10);
                    m_chest.DoOpen();
                });
            }
            else
            {
                Timer.Instance.Add(1f, 0, () =>
                {
                    m_moveTween.SetPaused(false);
                });
            }
        }
        else
        {
            m_btn.enabled = false;
            Timer.Instance.Add(1f, 0, () =>
            {
                Close(10);
            });
        }
        // Runs for both hit and miss: the pick freezes at once, and the resume timer above, if one
        // was set, unpauses it later.
        m_moveTween.SetPaused(true);
        m_downTween.Play(() =>
        {
            // Presses are accepted again only once the down transition completes.
            m_isPicking = false;
        });
    }

    private void Reset(float _speedScale)
    {
        m_moveTween.timeScale = _speedScale;
        // Plays the move transition in a loop at the given time scale, where 1 is normal speed.
        m_moveTween.Play(-1, 0, null);
        m_btn.enabled = true;
        m_totalCount = 0;
        m_isPicking = false;
        for (int i = 0; i < m_slotPos.Count; i++)
        {
            m_slotPos[i].Reset();
            // Each slot is closed again both in its data and through its reset transition.
            m_slots[i].asCom.GetTransition("reset").Play();
        }
    }

    /// <summary>
    /// Horizontal hit range of one slot plus whether it has been opened this round.
    /// </summary>
    private class Slot
    {
        public float min;
        public float max;
        public bool opened;

        public Slot(float _min, float _max)
        {
            min = _min;
            max = _max;
            opened = false;
        }

        public void Reset()
        {
            opened = false;
        }
    }
}
