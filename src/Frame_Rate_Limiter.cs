using UnityEngine;
using System;

public class Frame_Rate_Limiter : MonoBehaviour
{
    public int desiredFPS = 10;

    // When the previous frame's wait ended; each wait is measured from there.
    long previousTicks = DateTime.Now.Ticks;

    void Awake()
    {
        // disable vsync and set target frame rate to -1 (disabled)
        Application.targetFrameRate = -1;
        QualitySettings.vSyncCount = 0;
    }
    void Update()
    {
        long currentTicks = previousTicks;
        float waitSeconds = 1.0f / desiredFPS;

        // Zero or less turns the cap off. The float division above gives infinity or a negative
        // value rather than throwing, and that value goes unused.
        if (desiredFPS <= 0)
        {
            return;
        }

        // Spins the main thread inside Update until 1/desiredFPS seconds have passed since the
        // previous frame's wait ended, so 10 gives 0.1 s per frame, frame work included.
        while (true)
        {
            currentTicks = DateTime.Now.Ticks;

            float secondsElapsed = (float)TimeSpan.FromTicks(currentTicks - previousTicks).TotalSeconds;

            if (secondsElapsed >= waitSeconds)
            {
                break;
            }
        }
        previousTicks = currentTicks;
    }
}
