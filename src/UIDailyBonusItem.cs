/*
 * Shows this day marker only when the bonus record's day equals dayID, and hides it otherwise.
 */
using UnityEngine;

public class UIDailyBonusItem : MonoBehaviour
{
    public int dayID;

    public void SetData(DC_UserDailyMoney data)
    {
        gameObject.SetActive(data.day == dayID);
    }
}
