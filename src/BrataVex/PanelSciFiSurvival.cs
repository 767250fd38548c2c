/*
 * Keeps otherPanels in step with this object: enabling it activates each of them, and disabling it
 * deactivates each of them.
 */
using UnityEngine;
namespace BrataVex
{
    public class PanelSciFiSurvival : MonoBehaviour
    {
        [SerializeField]
        private GameObject[] otherPanels;
        public void OnEnable()
        {
            for (int i = 0; i < otherPanels.Length; i++)
            {
                otherPanels[i].SetActive(true);
            }
        }
        public void OnDisable()
        {
            for (int i = 0; i < otherPanels.Length; i++)
            {
                otherPanels[i].SetActive(false);
            }
        }
    }
}
