/*
 * Keeps UI labels in the current language. Each instance holds a localisation key and writes its
 * translation into the sibling UILabel at Start. Each also registers in a static list, so
 * UpdateAll can re-apply every live label.
 */
using System.Collections.Generic;
using UnityEngine;
using CyroNor.Utils;

public class LocaleLabel : MonoBehaviour
{
    public string text;
    public bool ignoreMissingStrings;
    private UILabel mLabel;
    private static List<LocaleLabel> mInstances;
    
    public void SetText(bool force=false)
    {
        // Disabled labels are skipped unless forced. UpdateAll does not force, so disabled labels
        // keep their old text.
        if (!this.enabled && !force)
            return;
        
        if (mLabel == null)
        {
            mLabel = GetComponent<UILabel>();
            if (mLabel == null)
                return;
        }

        string s = LocaleManager.GetString(text);
        // With ignoreMissingStrings set, a result equal to the key is treated as missing and
        // leaves the label text untouched.
        if (!ignoreMissingStrings || s != text)
            mLabel.text = s;
    }
    
    void Awake()
    {
        if (mInstances == null)
            mInstances = new List<LocaleLabel>();
        
        mInstances.Add(this);
    }
    
    void OnDestroy()
    {
        if (mInstances != null)
            mInstances.Remove(this);
    }

    void Start()
    {
        if (!string.IsNullOrEmpty(text))
            SetText();
    }
    
    public static void UpdateAll()
    {
        if (mInstances == null)
            return;
        
        foreach (LocaleLabel label in mInstances)
            label.SetText();
    }
}
