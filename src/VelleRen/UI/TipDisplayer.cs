using UnityEngine;
using UnityEngine.UI;

namespace VelleRen.UI
{
    /// <summary>
    /// The tooltip box SetTip fills: a text shows it, an empty string hides it.
    /// </summary>
    public class TipDisplayer : MonoBehaviour
    {
        public static TipDisplayer Instance { get; private set; }

        public GameObject tipPanel;
        public Text tipText;

        private void Awake()
        {
            Instance = this;
        }

        public void SetTip(string tip)
        {
            if (string.IsNullOrEmpty(tip))
            {
                tipPanel.SetActive(false);
                return;
            }
            tipText.text = tip;
            tipPanel.SetActive(true);
        }
    }
}
