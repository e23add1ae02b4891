// Stand-in for PlayMaker's PlayMakerFSM component (runs one Fsm on a GameObject); own code written from the game's calls.
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Runs its Fsm: Awake initializes it, Start starts it, Update/FixedUpdate/LateUpdate drive it, 2D trigger
/// messages reach the active actions. Disabling stops the FSM; enabling again restarts it from the start state.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
    private Fsm fsm = new Fsm();
    private FsmTemplate fsmTemplate;
    private bool awoken;
    private bool startedOnce;

    public Fsm Fsm
    {
        get { return fsm; }
        set
        {
            fsm = value ?? new Fsm();
            if (awoken)
            {
                fsm.Init(this);
            }
        }
    }

    public string FsmName
    {
        get { return fsm.Name; }
        set { fsm.Name = value; }
    }

    public FsmTemplate FsmTemplate
    {
        get { return fsmTemplate; }
    }

    public bool UsesTemplate
    {
        get { return fsmTemplate != null; }
    }

    /// <summary>Runs a copy of the template's FSM (the component keeps its FsmName).</summary>
    public void SetFsmTemplate(FsmTemplate template)
    {
        bool wasRunning = fsm.Started;
        fsm.Stop();
        string name = fsm.Name;
        fsmTemplate = template;
        Fsm = template != null && template.fsm != null ? new Fsm(template.fsm) : new Fsm();
        fsm.Name = name;
        if (wasRunning)
        {
            fsm.Start();
        }
    }

    public void SendEvent(string eventName)
    {
        fsm.Event(eventName);
    }

    public void SetState(string stateName)
    {
        fsm.SetState(stateName);
    }

    /// <summary>The PlayMakerFSM on the object whose FsmName is the given name, or null.</summary>
    public static PlayMakerFSM FindFsmOnGameObject(GameObject go, string fsmName)
    {
        if (go == null)
        {
            return null;
        }
        foreach (PlayMakerFSM component in go.GetComponents<PlayMakerFSM>())
        {
            if (component.FsmName == fsmName)
            {
                return component;
            }
        }
        return null;
    }

    private void Awake()
    {
        awoken = true;
        // A copy made by Instantiate shares its original's Fsm: it gets an Fsm of its own, as Unity's serializer gives it,
        // and starts it at its own Start.
        if (fsm.Owner != null && fsm.Owner != this)
        {
            fsm = new Fsm(fsm);
            startedOnce = false;
        }
        fsm.Init(this);
    }

    private void Start()
    {
        startedOnce = true;
        fsm.Init(this);
        fsm.Start();
    }

    private void OnEnable()
    {
        if (startedOnce && !fsm.Started)
        {
            fsm.Start();
        }
    }

    private void OnDisable()
    {
        fsm.Stop();
    }

    private void OnDestroy()
    {
        fsm.Stop();
    }

    private void Update()
    {
        fsm.Update();
    }

    private void FixedUpdate()
    {
        fsm.FixedUpdate();
    }

    private void LateUpdate()
    {
        fsm.LateUpdate();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        fsm.OnTriggerEnter2D(other);
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        fsm.OnTriggerStay2D(other);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        fsm.OnTriggerExit2D(other);
    }
}
