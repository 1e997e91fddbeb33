/*
 * Lists the quality levels; the Auto property always resolves to HD.
 */
using UnityEngine;

public class AppQualitySettings {
    public enum Quality { Auto, HD, SD };

    public static Quality Auto
    {
        get
        {
            return Quality.HD;
        }
    }
}
