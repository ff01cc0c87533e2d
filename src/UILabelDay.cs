/*
 * Sets the attached label to the current local day of the month once, at start.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UILabel))]
public class UILabelDay : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<UILabel>().text = DateTime.Now.Day.ToString();
	}
}
