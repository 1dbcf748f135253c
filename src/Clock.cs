/*
 * Drives analogue clock hands from the system time: OnEnable sets all three hands at once, and
 * LateUpdate turns a hand only when its second, minute or hour value differs from the one stored
 * on the previous frame. Angles are negated so the hands turn clockwise.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class Clock : MonoBehaviour
{
    [SerializeField]
    private Transform hourTrans;
    [SerializeField]
    private Transform minuteTrans;
    [SerializeField]
    private Transform secondsTrans;
    private int prevSec;
    private int prevMinute;
    private int prevHour;

    private void OnEnable()
    {
        DateTime systemTime = DateTime.Now;
        int minute = systemTime.Minute;
        int sec = systemTime.Second;
        prevSec = sec;

        int hour = systemTime.Hour;
        
        float deg = 360f / 60; // 6도
        float deg2 = 360f / 12; // 30도

        // Each minute or second is 6 degrees and each hour 30, so at 3:15:40 the minute hand sits
        // at -90, the second hand at -240 and the hour hand at -90.
        float minuteDegree = deg * minute;
        float secDegree = deg * sec;
        float hDegree = deg2 * hour;

        minuteTrans.localRotation = Quaternion.Euler(0, 0, -minuteDegree);
        secondsTrans.localRotation = Quaternion.Euler(0, 0, -secDegree);
        hourTrans.localRotation = Quaternion.Euler(0, 0, -hDegree);
    }

    private void LateUpdate()
    {
        DateTime systemTime = DateTime.Now;

        if (prevSec != systemTime.Second)
        {
            float deg = 360f / 60; // 6도

            float secDegree = deg * systemTime.Second;
            secondsTrans.localRotation = Quaternion.Euler(0, 0, -secDegree);
        }

        if(prevMinute != systemTime.Minute)
        {
            float deg = 360f / 60; // 6도

            float minuteDegree = deg * systemTime.Minute;
            minuteTrans.localRotation = Quaternion.Euler(0, 0, -minuteDegree);
        }

        if(prevHour != systemTime.Hour)
        {
            float deg = 360f / 12; // 30도

            // Only whole hours are used, so the hour hand jumps once an hour; hour 15 gives 450
            // degrees, the same position as 3 o'clock.
            float hDegree = deg * systemTime.Hour;
            hourTrans.localRotation = Quaternion.Euler(0, 0, -hDegree);
        }

        prevSec = systemTime.Second;
        prevMinute = systemTime.Minute;
        prevHour = systemTime.Hour;
    }
}
