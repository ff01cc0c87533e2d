// Stand-in for the UI kit's UIGrid: lays out its active children, in name order when sorted, one cell apart.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public delegate void OnReposition();

    public float cellWidth = 200f;
    public float cellHeight = 0f;
    public bool sorted = true;
    public bool repositionNow;
    public OnReposition onReposition;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        List<Transform> children = new List<Transform>();
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf)
                children.Add(child);
        if (sorted)
            children = children.OrderBy(child => child.name, System.StringComparer.Ordinal).ToList();
        for (int i = 0; i < children.Count; i++)
            children[i].localPosition = new Vector3(i * cellWidth, -i * cellHeight, 0);
        if (onReposition != null)
            onReposition();
    }
}
