/*
 * Declares four option sets for messages: layout direction, how a repeated call behaves, and which
 * entry and exit animation to use; the entry and exit sets are separate enums.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VelleRen.UI
{
    public enum MessageLayout
    {
        Horizontal,
        Vertical
    }

    public enum MultipleCallBehaviours
    {
        ShowNewInstance,
        Queue
    }

    public enum InAnimationTypes
    {
        None,
        Popup,
        Stamp,
        Spin,
        HorizontalExpand,
        VerticalExpand
    }

    public enum OutAnimationTypes
    {
        None,
        Shrink,
        Spin,
        Fade
    }
}
