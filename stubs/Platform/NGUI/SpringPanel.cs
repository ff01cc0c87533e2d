// Stand-in for the UI kit's SpringPanel: springs its transform toward target, then disables itself.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
    public Vector3 target = Vector3.zero;
    public float strength = 10f;

    void Update()
    {
        Vector3 offset = target - transform.localPosition;
        if (offset.magnitude < 0.5f)
        {
            transform.localPosition = target;
            enabled = false;
            return;
        }
        transform.localPosition = transform.localPosition + offset * Mathf.Min(1f, strength * Time.deltaTime);
    }
}
