/*
 * Builds a scrollable list of year cells for picking a year and exposes the component through a
 * static Instance. Awake runs first to register the instance, create the empty cell list and hide
 * the play button; Start then fills the list, so other code should read cells only after Start.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace EvroNix
{
    public class AgeModule : MonoBehaviour
    {
        private static AgeModule _instance;
        /// <summary>
        /// Holds whichever AgeModule ran Awake most recently and is null before any has.
        /// </summary>
        public static AgeModule Instance
        {
            get
            {
                return _instance;
            }
        }

        [HideInInspector] public Transform content;
        [HideInInspector] public GameObject cellYearPrefab;
        [HideInInspector] public Button playButton;
        [HideInInspector] public List<CellYear> cells;

        public string playerPrefsTag = "EVRONIX_TAG";
        public GameObject scrollBarPrefab;

        private CellYear _cellYear;
        private int _currentYear;

        
        void Awake()
        {
            _instance = this;
            cells = new List<CellYear>();
            playButton.gameObject.SetActive(false);
        }


        void Start()
        {
            _currentYear = DateTime.Now.Year;

            // If the clock reads year N, this makes N minus 1900 cells, newest first, from N down
            // to 1901.
            for (int i = 0; i < _currentYear - 1900; i++)
            {
                GameObject cellYear = Instantiate(cellYearPrefab);
                cellYear.GetComponent<RectTransform>().SetParent(content.transform);
                cellYear.name = "YEAR " + (_currentYear - i);
                cellYear.transform.localScale = cellYearPrefab.transform.localScale;

                _cellYear = cellYear.GetComponent<CellYear>();
                _cellYear.year = _currentYear - i;
                cells.Add(_cellYear);
                // The prefab's first child must carry a Text component, or this line throws.
                cellYear.transform.GetChild(0).GetComponent<Text>().text = (_currentYear - i).ToString();
            }

            scrollBarPrefab.GetComponent<Scrollbar>().value = 0.86844f;
        }

    }
}
