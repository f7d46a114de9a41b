/*
 * Draws a line segment between each consecutive pair of level markers under ContentAllLevel,
 * skipping its first two children, by cloning the _line template, centering it between the two
 * markers, sizing it to their distance and rotating it to their direction.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LineMap : MonoBehaviour
{
    public GameObject _line;
    public RectTransform parrent;
    public Transform ContentAllLevel;
    private List<Transform> levels = new List<Transform>();
    private int maxLine;
    // Start is called before the first frame update
    void Start()
    {
        // Tao them vao list
        for (int i = 0; i < ContentAllLevel.childCount-2; i++)
        {
            levels.Add(ContentAllLevel.GetChild(i + 2));
        }
        // With n levels there are n-1 segments, so zero or one level draws none.
        maxLine = levels.Count - 1;
        for (int i=0;i< maxLine; i++)
        {
            var distance = levels[i + 1].transform.position - levels[i].transform.position;
            var _line_ = Instantiate(_line);
            var _line_Rect = _line_.GetComponent<RectTransform>();
            _line_Rect.anchoredPosition = (levels[i].position + levels[i + 1].position) / 2;
            // Width is 192 times the distance, so a distance of 2 gives 384, and height stays 52.
            _line_Rect.sizeDelta = new Vector2(distance.magnitude * 192, 52);
            // A difference of (1,1) gives 45 degrees.
            float angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
            _line_Rect.rotation = Quaternion.Euler(0, 0, angle);
            _line_Rect.SetParent(parrent, true);
            _line_.transform.localScale = Vector3.one;
            _line_Rect.gameObject.SetActive(true);
        }

    }

}
