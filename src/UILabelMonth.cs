/*
 * Shows the localized current month name, using a key with the zero-based month index, so January
 * looks up PHOTO_MAGAZINE_MONTH_0.
 */
using UnityEngine;
using System;
using CyroNor.Utils;

[RequireComponent(typeof(UILabel))]
public class UILabelMonth : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<UILabel>().text = LocaleManager.GetString("PHOTO_MAGAZINE_MONTH_" + (DateTime.Now.Month - 1));
	}
}
