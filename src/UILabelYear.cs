/*
 * Sets the attached label to the current local year once, at start.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(UILabel))]
public class UILabelYear : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<UILabel>().text = DateTime.Now.Year.ToString();
	}
}
