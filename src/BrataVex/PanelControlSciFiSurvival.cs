/*
 * Turns the children of panelTransform into pages shown one at a time, stepped by the two buttons
 * or the left and right arrow keys. Start registers and hides every child, shows the current page,
 * and only then sets isReady, so Update and Click_Prev ignore input before it. Each step hides the
 * old page, shows the new one and calls CheckControl. CheckControl titles the page with its object
 * name, underscores turned to spaces, and hides any arrow that would leave the range.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace BrataVex
{
    public class PanelControlSciFiSurvival : MonoBehaviour 
    {
        /// <summary>
        /// Index into panels of the page now shown; it stays between 0 and panels.Count - 1 because
        /// both step methods return early at the ends.
        /// </summary>
        private int page;
        [SerializeField]
        private List<GameObject> panels = new List<GameObject>();
        private TextMeshProUGUI textTitle;
        [SerializeField]
        private Transform panelTransform;
        [SerializeField]
        private Button buttonPrev;
        [SerializeField]
        private Button buttonNext;

        //判断图鉴是否准备
        private bool isReady;
                
        private void Start()
        {            
            textTitle = transform.GetComponentInChildren<TextMeshProUGUI>();
            buttonPrev.onClick.AddListener(Click_Prev);
            buttonNext.onClick.AddListener(Click_Next);

            //注册的图鉴
            foreach (Transform child in panelTransform)
            {
                panels.Add(child.gameObject);
                child.gameObject.SetActive(false);
            }
            panels[page].SetActive(true);
            isReady = true;
            CheckControl();
        }

        private void Update()
        {
            if (panels.Count <= 0 || !isReady)
                return;

            //按左
            if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                Click_Prev();
            }
            //按右
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                Click_Next();
            }
        }

        public void Click_Prev()
        {
            if (page <= 0 || !isReady)
                return;
            panels[page].SetActive(false);
            panels[--page].SetActive(true);
            textTitle.text = panels[page].name;
            CheckControl();
        }
        public void Click_Next()
        {
            if (page >= panels.Count - 1) 
                return;
            panels[page].SetActive(false);
            panels[++page].SetActive(true);
            CheckControl();
        }
        private void SetArrowActive()
        {
            buttonPrev.gameObject.SetActive(page > 0);
            // With a single page both arrows are hidden.
            buttonNext.gameObject.SetActive(page < panels.Count - 1);
        }
        private void CheckControl()
        {  
            textTitle.text = panels[page].name.Replace("_", " ");
            SetArrowActive();
        }
    }
} 
