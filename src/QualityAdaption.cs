/*
 * Counts frames over each Period; for example, 40 frames in 2 seconds is 20 per second, below
 * MinFrameRate 25, so a level above 0 drops one and is saved to Global.Storage.
 */
using UnityEngine;

public class QualityAdaption : MonoBehaviour
{
    public float Period = 2f;
    public float MinFrameRate = 25f;

    float elapsed;
    int frames;

    void Update()
    {
        elapsed += Time.deltaTime;
        frames++;
        if (elapsed >= Period)
        {
            int level = QualitySettings.GetQualityLevel();
            if (frames / elapsed < MinFrameRate && level > 0)
            {
                QualitySettings.SetQualityLevel(level - 1, true);
                Global.Storage.QualityLevel = level - 1;
                Global.CommitStorage();
            }
            elapsed = 0f;
            frames = 0;
        }
    }
}
