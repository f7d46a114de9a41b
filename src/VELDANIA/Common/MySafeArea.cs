/*
 * Fits each panel's anchors to the device safe area by turning Screen.safeArea from pixels into
 * fractions of the screen size.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VELDANIA.Common
{
    public class MySafeArea : MonoBehaviour
    {
        public RectTransform[] Panels;
        void Awake()
        {

        }

        private void SetSafeArea()
        {
            Debug.Log("SafeArea");
            Rect safeArea = GetSafeArea();

            ApplySafeArea(safeArea);
        }

        Rect GetSafeArea()
        {
            return Screen.safeArea;
        }

        void ApplySafeArea(Rect _safeArea)
        {
            for (int i = 0; i < Panels.Length; i++)
            {
                // Example: a 1080x2340 screen with a safe area from y=90 and 2160 high gives
                // anchorMin.y 90/2340 ≈ 0.038 and anchorMax.y 2250/2340 ≈ 0.962.
                var anchorMin = _safeArea.position;
                var anchorMax = _safeArea.position + _safeArea.size;
                anchorMin.x /= Screen.width;
                anchorMin.y /= Screen.height;
                anchorMax.x /= Screen.width;
                anchorMax.y /= Screen.height;

                Panels[i].anchorMin = anchorMin;
                Panels[i].anchorMax = anchorMax;
            }
        }
    }

}
