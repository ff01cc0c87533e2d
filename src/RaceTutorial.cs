/*
 * Shows exactly one of three tutorial stage objects, chosen through the stage property.
 */
using UnityEngine;

public class RaceTutorial : MonoBehaviour
{
	public GameObject stage0;
	public GameObject stage1;
	public GameObject stage2;

	private int mStageIndex;

	public int stage
	{
		get{ return mStageIndex; }
		set
		{
			mStageIndex = value;

			// Clamps out-of-range values, so setting 5 stores 2 and shows only stage2; unassigned
			// stages are skipped.
			if(mStageIndex < 0)
				mStageIndex = 0;
			else if(mStageIndex > 2)
				mStageIndex = 2;

			if(stage0 != null) stage0.SetActive(mStageIndex == 0);
			if(stage1 != null) stage1.SetActive(mStageIndex == 1);
			if(stage2 != null) stage2.SetActive(mStageIndex == 2);
		}
	}
}
