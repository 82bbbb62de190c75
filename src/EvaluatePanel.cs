/*
 * Secondary panel that adds nothing beyond its base class's Awake setup.
 */
using UnityEngine;

public class EvaluatePanel : SecondaryPanelBase
{
    protected override void Awake()
    {
        base.Awake();
    }
}
