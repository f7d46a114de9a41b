/*
 * Shows the Tip string through the shared TipDisplayer instance while the pointer is over this UI
 * object, and clears it on exit by passing an empty string. A null or empty Tip only logs a
 * warning on enter.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace VelleRen.UI
{ 
    public class SetTip : MonoBehaviour,IPointerEnterHandler,IPointerExitHandler
    {

        public string Tip;
       
        public void OnPointerEnter(PointerEventData eventData)
        {
            // show tooltip
            if (string.IsNullOrEmpty(Tip))
            {
                Debug.LogWarning("Tooltip message empty.");
            }
            else
            {
                TipDisplayer.Instance.SetTip(Tip);
            }

        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // hide tooltip
            TipDisplayer.Instance.SetTip(string.Empty);
        }
    }
}
