/*
 * Secondary panel that adds nothing beyond its base class's Awake setup.
 */
using UnityEngine;

public class CallPanel : SecondaryPanelBase
{
    protected override void Awake()
    {
        base.Awake();
    }
}
