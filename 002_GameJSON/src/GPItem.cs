/*
 * Gives a scene object a free or in-use lifecycle for pooling. Awake caches the object, marks it
 * free and hides it. Activate shows it and, when autoDestroyIn is positive, hooks a per-frame
 * timer on UpdateControl.myEvent that calls DeActivate once that many seconds pass. DeActivate
 * unhooks the timer, then hides and frees a pooled item or destroys an unpooled one.
 */
using UnityEngine;


public class GPItem : MonoBehaviour
{

    #region Variables
    public float autoDestroyIn = -1;

    bool _isPooled;
    float _timePassed = -1;
    #endregion

    public bool isFree { get; private set; }
    public GameObject myGO { get; private set; }
    public Transform myT { get; private set; }

    #region Methods

    public void InitForPool()
    {
        _isPooled = true;
        myT.parent = RestoreGameplay.groupItemT;
    }

    public void Activate()
    {
        if (autoDestroyIn > 0)
        {
            _timePassed = 0;
            UpdateControl.myEvent += MyUpdate;
        }

        isFree = false;
        _Enable();
    }

    public void DeActivate()
    {
        if (_timePassed >= 0) UpdateControl.myEvent -= MyUpdate;

        if (_isPooled)
        {
            isFree = true;
            _Disable();
        }
        else Destroy(myGO);
    }

    public virtual void SetElement(int element)
    { }

    protected virtual void _Enable()
    {
        myGO.SetActive(true);
    }

    protected virtual void _Disable()
    {
        myGO.SetActive(false);
    }
    #endregion

    #region Built-In Methods
    protected void Awake()
    {
        // Returning early keeps a repeated Awake from resetting the cached state.
        if (myGO != null) return;

        myGO = gameObject;
        myT = transform;
        isFree = true;
        _Disable();
    }

    void MyUpdate()
    {
        _timePassed += Time.deltaTime;

        if (_timePassed >= autoDestroyIn) DeActivate();
    }
    #endregion
}
