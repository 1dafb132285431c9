/*
 * Tints and toggles a child particle system. Awake caches the system, SetElement sets its start
 * colour from an element index, and the enable and disable hooks play or stop it.
 */
using UnityEngine;

public class ComboEffect : GPItem
{
    #region members

    private ParticleSystem ps;

    #endregion

    #region Init or destroy

    private void Awake()
    {
        ps = GetComponentInChildren<ParticleSystem>();
        base.Awake();
    }

    #endregion

    #region Public functions

    public override void SetElement(int element)
    {
        // The element value indexes Element.ELEMENTCOLOR directly, so it must be a valid index
        // into that array.
        ps.startColor = Element.ELEMENTCOLOR[element];
    }

    #endregion

    #region Internal functins

    protected override void _Enable()
    {
        ps.gameObject.SetActive(true);
        ps.Play();
    }

    protected override void _Disable()
    {
        ps.Stop();
        ps.gameObject.SetActive(false);
    }

    #endregion
}
