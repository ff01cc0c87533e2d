/*
 * Forwards Unity's OnGUI calls to the Reporter component on the same GameObject, found once in
 * Awake.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour
{
    private Reporter reporter;

    private void Awake()
    {
        this.reporter = gameObject.GetComponent<Reporter>();       
    }

    private void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}
